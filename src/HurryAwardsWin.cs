/*
 * Shows a list of reward items like the hook popup. Closing it by either the mask or the receive
 * button first plays a coin-fly effect from the stored coin position to the list, then a gold
 * sound, then hides. The list comes from WinData[0], and OnHide empties it.
 */
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;
using ZeroFramework;

public class HurryAwardsWin : WindowBase
{
    public override string panelName => "Main";

    public override string winName => "HurryAwardsWin";

    GButton btnMask;
    GButton btnRecive;
    GList listAwards;
    protected override void CacheComponents(FairyGUI.GComponent panel)
    {
        btnMask = contentPane.GetChild("btn_Mask").asButton;
        listAwards = contentPane.GetChild("list_Awards").asList;
        btnRecive = contentPane.GetChild("btn_Recive").asButton;
        btnMask.onClick.Add(OnMaskClick);
        btnRecive.onClick.Add(OnMaskClick);
        // Starting with an empty list means that showing without WinData gives zero rows instead
        // of throwing.
        items = new List<ItemInfo>();
        listAwards.itemRenderer = UpdateAwardsList;
    }
    List<ItemInfo> items;
    protected override void OnShown()
    {
        base.OnShown();
        if (WinData != null)
        {
            // items now refers to the caller's own list object, so the Clear in OnHide empties
            // that same list.
            items = WinData[0] as List<ItemInfo>;
        }
        listAwards.numItems = items.Count;
    }
    protected override void OnHide()
    {
        base.OnHide();
        items.Clear();
    }
    void OnMaskClick()
    {
        // CoinPos is the coin counter position that MainBtnWin stores here while caching its
        // components.
        var srcPos = Singleton<HookTimeComponents>.Instance.CoinPos;
        Singleton<HookTimeComponents>.Instance.CoinFly(srcPos, listAwards);
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_gold");
        Hide();
    }
    void UpdateAwardsList(int index, GObject obj)
    {
        ItemInfo item = items[index];
        ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(item.id);
        UiUtils.SetGLoaderUrl(obj.asCom.GetChild("img_dailyItemLoader").asLoader, itemConf.icon);
        obj.asCom.GetChild("txt_itemnum").asTextField.text = item.num.ToString();
    }
}
