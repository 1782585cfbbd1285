using FairyGUI;
using ZeroFramework;

/// <summary>
/// A warning: WinData[0] is the string id of the text.
/// </summary>
public class WarningWin : WindowBase
{
    public override string panelName => "GeneralWindow";

    public override string winName => "WarningWin";

    GTextField txtMsg;
    protected override void CacheComponents(GComponent panel)
    {
        txtMsg = contentPane.GetChild("txt_Msg").asTextField;
        contentPane.GetChild("btn_Close").onClick.Add(Hide);
    }

    protected override void OnShown()
    {
        base.OnShown();
        txtMsg.text = Singleton<StringConfMgr>.Instance.GetLanguage((int)WinData[0]);
    }
}
