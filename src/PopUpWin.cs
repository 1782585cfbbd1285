using System;
using FairyGUI;
using ZeroFramework;

/// <summary>
/// A confirm dialog: WinData is (string msg, Action ok, Action cancel); either action may be null,
/// and no cancel action hides the cancel button.
/// </summary>
public class PopUpWin : WindowBase
{
    public override string panelName => "GeneralWindow";

    public override string winName => "PopUpWin";

    GTextField txtMsg;
    GButton btnCancel;
    protected override void CacheComponents(GComponent panel)
    {
        txtMsg = contentPane.GetChild("txt_Msg").asTextField;
        btnCancel = contentPane.GetChild("btn_Cancel").asButton;
        contentPane.GetChild("btn_Sure").onClick.Add(() => Close(1));
        btnCancel.onClick.Add(() => Close(2));
    }

    protected override void OnShown()
    {
        base.OnShown();
        txtMsg.text = (string)WinData[0];
        btnCancel.visible = WinData[2] != null;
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
