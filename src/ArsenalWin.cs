/*
 * Lists the weapons of one weapon type for a hero and lets the player equip, repair, smelt or
 * forge them. OnShown reads the type, hero slot and hero id from WinData. It filters
 * WeaponComponent.Instance.WeaponInfos by that type into curInfos, while weaponIndexs keeps each
 * entry's position in the full list, then selects the weapon this hero holds. UpdateDataWin
 * rebuilds both lists and redraws the detail panel for the list's selected row; list clicks,
 * equipping and the OnRepaired event all go through it. The close handler and OnHide empty the
 * shared lists, and OnHide also removes the repair listener that OnShown added.
 */
using UnityEngine;
using System.Collections.Generic;
using ZeroFramework;
using FairyGUI;

/// <summary>
/// 兵控室
/// </summary>
public class ArsenalWin : WindowBase
{

    GButton btnMask;
    GComponent combg;
    GTextField txtWeaponName;
    GButton btnRepair;
    GButton btnEquiped;
    GButton btnSmelt;
    GButton btnForge;
    GButton btnNud;
    GButton btnAtk;
    GTextField txtProperty;
    GLoader imgWeaponLoader;
    GList listWeaponBtns;
    GTextField txtelement;
    GLoader element;

    /// <summary>
    /// Both buttons are children of the com_bg component rather than of contentPane; btnTitle shows
    /// the name of the current weapon type.
    /// </summary>
    GButton btnClose,btnTitle ;

    List<ElementType> weaponProperties;

    public override string panelName
    {
        get
        {
            return "Main";
        }
    }
    public override string winName
    {
        get
        {
            return "ArsenalWin";
        }
    }

    /// <summary>
    /// The weapon type this window lists, taken from WinData[0]; every rebuild of curInfos filters
    /// on it.
    /// </summary>
    WeaponType curWeaponType;
    /// <summary>
    /// Hero slot from WinData[1]. A WeaponInfo whose index equals it is the weapon on this hero;
    /// OnBtnEquipedClick frees a weapon by setting its index to -1.
    /// </summary>
    int curHeroIndex;
    /// <summary>
    /// Set from WinData[3] only when that entry is not null; otherwise it keeps whatever value it
    /// already had.
    /// </summary>
    int heroWeaponIndex;
    /// <summary>
    /// Config of the selected weapon, set by UpdateDataWin.
    /// </summary>
    WeaponsConf curConf;
    /// <summary>
    /// Hero id from WinData[2], handed on to SmeltWin.
    /// </summary>
    int heroid;

    /// <summary>
    /// Parallel lists: curInfos[k] is the k-th weapon of curWeaponType and weaponIndexs[k] is its
    /// position in WeaponInfos, which maps a list row back to the shared list. With WeaponInfos
    /// holding sword, bow, sword and type Sword, curInfos holds both swords and weaponIndexs is [0,
    /// 2].
    /// </summary>
    List<WeaponInfo> curInfos = new List<WeaponInfo>();
    List<int> weaponIndexs = new List<int>();
    /// <summary>
    /// Anchor objects whose positions are passed to the guide system to place guide steps.
    /// </summary>
    GObject pos1;
    GObject pos2;
    GObject pos4;
    GObject pos5;

    /// <summary>
    /// Looks up each child by its name in the UI package and wires the fixed handlers once. The
    /// names must match the package's children.
    /// </summary>
    protected override void CacheComponents(GComponent panel)
    {
        base.CacheComponents(panel);

        btnMask = contentPane.GetChild("btn_Mask").asButton;
        combg = contentPane.GetChild("com_bg").asCom;
        txtWeaponName = contentPane.GetChild("txt_WeaponName").asTextField;
        btnRepair = contentPane.GetChild("btn_Repair").asButton;
        btnEquiped = contentPane.GetChild("btn_Equiped").asButton;
        btnSmelt = contentPane.GetChild("btn_Smelt").asButton;
        btnForge = contentPane.GetChild("btn_Forge").asButton;
        btnNud = contentPane.GetChild("btn_Nud").asButton;
        btnAtk = contentPane.GetChild("btn_Atk").asButton;
        txtProperty = contentPane.GetChild("txt_Property").asTextField;
        imgWeaponLoader = contentPane.GetChild("img_WeaponLoader").asLoader;
        listWeaponBtns = contentPane.GetChild("list_WeaponBtns").asList;
        txtelement = contentPane.GetChild("txt_element").asTextField;
        element = contentPane.GetChild("element").asLoader;

        btnTitle = combg.GetChild("btn_Title").asButton;
        btnClose = combg.GetChild("btn_Close").asButton;
        pos1= contentPane .GetChild ("pos1");
        pos2 = contentPane.GetChild("pos2");
        pos4 = contentPane.GetChild("pos4");
        pos5 = contentPane.GetChild("pos5");


        ButtonListener();


    }

