/*
 * Lists what melting a weapon returns. On confirm it deletes the weapon through WeaponComponent,
 * using the hero id from WinData[1], and adds those items. It then closes this window and
 * ArsenalWin and dispatches OnCurWeaponSmelt. OnShown rebuilds the items from the weapon's
 * Materials on each show, so the shown list and the grant match.
 */
using System.Collections.Generic;
using FairyGUI;
using ZeroFramework;

/// <summary>
/// Melts a weapon down (WinData: WeaponInfo, hero id): its Materials come back, "any ore" (0) as
/// 10004, and the arsenal closes.
/// </summary>
public class SmeltWin : WindowBase
{
    public override string panelName => "Main";

    public override string winName => "SmeltWin";

    GTextField txtName;
    GList listItems;
    WeaponInfo info;
    List<ItemInfo> items = new List<ItemInfo>();
    protected override void CacheComponents(GComponent panel)
    {
        txtName = contentPane.GetChild("txt_Name").asTextField;
        listItems = contentPane.GetChild("list_Items").asList;
        listItems.itemRenderer = (i, obj) => ((ListCell)obj).SetData(items[i].id, items[i].num);
        contentPane.GetChild("btn_Close").onClick.Add(Hide);
        contentPane.GetChild("btn_Smelt").onClick.Add(OnSmelt);
    }

    protected override void OnShown()
    {
        base.OnShown();
        info = (WeaponInfo)WinData[0];
        WeaponsConf conf = WeaponsConfMgr.Instance.GetModel(info.templateId);
        txtName.text = conf.Name;
        // Cleared first; otherwise a second show would append to the previous weapon's items.
        items.Clear();
        foreach (var kv in conf.Materials)
        {
            // A Materials entry {0: 3} becomes 3 of 10004, while {10001: 50} is kept as it is.
            items.Add(new ItemInfo { id = kv.Key == 0 ? 10004 : kv.Key, num = kv.Value });
        }
        listItems.numItems = items.Count;
    }

    void OnSmelt()
    {
        WeaponComponent.Instance.DeleteWeaponById(info.id, (int)WinData[1]);
        // The same items list the window rendered is what gets granted.
        ItemComponent.Instance.AddItems(items);
        AudioManager.Instance.PlayOneShot(AudioName.scrapping);
        Hide();
        WindowManager.Instance.CloseWind(WinName.ArsenalWin);
        EventManager.Instance.DispatchEvent(EventName.OnCurWeaponSmelt);
    }
}
