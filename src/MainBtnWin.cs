/*
 * Drives the main screen's tab bar and currency counters. Three tabs switch between adventure,
 * shop and bag. The shop and bag tabs open their windows through WindowManager and track them with
 * isShopShow and isBagShow, and the adventure tab hides whichever one is open. Gold and diamond
 * counts are read from ItemComponent, set directly on show, and tweened on change events. The coin
 * counter's position is handed to HookTimeComponents for the coin-fly effect, and a separate
 * button opens an ad popup that grants diamonds.
 */
using UnityEngine;
using FairyGUI;
using ZeroFramework;

public class MainBtnWin : WindowBase
{
    private const int goldId = 10001;
    private const int diaId = 10002;

    #region ui对象
    public override string panelName => "Main";

    public override string winName => "MainBtnWin";


    GComponent comMainBtn;
    GButton btnAdventrue;
    GButton btnBag;
    GButton btnShop;
    Controller adventureCtr;
    Controller bagCtr;
    Controller shopCtr;
    GTextField txtGold;
    GTextField txtDiamond;
    #endregion

    bool isShopShow;
    bool isBagShow;
    public Vector2 DiaPos => _diaPos;
    public Vector2 CoinPos => _coinPos;

    ShopWin shopWin;
    BagWin bagWin;
    private Vector2 _diaPos;
    Vector2 _coinPos;
    protected override void CacheComponents(GComponent panel)
    {
        base.CacheComponents(panel);
        comMainBtn = contentPane.GetChild("com_MainBtn").asCom;
        btnAdventrue = comMainBtn.GetChild("btn_Adventrue").asButton;
        btnBag = comMainBtn.GetChild("btn_Bag").asButton;
        btnShop = comMainBtn.GetChild("btn_Shop").asButton;
        var btnCoin = contentPane.GetChild("btn_Coin").asCom;
        txtGold = btnCoin.GetChild("title").asTextField;
        var btnDiamond = contentPane.GetChild("btn_Diamond").asCom;
        txtDiamond = btnDiamond.GetChild("title").asTextField;
        var btnAddDiamond = contentPane.GetChild("btn_AddDiamond").asButton;
        btnAddDiamond.onClick.Add(WatchAdForDia);
        btnBag.title = Singleton<StringConfMgr>.Instance.GetLanguage(1016);
        btnShop.title = Singleton<StringConfMgr>.Instance.GetLanguage(1003);
        btnAdventrue.title = Singleton<StringConfMgr>.Instance.GetLanguage(1015);
        // Controller index 1 marks a tab as selected and index 0 as unselected.
        adventureCtr = btnAdventrue.GetControllerAt(1);
        bagCtr = btnBag.GetControllerAt(1);
        shopCtr = btnShop.GetControllerAt(1);
        btnAdventrue.onClick.Add(OnAdventureBtnClick);
        btnBag.onClick.Add(OnBagBtnClick);
        btnShop.onClick.Add(OnShopBtnClick);
        // The third child of each counter is converted to contentPane space. The coin position is
        // also stored in HookTimeComponents as the start point of the coin fly used by
        // HurryAwardsWin.
        _diaPos = btnDiamond.TransformPoint(btnDiamond.GetChildAt(2).position, contentPane);
        _coinPos = btnCoin.TransformPoint(btnCoin.GetChildAt(2).position, contentPane);
        Singleton<HookTimeComponents>.Instance.CoinPos = _coinPos;
    }
    protected override void AddListener()
    {
        base.AddListener();
        AddUIListener(EventName.OnWinShow, OnWinShow);
        AddUIListener(EventName.DiaChange, OnObtainDia);
        AddUIListener(EventName.CoinChange, OnObtainCoin);
    }

    private void OnWinShow(object[] data)
    {

        // When ShopWin or BagWin shows, re-adding this window to GRoot moves it to the top, so the
        // tabs and counters stay above those windows.
        switch (data[0].ToString())
        {
            case "ShopWin":
            case "BagWin":
                GRoot.inst.AddChild(this);
                break;
        }
    }

    protected override void OnShown()
    {
        base.OnShown();
        adventureCtr.SetSelectedIndex(1);
        // The selected tab gets child index 2, the top slot, so it draws over the other two tabs.
        comMainBtn.SetChildIndex(btnBag, 0);
        comMainBtn.SetChildIndex(btnShop, 1);
        comMainBtn.SetChildIndex(btnAdventrue, 2);
        UpdateMoney();
    }