    /// <summary>
    /// 添加按钮事件
    /// </summary>
    void ButtonListener()
    {
        // btnRepair and btnForge are not wired here because UpdateDataWin swaps their handlers for
        // each weapon; btnClose reuses the mask's close handler.
        btnMask.onClick.Add(OnBtnMaskClick);
        btnClose.onClick.Add(OnBtnMaskClick);
        btnEquiped.onClick.Add(OnBtnEquipedClick);
        btnSmelt.onClick.Add(OnBtnSmeltClick);
        btnForge.onClick.Add(OnBtnForgeClick);
        // Clicking a row redraws the details for the new selection, and the renderer only sets
        // each row's title.
        listWeaponBtns.onClickItem.Add(UpdateDataWin);
        listWeaponBtns.itemRenderer = UpdateToggleList;
    }

    protected override void OnShown()
    {
        base.OnShown();

        // Old listeners are removed before adding, so repeated showings don't stack a second
        // repair handler.
        btnRepair.RemoveEventListeners();
        btnRepair.onClick.Add(OnBtnRepairClick);

        // Paired with the RemoveUIListener call in OnHide.
        EventManager.Instance.AddUIListener(EventName.OnRepaired, OnRepaired);

        // WinData needs at least four entries: type, hero slot, hero id, and an optional entry
        // that may be null.
        curWeaponType = (WeaponType)WinData[0];
        curHeroIndex = (int)WinData[1];
        heroid = (int)WinData[2];
        if (WinData[3] != null)
        {
            heroWeaponIndex = (int)WinData[3];
        }

        curInfos.Clear();
        weaponIndexs.Clear();
        List<WeaponInfo> infos = WeaponComponent.Instance.WeaponInfos;
        // Same filter that UpdateDataWin and OnRepaired run; it must produce the same order so
        // list rows line up.
        for (int i = 0; i < infos.Count; i++)
        {
            WeaponInfo info = infos[i];
            if (Singleton<WeaponsConfMgr>.Instance.GetModel(info.templateId).type == curWeaponType)
            {
                weaponIndexs.Add(i);
                curInfos.Add(infos[i]);
            }
        }

        // With no weapon of this type the only useful destination is the forge, as from the main
        // city's bubble.
        if (curInfos.Count == 0)
        {
            OnBtnForgeClick();
            return;
        }

        // Defaults to the first weapon, then moves to the one equipped on this hero.
        listWeaponBtns.numItems = curInfos.Count;
        listWeaponBtns.selectedIndex = 0;
        for (int j = 0; j < curInfos.Count; j++)
        {
            if (curInfos[j].index == curHeroIndex)
            {
                listWeaponBtns.selectedIndex = j;
                break;
            }
        }


        // Safe to run here because curInfos is non-empty and selectedIndex was set to a valid row
        // above.
        UpdateDataWin();

        // When the guide check passes, ends a set of guide steps and tries to start the next ones
        // at pos1 and pos2; the step ids are passed as they stand.
        if (GuideComponent.Instance.WeaponDataWinGuide())
        {
            GuideComponent.Instance.EndGuide(67);
            GuideComponent.Instance.EndGuide(47);
            GuideComponent.Instance.EndGuide(22);
            GuideComponent.Instance.EndGuide(41);
            GuideComponent.Instance.EndGuide(44);
            GuideComponent.Instance.EndGuide(58);
            GuideComponent.Instance.IsExecuteGuide(GuideTrigger.type7, 23, pos2.position);
            GuideComponent.Instance.IsExecuteGuide(GuideTrigger.type7, 42, pos1.position);
            GuideComponent.Instance.IsExecuteGuide(GuideTrigger.type7, 45, pos1.position);
            GuideComponent.Instance.IsExecuteGuide(GuideTrigger.type7, 59, pos1.position);
            GuideComponent.Instance.IsExecuteGuide(GuideTrigger.type7, 68, pos1.position);
        }

     
       
    }

