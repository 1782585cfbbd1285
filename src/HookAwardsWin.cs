/*
 * Shows a popup of reward items taken from the first WinData entry. CacheComponents binds the mask
 * button to close the popup and sets a renderer that fills each row. OnShown sets the row count
 * from the list, and OnHide drops the list.
 */
using System.Collections.Generic;
using FairyGUI;
using ZeroFramework;

public class HookAwardsWin : WindowBase
{
    public override string panelName => "Main";

    public override string winName => "HookAwardsWin";

    GButton btnMask;
    GList listAwards;
    GComponent comTitle;
    protected override void CacheComponents(GComponent panel)
    {
        btnMask = contentPane.GetChild("btn_Mask").asButton;
        listAwards = contentPane.GetChild("list_Awards").asList;
        comTitle = contentPane.GetChild("com_Title").asCom;
        // The title is read from the language table once, when components are cached, and is not
        // read again on each show.
        comTitle.GetChild("title").asTextField.text = Singleton<StringConfMgr>.Instance.GetLanguage(2008);
        btnMask.onClick.Add(OnMaskClick);
        // Setting numItems in OnShown calls this renderer for each visible row, so items must be
        // assigned before numItems is set.
        listAwards.itemRenderer = UpdateAwardsList;
    }
    List<ItemInfo> items;
    protected override void OnShown()
    {
        base.OnShown();
        // Without WinData the list from the last show is kept, but OnHide nulls it, so a reopen
        // with no data throws on items.Count.
        if (WinData != null)
        {
            items = WinData[0] as List<ItemInfo>;
        }
        listAwards.numItems = items.Count;
    }

    void OnMaskClick()
    {
        Hide();
    }

    void UpdateAwardsList(int index, GObject obj)
    {
        ItemInfo item = items[index];
        // The icon comes from the ItemConf looked up by the item's id; the count is shown as a
        // plain number.
        ItemConf itemConf = Singleton<ItemConfMgr>.Instance.GetModel(item.id);
        UiUtils.SetGLoaderUrl(obj.asCom.GetChild("img_dailyItemLoader").asLoader, itemConf.icon);
        obj.asCom.GetChild("txt_itemnum").asTextField.text = item.num.ToString();
    }
    protected override void OnHide()
    {
        items = null;
        base.OnHide();
    }
}
