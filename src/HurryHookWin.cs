/*
 * Runs the quick-hook popup. It shows the remaining uses out of the maximum, a per-second
 * countdown to the next refresh, and a use button whose look depends on the remaining count. Using
 * the button branches on that count: with none left it shows a bubble, with the count full it goes
 * through an ad popup, and otherwise it spends item 10002 for the reward. If the player holds too
 * little of that item, an ad popup offers more instead. The countdown timer is added in OnShown
 * and removed in OnHide, so it runs only while the popup is visible.
 */
using FairyGUI;
using ZeroFramework;

public class HurryHookWin : WindowBase
{
    public override string panelName => "Main";

    public override string winName => "HurryHookWin";

    GButton btnMask;
    GButton btnUse;
    GButton btnClose;
    GTextField txtResiduNum;
    GTextField txtTimer;
    GTextField txtAwardTime;
    GTextField btnText;
    Controller btnCtr;
    int hurryTime;
    protected override void CacheComponents(FairyGUI.GComponent panel)
    {
        btnMask = contentPane.GetChild("btn_Mask").asButton;
        // n26 is the frame component that holds the close and title buttons.
        var frame = contentPane.GetChild("n26").asCom;
        btnClose = frame.GetChild("btn_Close").asButton;
        var title = frame.GetChild("btn_Title").asButton;
        title.title = "快速挂机";
        btnUse = contentPane.GetChild("btn_Use").asButton;
        txtResiduNum = contentPane.GetChild("txt_ResiduNum").asTextField;
        txtTimer = contentPane.GetChild("txt_Timer").asTextField;
        txtAwardTime = contentPane.GetChild("txt_AwardTime").asTextField;
        btnClose.onClick.Add(OnCloseClick);
        btnUse.onClick.Add(OnUseClick);
        btnMask.onClick.Add(OnCloseClick);
        btnText = btnUse.GetChild("title2").asTextField;
        // UpdateView uses index 0 for the usable states and index 1 for the cooldown state.
        btnCtr = btnUse.GetControllerAt(0);
    }

    protected override void OnShown()
    {
        base.OnShown();
        // The countdown value is held locally and lowered by one on each timer tick in
        // UpdateNormalTimeText.
        hurryTime = Singleton<HookTimeComponents>.Instance.GetHurryRefreshTime();
        UpdateView();
        // Repeats every second until hidden; the first tick is called directly so the text shows at
        // once instead of one second later.
        Timers.inst.Add(1, -1, UpdateNormalTimeText);
        UpdateNormalTimeText(null);
        txtAwardTime.text = Singleton<StringConfMgr>.Instance.GetLanguage(1011, Singleton<HookTimeComponents>.Instance.MaxHurryHookTime);
    }

    private void UpdateView()
    {
        var num = Singleton<HookTimeComponents>.Instance.HurryHookNum;
        btnUse.grayed = num == 0;
        txtResiduNum.text = num + "/" + Singleton<HookTimeComponents>.Instance.MaxHurryNum;
        // The full check runs before the zero check. With a maximum of 3, num 3 gives the free
        // video state, num 0 the grayed cooldown state, and num 2 the ConSumeNum price.
        if (num == Singleton<HookTimeComponents>.Instance.MaxHurryNum)
        {
            btnUse.title = "免费";
            btnUse.icon = UiUtils.GetUrlByName("视频图标");
            btnCtr.selectedIndex = 0;

        }
        else if (num < 1)
        {
            btnCtr.selectedIndex = 1;
            btnText.text = "冷却中";

        }
        else
        {
            btnUse.icon = UiUtils.GetUrlByName("icon_huobi_02");
            btnUse.text = Singleton<HookTimeComponents>.Instance.ConSumeNum.ToString();
            btnCtr.selectedIndex = 0;
        }
    }

    protected override void OnHide()
    {
        base.OnHide();
        Timers.inst.Remove(UpdateNormalTimeText);
    }

    private void OnCloseClick()
    {
        Hide();
    }

    private void OnUseClick()
    {
        // The popup hides before the branch, so any bubble or ad popup opens with this window
        // already gone.
        Hide();
        var num = Singleton<HookTimeComponents>.Instance.HurryHookNum;
        if (num == 0)
        {
            UiUtils.Bubble(1007);
            //弹窗提示
        }
        else if (num == Singleton<HookTimeComponents>.Instance.MaxHurryNum)
        {
            var ad = Singleton<WindowManager>.Instance.ShowWind("ADPopWin", 1012, 0, 0, 0) as ADPopWin;
            ad.action = Singleton<HookTimeComponents>.Instance.GetHurryHookReward;
            ad.UmCollect("GuaJiWin");
        }
        else
        {
            // 10002 is the id MainBtnWin uses for diamonds. The reward is given only when the held
            // amount covers ConSumeNum; for example, holding 30 with a cost of 20 leaves 10.
            var hasNum = Singleton<ItemComponent>.Instance.GetItemInfoById(10002).num;
            if (hasNum >= Singleton<HookTimeComponents>.Instance.ConSumeNum)
            {
                Singleton<ItemComponent>.Instance.SubItem(10002, Singleton<HookTimeComponents>.Instance.ConSumeNum);
                Singleton<HookTimeComponents>.Instance.GetHurryHookReward();
                U8SDKInterface.Instance.UMCollect("UseDiamondNum","GuaJi", Singleton<HookTimeComponents>.Instance.ConSumeNum.ToString());
            }
            else
            {
                var ad = Singleton<WindowManager>.Instance.ShowWind("ADPopWin", 2039, 0, 48, 10002) as ADPopWin;
                // WatchAd grants diamonds only when the ad result is true.
                ad.action = WatchAd;
            }

        }
    }
    void WatchAd(bool result)
    {
        if (result)
        {
            // The param of GlobalConf entry 48 must parse as an int, or int.Parse throws. The
            // parsed count is passed to OnDiamondChange.
            var count = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(48).param);
            Singleton<PlayerDataComponent>.Instance.OnDiamondChange(count);
        }
    }

    private void UpdateNormalTimeText(object data)
    {
        // When the countdown is used up, the refresh time is reloaded and the button redrawn,
        // since the use count may have changed. For example, starting from 2, the ticks show 2 and
        // 1, hurryTime reaches 0, and the next tick reloads before formatting.
        if (hurryTime <= 0)
        {
            hurryTime = Singleton<HookTimeComponents>.Instance.GetHurryRefreshTime();
            UpdateView();
        }
        txtTimer.text = UiUtils.GetTimeFormat(hurryTime);
        hurryTime--;

    }
}
