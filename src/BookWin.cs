/*
 * Shows the weapon codex: a tab for each of six weapon types and, per type, every codex config
 * with owned ones listed first. OnShown fetches owned ids into bList, opens the tab of the first
 * one and runs UpdateType when that tab has an owned entry. UpdateType rebuilds wConfs and wList
 * for the selected tab; a tab without owned entries shows a tip and falls back to the last
 * accepted tab. UpdateBook fills stats, attributes and materials for the selected row, but only
 * for owned configs.
 */
using UnityEngine;
using System.Collections.Generic;
using ZeroFramework;
using System;
using System.Linq;
using FairyGUI;

/// <summary>
/// 兵器工坊-图鉴
/// </summary>
public class BookWin : WindowBase
{

    /// <summary>
    /// Last tab UpdateType accepted; -1 until then. A rejected tab click falls back to it.
    /// </summary>
    int lIndex = -1;

    #region 控件

    GButton btnMask;
    GButton btnTitle;

    GList listTypeBtns;
    GTextField txtWeaponName;

    GList listProperty;
    GList listWeaponBtns;
    GTextField txtNeedMaterial;
    GTextField txtSpecialSkill;
    GLoader imgWeaponLoader;
    GButton btnClose;
    GButton btnNud;
    GButton btnAtk;
    GList listMaterial;
    GButton btnDown;