    void OnAdventureBtnClick()
    {
        // Shop and bag are each checked, since either one may be the window currently open.
        if (isShopShow)
        {
            shopWin.Hide();
            isShopShow = false;
        }
        if (isBagShow)
        {
            bagWin.Hide();
            isBagShow = false;
        }
        bagCtr.SetSelectedIndex(0);
        shopCtr.SetSelectedIndex(0);
        adventureCtr.SetSelectedIndex(1);
        comMainBtn.SetChildIndex(btnBag, 0);
        comMainBtn.SetChildIndex(btnShop, 1);
        comMainBtn.SetChildIndex(btnAdventrue, 2);
    }
    void OnShopBtnClick()
    {
        // Returning early stops a second click from opening another ShopWin. An open bag is hidden
        // before the shop opens.
        if (isShopShow)
            return;
        bagCtr.SetSelectedIndex(0);
        shopCtr.SetSelectedIndex(1);
        adventureCtr.SetSelectedIndex(0);
        comMainBtn.SetChildIndex(btnBag, 1);
        comMainBtn.SetChildIndex(btnShop, 2);
        comMainBtn.SetChildIndex(btnAdventrue, 0);
        if (isBagShow)
        {
            bagWin.Hide();
            isBagShow = false;
        }
        isShopShow = true;
        // The returned window is kept so the adventure or bag tab can hide it later.
        shopWin = Singleton<WindowManager>.Instance.ShowWind("ShopWin", false) as ShopWin;
    }

    void OnBagBtnClick()
    {
        if (isBagShow)
            return;
        bagCtr.SetSelectedIndex(1);
        shopCtr.SetSelectedIndex(0);
        adventureCtr.SetSelectedIndex(0);
        comMainBtn.SetChildIndex(btnBag, 2);
        comMainBtn.SetChildIndex(btnShop, 1);
        comMainBtn.SetChildIndex(btnAdventrue, 0);
        if (isShopShow)
        {
            shopWin.Hide();
            isShopShow = false;
        }
        isBagShow = true;
        bagWin = Singleton<WindowManager>.Instance.ShowWind("BagWin", false) as BagWin;
    }

    /// <summary>
    /// These hold the last values written to the counters; the change handlers tween from them to
    /// the current item count.
    /// </summary>
    int lastGoldNum;
    int lastDiaNum;
    void UpdateMoney()
    {
        lastDiaNum = Singleton<ItemComponent>.Instance.GetItemNumById(diaId);
        lastGoldNum = Singleton<ItemComponent>.Instance.GetItemNumById(goldId);
        txtDiamond.text = lastDiaNum.ToString();
        txtGold.text = lastGoldNum.ToString();
    }

    void OnObtainDia(params object[] datas)
    {
        int start = lastDiaNum;
        int num = Singleton<ItemComponent>.Instance.GetItemNumById(diaId);
        // Tweens over one second from the last shown value to the new count. For example, from 100
        // to 150 the text steps through rounded-up values and ends at 150, and because of
        // CeilToInt it never shows below 100.
        var diaTween = GTween.To(start, num, 1);
        diaTween.OnUpdate(() =>
        {
            var shownDia = Mathf.CeilToInt((float)diaTween.value.d);
            txtDiamond.text = shownDia.ToString();
            // The stored value is set to the target on each update, so a later change event tweens
            // from num once any update has run.
            lastDiaNum = num;
        });
    }
    void OnObtainCoin(params object[] datas)
    {
        int start = lastGoldNum;
        int num = Singleton<ItemComponent>.Instance.GetItemNumById(goldId);
        var goldTween = GTween.To(start, num, 1);
        goldTween.OnUpdate(() =>
        {
            var shownGold = Mathf.CeilToInt((float)goldTween.value.d);
            txtGold.text = shownGold.ToString();
            lastGoldNum = num;
        });
    }
    void WatchAdForDia()
    {
        // Uses the same ad popup arguments as the quick-hook window's fallback, with WatchAd
        // granting the diamonds when the result is true.
        var ad = Singleton<WindowManager>.Instance.ShowWind("ADPopWin", 2039, 0, 48, diaId) as ADPopWin;
        ad.action=WatchAd;
        ad.UmCollect("MainBtnWinAddDiamon");
    }
    void WatchAd(bool result)
    {
        if (result)
        {
            // The param of GlobalConf entry 48 must be an integer string, or int.Parse throws.
            var count = int.Parse(Singleton<GlobalConfMgr>.Instance.GetModel(48).param);
            Singleton<PlayerDataComponent>.Instance.OnDiamondChange(count);
        }
    }
}
