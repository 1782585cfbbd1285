/*
 * Splits one weapon type's templates into a mold list and a blueprint list, fetched from
 * WeaponsConfMgr again on every show. The cells raise the selection event, and this window then
 * closes and hands the chosen template to the smelting step.
 */
using System.Collections.Generic;
using FairyGUI;
using ZeroFramework;

/// <summary>
/// The molds and blueprints of WinData[0] (a WeaponType); a choice (OnSelectdModel) opens
/// WeaponSmeltingWin with its WeaponsConf.
/// </summary>
public class WeaponSelectWin : WindowBase
{
    public override string panelName => "WeaponFactory";

    public override string winName => "WeaponSelectWin";

    GList listMold;
    GList listBluePrint;
    List<WeaponsConf> molds;
    List<WeaponsConf> bluePrints;
    protected override void CacheComponents(GComponent panel)
    {
        // Closing leaves the whole forge panel for Main, not just this window.
        contentPane.GetChild("btn_Close").onClick.Add(() => PanelManager.Instance.GoToPanel("Main"));
        listMold = contentPane.GetChild("list_Mold").asList;
        listBluePrint = contentPane.GetChild("list_BluePrint").asList;
        // Both renderers read the lists that OnShown fills, so they run only after numItems is set
        // there.
        listMold.itemRenderer = (i, obj) => ((ListCell)obj).SetData(molds[i]);
        listBluePrint.itemRenderer = (i, obj) => ((ListCell)obj).SetData(bluePrints[i]);
    }

    protected override void AddListener()
    {
        AddUIListener(EventName.OnSelectdModel, OnSelect);
    }

    protected override void OnShown()
    {
        base.OnShown();
        WeaponType type = (WeaponType)WinData[0];
        molds = WeaponsConfMgr.Instance.GetConfByTypeAndMold(type, WeaponMoldType.Mold);
        bluePrints = WeaponsConfMgr.Instance.GetConfByTypeAndMold(type, WeaponMoldType.BluePrint);
        // The counts are set only after both lists are fetched, because rendering starts from
        // these assignments.
        listMold.numItems = molds.Count;
        listBluePrint.numItems = bluePrints.Count;
    }

    void OnSelect(object[] data)
    {
        // Hides first, then passes the event's first argument, the chosen WeaponsConf, on as the
        // smelting window's data.
        Hide();
        WindowManager.Instance.ShowWind(WinName.WeaponSmeltingWin, data[0]);
    }
}