    #endregion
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
            return "BookWin";
        }
    }

    /*===============================变量区===============================================*/
    WeaponType[] wTypes;
    //所有type类型数组
    List<WeaponsConf> wConfs;
    //每个分组内所有confs
    List<int> bList;
    //有图纸的wIds
    Dictionary<int, int> materials;
    //特定conf中所有material
    int[] itemids;
    //itemIds

    WeaponType wType;
    //现在选中的type
    List<int> wList;
    //现在选中的type中存在的id
    WeaponsConf curConf;
    //现在选中的conf
    int wIndex;
    //现在选中的typeIndex
    int bIndex;
    //现在选中的包里存在的WeaponsConf的index
    int itemIndex;
    //现在选中的ItemConf的index
    int cIndex;
    //现在选中的conf的materials的index
    int count;
    //现在选中的type中图纸的个数

    int dubilityS = 10001;
    int attackS = 10002;
    /// <summary>
    /// String id of the bubble shown when a tab without owned entries is clicked.
    /// </summary>
    int tip = 10011;


    /// <summary>
    /// Set just before UpdateType re-runs itself for the fallback tab, so that run restores the
    /// previous row (bIndex) instead of row 0; it is cleared afterwards.
    /// </summary>
    bool isRefresh = false;

    protected override void CacheComponents(GComponent panel)
    {
        btnMask = contentPane.GetChild("btn_Mask").asButton;
        btnTitle = contentPane.GetChild("btn_Title").asButton;
        listTypeBtns = contentPane.GetChild("list_TypeBtns").asList;
        txtWeaponName = contentPane.GetChild("txt_WeaponName").asTextField;
        listProperty = contentPane.GetChild("list_Property").asList;
        listWeaponBtns = contentPane.GetChild("list_WeaponBtns").asList;
        txtNeedMaterial = contentPane.GetChild("txt_NeedMaterial").asTextField;
        txtSpecialSkill = contentPane.GetChild("txt_SpecialSkill").asTextField;
        imgWeaponLoader = contentPane.GetChild("img_WeaponLoader").asLoader;
        btnClose = contentPane.GetChild("btn_Close").asButton;
        btnNud = contentPane.GetChild("btn_Nud").asButton;
        btnAtk = contentPane.GetChild("btn_Atk").asButton;
        listMaterial = contentPane.GetChild("list_Material").asList;
        btnDown = contentPane.GetChild("btn_Down").asButton;

        btnMask.onClick.Add(CloseWin);
        // Tab order is fixed here; tab row i maps to wTypes[i].
        wTypes = new WeaponType[] { WeaponType.Sword, WeaponType.Bow, WeaponType.Pike, WeaponType.Axe, WeaponType.Hammer, WeaponType.Shield };
        listTypeBtns.itemRenderer = UpdateBtns;
        listTypeBtns.numItems = wTypes.Length;
        listTypeBtns.onClickItem.Add(UpdateType);
        listProperty.itemRenderer = UpdateProperty;
        listWeaponBtns.itemRenderer = UpdateWeaponBtns;
        listMaterial.itemRenderer = UpdateMaterial;
        // Virtual, so UpdateWeaponBtns renders rows on demand by index.
        listWeaponBtns.SetVirtual();
        listWeaponBtns.onClickItem.Add(UpdateBook);
        btnClose.onClick.Add(CloseWin);
        // Centered pivot, so the rotations and the Sword mirror turn the image about its middle.
        imgWeaponLoader.SetPivot(0.5f, 0.5f, true, true);
        btnTitle.title = Singleton<StringConfMgr>.Instance.GetLanguage(1002);
    }

    protected override void OnShown()
    {
        base.OnShown();
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_open");
        if (bList == null) bList = new List<int>();
        else bList.Clear();
        // bList is replaced by the fetched list; bList[0] picks the opening tab, so at least one
        // owned id is needed.
        bList = WeaponComponent.Instance.BookIDsExist();
        WeaponsConf conf = Singleton<WeaponsConfMgr>.Instance.GetModel(bList[0]);
        int initType = 0;
        // Finds the tab matching the first owned weapon's type; if none matches it stays on tab 0.
        for (int i = 0; i < wTypes.Length; i++)
        {
            if (conf.type == wTypes[i])
            {
                initType = i;
                break;
            }
        }
        listTypeBtns.selectedIndex = initType;
        wIndex = listTypeBtns.selectedIndex;
        wType = wTypes[wIndex];
        if (wConfs == null)
            wConfs = new List<WeaponsConf>();
        else
            wConfs.Clear();
        wConfs = Singleton<WeaponsConfMgr>.Instance.BookConfs(wType);
        if (wList == null)
            wList = new List<int>();
        else
            wList.Clear();
        wList = TypeOfBookID(wType);

        // When the opening tab has no owned config, the details are blanked instead of running
        // UpdateType.
        if (TypeBtnState())
        {
            UpdateType();
        }
        else
        {
            txtSpecialSkill.text = "";
            txtWeaponName.text = "";
            imgWeaponLoader = null;
        }
    }

    void UpdateType()
    {

        // Both lists are rebuilt for the newly selected tab before the tab is checked.
        wIndex = listTypeBtns.selectedIndex;
        wType = wTypes[wIndex];
        if (wConfs == null)
            wConfs = new List<WeaponsConf>();
        else
            wConfs.Clear();
        wConfs = Singleton<WeaponsConfMgr>.Instance.BookConfs(wType);
        if (wList == null)
            wList = new List<int>();
        else
            wList.Clear();
        wList = TypeOfBookID(wType);

        // The tab is accepted and rows are reordered owned-first; with isRefresh set, the row from
        // before the rejected click is kept.
        if (TypeBtnState())
        {
            lIndex = wIndex;
            wConfs = SortConfs();
            listWeaponBtns.numItems = wConfs.Count;
            if (!isRefresh)
            {
                listWeaponBtns.selectedIndex = 0;
                listWeaponBtns.ScrollToView(0);
            }
            else
            {
                listWeaponBtns.selectedIndex = bIndex;
            }


            UpdateBook();
            isRefresh = false;
        }
        else
        {
            // Reverts the tab selection to lIndex and re-runs once with isRefresh set. For
            // example, on Bow with row 2 selected, clicking an empty Axe tab shows the tip,
            // reselects Bow and keeps row 2.
            UiUtils.Bubble(tip);
            listTypeBtns.selectedIndex = lIndex;
            isRefresh = true;
            UpdateType();
        }
    }

    void UpdateBook()
    {
        // count is the row count; bIndex is the clicked row in the sorted wConfs.
        count = listWeaponBtns.numItems;
        bIndex = listWeaponBtns.selectedIndex;

        curConf = wConfs[bIndex];
        // An unowned row only shows bubble 2044 and leaves the earlier details on screen.
        if (!wList.Contains(curConf.id))
        {
            UiUtils.Bubble(2044);

            return;
        }
        string min;
        string max;
        string minWear;
        string maxWear;
        // Attack and durability ranges come from the blueprint and show as min~max, for example
        // 10~20.
        WeaponComponent.Instance.GetBluePrintProDes(curConf.id, out min, out max, out minWear, out maxWear);
        btnAtk.title = min + "~" + max;
        btnNud.title = minWear + "~" + maxWear;
        SkillConf skill = Singleton<SkillConfMgr>.Instance.GetModel(curConf.skill);
        // The skill text keeps its old value when the config's skill id has no SkillConf.
        if (skill != null)
        {
            txtSpecialSkill.text = skill.Des;
        }
        txtWeaponName.text = curConf.Name;
        imgWeaponLoader.SetScale(1, 1);

        // Sword is mirrored and tilted 45, Pike, Axe and Hammer are tilted 45, and Bow and Shield
        // stay upright.
        switch (curConf.type)
        {
            case WeaponType.Sword:
                imgWeaponLoader.SetScale(-1, 1);
                imgWeaponLoader.rotation = 45;
                break;
            case WeaponType.Bow:
                imgWeaponLoader.rotation = 0;
                break;
            case WeaponType.Pike:
                imgWeaponLoader.rotation = 45;
                break;
            case WeaponType.Axe:
                imgWeaponLoader.rotation = 45;
                break;
            case WeaponType.Hammer:
                imgWeaponLoader.rotation = 45;
                break;
            case WeaponType.Shield:
                imgWeaponLoader.rotation = 0;
                break;
        }
        UiUtils.SetGLoaderUrl(imgWeaponLoader, curConf.draw, "WeaponDraw");
        // The row count drives UpdateProperty, which reads curConf.Attributes by row.
        listProperty.numItems = curConf.Attributes.Count;

        if (materials != null)
            materials.Clear();
        else
            materials = new Dictionary<int, int>();
        // Copies the config's material map; itemids fixes the map's keys in an array so row i can
        // find its item id and then its amount.
        materials = new Dictionary<int, int>(curConf.Materials);
        itemids = new int[materials.Count];
        int i = 0;
        foreach (var item in materials)
        {
            itemids[i] = item.Key;
            i++;
        }

        listMaterial.numItems = materials.Count;

    }

    void UpdateBtns(int index, GObject obj)
    {
        SetTypeBtnLoader(obj.asCom.GetChildAt(2).asLoader, wTypes[index]);

    }
    /// <summary>
    /// Rows of unowned configs switch the state controller to page 1; owned rows use page 0 and get
    /// a quality background and the drawing. Rendering also sets curConf to the row's config.
    /// </summary>
    void UpdateWeaponBtns(int index, GObject obj)
    {
        GButton btn = obj.asButton;
        curConf = wConfs[index];
        bool isOwned = wList.Contains(wConfs[index].id);

        btn.title = curConf.Name;
        Controller ctrl = btn.GetController("state");
        if (!isOwned)
        {
            ctrl.SetSelectedIndex(1);
        }
        else
        {
            ctrl.SetSelectedIndex(0);
            GComponent item = obj.asCom.GetChild("item").asCom;

            // The background name is item_bg_ plus the quality, so quality 3 gives item_bg_3.
            string bgName = "item_bg_";
            string weaponDraw;
            GLoader quality = item.GetChildAt(0).asLoader;
            GLoader weapon = item.GetChildAt(1).asLoader;
            bgName += curConf.quality.ToString();
            weaponDraw = curConf.draw;
            weapon.rotation = 0;
            weapon.SetScale(1, 1);
            switch (curConf.type)
            {
                case WeaponType.Sword:
                    weapon.SetScale(-1, 1);
                    weapon.rotation = 45;
                    break;
                case WeaponType.Bow:
                    break;
                case WeaponType.Pike:
                case WeaponType.Axe:
                case WeaponType.Hammer:
                    weapon.rotation = 45;
                    break;
                case WeaponType.Shield:
                    break;
            }
            UiUtils.SetGLoaderUrl(quality, bgName);
            UiUtils.SetGLoaderUrl(weapon, weaponDraw, "WeaponDraw");
        }
    }
    void UpdateProperty(int index, GObject obj)
    {
        UiUtils.SetAttribute(obj.asCom.GetChild("loader").asLoader, curConf.Attributes[index]);
    }

    /// <summary>
    /// Row i shows the icon of itemids[i] and the amount that materials holds for it.
    /// </summary>
    void UpdateMaterial(int index, GObject obj)
    {
        GLoader icon = obj.asCom.GetChildAt(0).asLoader;
        GTextField val = obj.asCom.GetChildAt(1).asTextField;

        int itemid = itemids[index];
        ItemConf conf = Singleton<ItemConfMgr>.Instance.GetModel(itemid);
        UiUtils.SetGLoaderUrl(icon, conf.icon);
        val.text = materials[itemid].ToString();

    }
    protected override void OnHide()
    {
        base.OnHide();
        materials.Clear();
    }

    void CloseWin()
    {
        Hide();
    }

    /*============================================分割线================================================================*/

    static void SetTypeBtnLoader(GLoader loader, WeaponType type)
    {
        // Builds the tab icon name from book_ plus the type in lowercase, such as book_axe, and
        // loads it from the Main package.
        string url = "book_";
        switch (type)
        {
            case WeaponType.Sword:
                url += "sword";
                break;
            case WeaponType.Bow:
                url += "bow";
                break;
            case WeaponType.Pike:
                url += "pike";
                break;
            case WeaponType.Axe:
                url += "axe";
                break;
            case WeaponType.Hammer:
                url += "hammer";
                break;
            case WeaponType.Shield:
                url += "shield";
                break;
        }
        UiUtils.SetGLoaderUrl(loader, url, "Main");
    }
    /// <summary>
    /// 将每个type中call过的weaponId分配出去
    /// </summary>
    /// <param name="type"></param>
    List<int> TypeOfBookID(WeaponType type)
    {
        // Keeps the bList ids whose config has the given type, in bList order.
        List<int> ids = new List<int>();
        for (int i = 0; i < bList.Count; i++)
        {
            if (Singleton<WeaponsConfMgr>.Instance.GetModel(bList[i]).type == type)
            {
                ids.Add(bList[i]);
            }
        }
        return ids;
    }

    /// <summary>
    /// 将供在图鉴中显示的每个武器按照是否call过排序
    /// </summary>
    List<WeaponsConf> SortConfs()
    {
        // Two passes: owned configs first, then the rest, each in wConfs order. With wConfs A, B,
        // C and only C owned, the result is C, A, B.
        List<WeaponsConf> sorted = new List<WeaponsConf>();
        for (int i = 0; i < wConfs.Count; i++)
        {
            if (wList.Contains(wConfs[i].id))
            {
                sorted.Add(wConfs[i]);
            }
        }
        for (int i = 0; i < wConfs.Count; i++)
        {
            if (!sorted.Contains(wConfs[i]))
            {
                sorted.Add(wConfs[i]);
            }
        }
        return sorted;
    }

    /// <summary>
    /// True when any owned id of the tab also appears among the tab's codex configs; a tab that
    /// fails is treated as empty.
    /// </summary>
    bool TypeBtnState()
    {
        for (int i = 0; i < wList.Count; i++)
        {
            for (int j = 0; j < wConfs.Count; j++)
            {
                if (wList[i] == wConfs[j].id)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
