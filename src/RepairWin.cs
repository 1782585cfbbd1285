/*
 * Shows a weapon's name, its durability and the repairs it has left, and lists the cost pairs. A
 * repair checks every cost before spending any. It then restores full durability, counts the
 * repair and dispatches OnRepaired with the ArsenalWin index from WinData[1].
 */
using FairyGUI;
using ZeroFramework;

/// <summary>
/// Repairs a weapon (WinData: WeaponInfo, its ArsenalWin list index) for the cost in
/// WeaponsConf.repair = [max repairs, itemId, count, itemId, count, …].
/// </summary>
public class RepairWin : WindowBase
{
    public override string panelName => "Main";

    public override string winName => "RepairWin";

    GTextField txtName;
    GTextField txtNud;
    GTextField txtTimes;
    GList listCost;
    WeaponInfo info;
    int[] repair;
    protected override void CacheComponents(GComponent panel)
    {
        txtName = contentPane.GetChild("txt_Name").asTextField;
        txtNud = contentPane.GetChild("txt_Nud").asTextField;
        txtTimes = contentPane.GetChild("txt_Times").asTextField;
        listCost = contentPane.GetChild("list_Cost").asList;
        // Cell i shows the pair at repair[2i+1] and repair[2i+2]. With repair = [3, 10001, 50,
        // 10004, 2], cell 0 is 50 of 10001 and cell 1 is 2 of 10004.
        listCost.itemRenderer = (i, obj) => ((ListCell)obj).SetData(repair[i * 2 + 1], repair[i * 2 + 2]);
        contentPane.GetChild("btn_Close").onClick.Add(Hide);
        contentPane.GetChild("btn_Repair").onClick.Add(OnRepair);
    }

    protected override void OnShown()
    {
        base.OnShown();
        info = (WeaponInfo)WinData[0];
        WeaponsConf conf = WeaponsConfMgr.Instance.GetModel(info.templateId);
        repair = conf.repair;
        txtName.text = conf.Name;
        txtNud.text = string.Format("{0}/{1}", info.curDurability, info.maxDurability);
        // The repairs left are the maximum minus repairNum, so a maximum of 3 with 1 repair done
        // shows 2/3.
        txtTimes.text = string.Format("{0}/{1}", repair[0] - info.repairNum, repair[0]);
        // Integer division drops a trailing id that has no count: lengths 5 and 6 both give 2
        // cells.
        listCost.numItems = (repair.Length - 1) / 2;
    }

    /// <summary>
    /// The first item short is named in bubble 2004 and nothing is spent.
    /// </summary>
    void OnRepair()
    {
        // Stopping at i + 1 < Length skips an id without a count, which matches the cell count
        // shown.
        for (int i = 1; i + 1 < repair.Length; i += 2)
        {
            int lack = repair[i + 1] - ItemComponent.Instance.GetItemNumById(repair[i]);
            if (lack > 0)
            {
                UiUtils.Bubble(2004, null, ItemConfMgr.Instance.GetModel(repair[i]).Name, lack);
                return;
            }
        }
        for (int i = 1; i + 1 < repair.Length; i += 2)
        {
            ItemComponent.Instance.SubItem(repair[i], repair[i + 1]);
        }
        info.curDurability = info.maxDurability;
        info.repairNum++;
        // Assigning the property to itself makes its setter run after info was changed in place.
        WeaponComponent.Instance.WeaponInfos = WeaponComponent.Instance.WeaponInfos;
        AudioManager.Instance.PlayOneShot(AudioName.forging);
        Hide();
        EventManager.Instance.DispatchEvent(EventName.OnRepaired, WinData[1]);
    }
}
