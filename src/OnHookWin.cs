/*
 * Shows the idle time and its rewards only while the window is open. OnShown fills the view at
 * once and then starts a repeating one-second timer. OnHide removes that timer. Each Refresh reads
 * fresh values from HookTimeComponents and reloads the list.
 */
using System.Collections.Generic;
using FairyGUI;
using ZeroFramework;

/// <summary>
/// Idle window: the time idled since the last claim and what it has earned, refreshed every second;
/// claim opens HookAwardsWin, quick idle opens HurryHookWin.
/// </summary>
public class OnHookWin : WindowBase
{
    public override string panelName => "Main";

    public override string winName => "OnHookWin";

    GTextField txtTime;
    GList listAwards;
    GButton btnClaim;
    List<ItemInfo> rewards;
    protected override void CacheComponents(GComponent panel)
    {
        txtTime = contentPane.GetChild("txt_Time").asTextField;
        listAwards = contentPane.GetChild("list_Awards").asList;
        btnClaim = contentPane.GetChild("btn_Claim").asButton;
        btnClaim.title = Singleton<StringConfMgr>.Instance.GetLanguage(5002);
        btnClaim.onClick.Add(OnClaimClick);
        contentPane.GetChild("btn_Hurry").onClick.Add(() => WindowManager.Instance.ShowWind(WinName.HurryHookWin));
        contentPane.GetChild("btn_Close").onClick.Add(Hide);
        // The renderer reads the rewards field when it runs, so rewards must be set before
        // numItems changes; Refresh does these in that order.
        listAwards.itemRenderer = (i, obj) => ((BoxItemCell)obj).SetData(rewards[i].id, rewards[i].num);
    }

    protected override void OnShown()
    {
        base.OnShown();
        Refresh(null);
        // A repeat count of -1 keeps the timer running until OnHide removes it.
        Timers.inst.Add(1, -1, Refresh);
    }

    protected override void OnHide()
    {
        base.OnHide();
        Timers.inst.Remove(Refresh);
    }

    void Refresh(object data)
    {
        txtTime.text = UiUtils.GetTimeFormat(HookTimeComponents.Instance.GetHookTime());
        rewards = HookTimeComponents.Instance.GetHookReward();
        listAwards.numItems = rewards.Count;
        // Claim is enabled only when there is at least one reward to list.
        btnClaim.enabled = rewards.Count > 0;
    }

    void OnClaimClick()
    {
        // The drawn rewards go to HookAwardsWin as its window data before this window hides.
        WindowManager.Instance.ShowWind(WinName.HookAwardsWin, HookTimeComponents.Instance.DrawHookReward());
        Hide();
    }
}
