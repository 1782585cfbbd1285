/*
 * Loading screen that stays up until the SceneLoaded event, then broadcasts LoadingEnd and hides
 * itself.
 */
using FairyGUI;
using ZeroFramework;

public class LoadingWin : WindowBase
{
    GProgressBar bar;
    public override string panelName
    {
        get
        {
            return "Loading";
        }
    }

    public override string winName
    {
        get
        {
            return "LoadingWin";
        }
    }

    /// <summary>
    /// Empty: the base version does not run and no child is looked up.
    /// </summary>
    protected override void CacheComponents(GComponent panel)
    {
        
    }

    protected override void OnShown()
    {
        base.OnShown();
    }

    protected override void AddListener()
    {
        base.AddListener();
        AddUIListener(EventName.SceneLoaded, Loaded);
    }

    void Loaded(object[] data)
    {
        EventManager.Instance.DispatchEvent(EventName.LoadingEnd);
        Hide();
    }

    protected override void OnHide()
    {
        base.OnHide();
    }
}