    /// <summary>
    /// 关闭
    /// </summary>
    void OnBtnMaskClick()
    {
        // Clears the same state as OnHide before hiding, then ends guide step 25 and tries step 26
        // at pos4.
        if (weaponProperties != null)
        {
            weaponProperties.Clear();
        }
        listWeaponBtns.numItems = 0;
        curInfos.Clear();
        weaponIndexs.Clear();
        Hide();

        GuideComponent.Instance.EndGuide(25);
        GuideComponent.Instance.IsExecuteGuide(GuideTrigger.type4, 26, pos4.position);


    }

    /// <summary>
    /// Empties the list and both filtered lists and unregisters OnRepaired, so a hidden window gets
    /// no repair events.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();
        if (weaponProperties != null)
        {
            weaponProperties.Clear();
        }
        listWeaponBtns.numItems = 0;
        curInfos.Clear();
        weaponIndexs.Clear();
        EventManager.Instance.RemoveUIListener(EventName.OnRepaired, OnRepaired);
    }

    /// <summary>
    /// Opens RepairWin with the selected weapon and its row. OnRepaired later treats the event's
    /// first value as a row index and reselects it.
    /// </summary>
    void OnBtnRepairClick()
    {
        int selectIndex = listWeaponBtns.selectedIndex;
        WindowManager.Instance.ShowWind("RepairWin", curInfos[selectIndex], selectIndex);

        GuideComponent.Instance.EndGuide(23);
        GuideComponent.Instance.IsExecuteGuide(GuideTrigger.type7, 24, pos5.position);
    }

    /// <summary>
    /// 更新列表
    /// </summary>
    void UpdateToggleList(int index, GObject obj)
    {
        // Row titles are string ids counted up from 1106 by row, so row 0 gets 1106 and row 2 gets
        // 1108.
        UiUtils.SetButtonTitle(obj.asButton, Singleton<StringConfMgr>.Instance.GetLanguage(1106 + index));
    }

    /// <summary>
    /// 装备武器
    /// </summary>
    void OnBtnEquipedClick()
    {
        // Uses weaponIndexs to turn the selected row into the weapon's position in the full
        // WeaponInfos list.
        int curIndex = weaponIndexs[listWeaponBtns.selectedIndex];
        List<WeaponInfo> infos = WeaponComponent.Instance.WeaponInfos;
        // First frees every weapon this hero holds (index -1), so after the assignment below the
        // hero holds exactly this one.
        for (int i = 0; i < infos.Count; i++)
        {
            if (curHeroIndex == infos[i].index)
            {
                infos[i].index = -1;
            }
        }

        // oldIndex is the hero slot the weapon sat on before, or -1 if it was free. If it was
        // already on this hero, the loop above has reset it, so it reads -1. It goes out with the
        // OnEquiped event.
        int oldIndex = infos[curIndex].index;
        infos[curIndex].index = curHeroIndex;
        // Writes the changed list back through the property setter.
        WeaponComponent.Instance.WeaponInfos = infos;

        // The redraw runs before dispatch, so the equipped mark and the button text already show
        // the new owner.
        UpdateDataWin();
        EventManager.Instance.DispatchEvent(EventName.OnEquiped, curHeroIndex, oldIndex, infos[curIndex]);
       
        
    }

    /// <summary>
    /// 武器融炼
    /// </summary>
    void OnBtnSmeltClick()
    {
        // Opens SmeltWin for the selected weapon, passing the hero id.
        WindowManager.Instance.ShowWind("SmeltWin", curInfos[listWeaponBtns.selectedIndex],heroid);
    }

    /// <summary>
    /// 武器打造
    /// </summary>
    void OnBtnForgeClick()
    {
        // Switches to the WeaponFactory panel's WeaponSelectWin, passing the current type and
        // WeaponMoldType.Mold.
        PanelManager.Instance.GoToPanelWithWin("WeaponFactory", "WeaponSelectWin", curWeaponType, WeaponMoldType.Mold);
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    void UpdateDataWin()
    {
        // Resets btnRepair to its default handler; the end of this method replaces it again
        // according to the weapon's repair state.
        btnRepair.RemoveEventListeners();
        btnRepair.onClick.Add(OnBtnRepairClick);

        // The row is read before the rebuild and reused on the new curInfos, which keeps
        // WeaponInfos order.
        int curIndex = listWeaponBtns.selectedIndex;
        curInfos.Clear();
        weaponIndexs.Clear();
        List<WeaponInfo> infos = WeaponComponent.Instance.WeaponInfos;
        for (int i = 0; i < infos.Count; i++)
        {
            WeaponInfo info = infos[i];
            if (Singleton<WeaponsConfMgr>.Instance.GetModel(info.templateId).type == curWeaponType)
            {
                weaponIndexs.Add(i);
                curInfos.Add(infos[i]);
            }
        }

        // Hides every mark, then shows it only on the weapon equipped on this hero.
        for (int i = 0; i < listWeaponBtns.numChildren; i++)
        {
            GObject chid = listWeaponBtns.GetChildAt(i);
            chid.asCom.GetChild("equipedMark").visible = false;
        }

        for (int i = 0; i < curInfos.Count; i++)
        {
            if (curInfos[i].index == curHeroIndex)
            {
                GObject chid = listWeaponBtns.GetChildAt(i);
                chid.asCom.GetChild("equipedMark").visible = true;
                break;
            }
        }

        // With fewer than six weapons of this type the forge button opens the forge. At six or
        // more it is grayed and a click only shows bubble 1140; for example, 5 weapons forge and 6
        // bubble.
        if (curInfos.Count < 6)
        {
            btnForge.enabled = true;
            btnForge.RemoveEventListeners();
            btnForge.onClick.Add(OnBtnForgeClick);
        }
        else
        {
            btnForge.grayed = true;
            btnForge.RemoveEventListeners();
            btnForge.onClick.Add(() => { UiUtils.Bubble(1140); });
        }

        // selectedIndex must be a valid row of the rebuilt curInfos.
        WeaponInfo curInfo = curInfos[curIndex];
        curConf = Singleton<WeaponsConfMgr>.Instance.GetModel(curInfo.templateId);

        // Scale is reset each time because the Sword case mirrors the image; each case sets the
        // tab title and a rotation, with Bow at -45.
        imgWeaponLoader.SetScale(1, 1);
        switch (curWeaponType)
        {
            case WeaponType.Sword:
                imgWeaponLoader.SetScale(-1, 1);
                btnTitle.text = Singleton<StringConfMgr>.Instance.GetLanguage(1130);
                imgWeaponLoader.rotation = 45;
                break;
            case WeaponType.Bow:
                btnTitle.text = Singleton<StringConfMgr>.Instance.GetLanguage(1131);
                imgWeaponLoader.rotation = -45;
                break;
            case WeaponType.Pike:
                btnTitle.text = Singleton<StringConfMgr>.Instance.GetLanguage(1132);
                imgWeaponLoader.rotation = 45;
                break;
            case WeaponType.Axe:
                btnTitle.text = Singleton<StringConfMgr>.Instance.GetLanguage(1133);
                imgWeaponLoader.rotation = 45;
                break;
            case WeaponType.Hammer:
                btnTitle.text = Singleton<StringConfMgr>.Instance.GetLanguage(1134);
                imgWeaponLoader.rotation = 45;
                break;
            case WeaponType.Shield:
                btnTitle.text = Singleton<StringConfMgr>.Instance.GetLanguage(1135);
                imgWeaponLoader.rotation = 0;
                break;
        }

        // Only the first attribute is shown. The element name is passed into string 1522, with a
        // fixed text for None.
        UiUtils.SetAttribute(element, curConf.Attributes[0]);
        switch (curConf.Attributes[0])
        {
            case ElementType.None:
                txtelement.text = Singleton<StringConfMgr>.Instance.GetLanguage(1522, "无");
                break;
            case ElementType.Gold:
                txtelement.text = Singleton<StringConfMgr>.Instance.GetLanguage(1522, Singleton<StringConfMgr>.Instance.GetLanguage(1501));
                break;
            case ElementType.Wood:
                txtelement.text = Singleton<StringConfMgr>.Instance.GetLanguage(1522, Singleton<StringConfMgr>.Instance.GetLanguage(1502));
                break;
            case ElementType.Water:
                txtelement.text = Singleton<StringConfMgr>.Instance.GetLanguage(1522, Singleton<StringConfMgr>.Instance.GetLanguage(1503));
                break;
            case ElementType.Fire:
                txtelement.text = Singleton<StringConfMgr>.Instance.GetLanguage(1522, Singleton<StringConfMgr>.Instance.GetLanguage(1504));
                break;
            case ElementType.Soil:
                txtelement.text = Singleton<StringConfMgr>.Instance.GetLanguage(1522, Singleton<StringConfMgr>.Instance.GetLanguage(1505));
                break;
        }

        // The image is fetched from SpineManager by the weapon instance id, not by its template
        // id.
        imgWeaponLoader.texture = new NTexture(Singleton<SpineManager>.Instance.GetPng(curInfo.id));

        WeaponsConf conf = Singleton<WeaponsConfMgr>.Instance.GetModel(curInfo.templateId);
        txtWeaponName.text = conf.Name;
        btnAtk.title = curInfo.atk.ToString();
        // Durability shows as current/max, for example 40/100.
        btnNud.title = string.Format("{0}/{1}", curInfo.curDurability, curInfo.maxDurability);


        // Falls back to string 2057 when the config has no special property.
        if (!string.IsNullOrEmpty(curConf.SpecialProperty))
        {
            txtProperty.text = curConf.SpecialProperty;
        }
        else
        {
            txtProperty.text = Singleton<StringConfMgr>.Instance.GetLanguage(2057);
        }


        // Button text: 1101 with the button disabled when this hero holds the weapon, 1136 when
        // another hero holds it (index above -1), else 1113. The last two keep the button enabled,
        // so equipping moves the weapon here.
        int equipedTextId = 1113;
        if (curInfo.index == curHeroIndex)
        {
            equipedTextId = 1101;
            btnEquiped.enabled = false;
        }
        else
        {
            if (curInfo.index > -1)
                equipedTextId = 1136;
            btnEquiped.enabled = true;
        }


        btnEquiped.title = Singleton<StringConfMgr>.Instance.GetLanguage(equipedTextId);
        // Repair is live only while repairs remain (repairNum below conf.repair[0]) and durability
        // is below max; otherwise the button stays grayed and a click shows a bubble. With
        // repair[0]=3 and repairNum=1: at 40/100 it opens RepairWin, at 100/100 bubble 2049; with
        // repairNum=3, bubble 2045.
        btnRepair.RemoveEventListeners();
        btnRepair.grayed = true;
        if (curInfo.repairNum < conf.repair[0])
        {
            if (curInfo.curDurability < curInfo.maxDurability)
            {
                btnRepair.grayed = false;
                btnRepair.onClick.Add(OnBtnRepairClick);
            }
            else
            {
                btnRepair.onClick.Add(RepairOnClickWhenCanRepair);
            }
        }
        else
        {
            btnRepair.onClick.Add(RepairOnClickWhenCannotRepair);
        }
    }


    void RepairOnClickWhenCanRepair()
    {
        UiUtils.Bubble(2049);
    }

    void RepairOnClickWhenCannotRepair()
    {
        UiUtils.Bubble(2045);
    }

    /// <summary>
    /// Rebuilds the filtered lists from the changed WeaponInfos, resets the row count and reselects
    /// the row from the event's first value before redrawing.
    /// </summary>
    void OnRepaired(params object[] data)
    {
        int curIndex = (int)data[0];

        curInfos.Clear();
        weaponIndexs.Clear();
        List<WeaponInfo> infos = WeaponComponent.Instance.WeaponInfos;
        for (int i = 0; i < infos.Count; i++)
        {
            WeaponInfo info = infos[i];
            if (Singleton<WeaponsConfMgr>.Instance.GetModel(info.templateId).type == curWeaponType)
            {
                weaponIndexs.Add(i);
                curInfos.Add(infos[i]);
            }
        }

        listWeaponBtns.numItems = curInfos.Count;
        listWeaponBtns.selectedIndex = curIndex;
        UpdateDataWin();
    }

}
