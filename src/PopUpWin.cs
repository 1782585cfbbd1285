using System;
using FairyGUI;
using ZeroFramework;

/// <summary>
/// A confirm dialog: WinData is (string msg, Action ok, Action cancel); either action may be null.
/// </summary>
public class PopUpWin : WindowBase
{
    public override string panelName => "GeneralWindow";

    public override string winName => "PopUpWin";

    GTextField txtMsg;
    protected override void CacheComponents(GComponent panel)
    {
        txtMsg = contentPane.GetChild("txt_Msg").asTextField;
        contentPane.GetChild("btn_Sure").onClick.Add(() => Close(1));
        contentPane.GetChild("btn_Cancel").onClick.Add(() => Close(2));
    }

    protected override void OnShown()
    {
        base.OnShown();
        txtMsg.text = (string)WinData[0];
    }

    /// <summary>
    /// Hides first, so the action may open this window again.
    /// </summary>
    void Close(int index)
    {
        Action action = WinData[index] as Action;
        Hide();
        action?.Invoke();
    }
}
