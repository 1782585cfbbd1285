/*
 * A window in the "Main" package that shows the opening story text. When shown, it sets the text
 * from language entry 2056 and plays the "in" transition, whose end sends FirstGamePlotEnd. On
 * SceneLoaded it opens MainWin, raises its own sorting order and shows the confirm button. The
 * next click anywhere plays the "out" transition, then the mask transition, and then hides the
 * window.
 */
using FairyGUI;
using ZeroFramework;

public class FirstGamePlotWin : WindowBase
{
    private Transition aniDesIn;
    private Transition aniDesOut;
    private Transition aniMask;

    private GTextField txtDes;
    private string des;
    private int desIndex;
    private int desLength;

    private GObject objSure;

    public override string panelName
    {
        get { return "Main"; }
    }

    public override string winName
    {
        get { return "FirstGamePlotWin"; }
    }

    protected override void CacheComponents(GComponent panel)
    {
        base.CacheComponents(panel);
        GComponent comPlot = contentPane.GetChild("comPlot").asCom;
        aniDesOut = comPlot.GetTransition("out");
        aniMask = contentPane.GetTransition("mask");
        txtDes = comPlot.GetChild("txtDes").asTextField;
        aniDesIn = comPlot.GetTransition("in");
        objSure = contentPane.GetChild("btnSure");
        objSure.visible = false;
    }

    protected override void AddListener()
    {
        base.AddListener();
        AddUIListener(EventName.SceneLoaded, OnSceneLoaded);
    }

    protected override void OnShown()
    {
        base.OnShown();
        txtDes.text = Singleton<StringConfMgr>.Instance.GetLanguage(2056);
        aniDesIn.Play(OnAniInEnd);
    }

    private void Write(object data)
    {
        txtDes.text = des.Substring(0, desIndex);
        desIndex++;
        if (desIndex > desLength)
        {
            OnAniInEnd();
        }
    }

    private void OnAniInEnd()
    {
        Singleton<EventManager>.Instance.DispatchEvent(EventName.FirstGamePlotEnd);
    }

    private void OnSceneLoaded(object[] data)
    {
        WindowManager.Instance.ShowWind("MainWin");
        sortingOrder = 20;
        // The listener is on the whole stage, so a tap anywhere confirms. OnSure removes it, so it
        // runs only once.
        Stage.inst.onClick.Add(OnSure);
        objSure.visible = true;
    }

    private void OnSure()
    {
        Stage.inst.onClick.Remove(OnSure);
        aniDesOut.Play(OnAniOutEnd);
    }

    private void OnAniOutEnd()
    {
        aniMask.Play(Hide);
    }
}
