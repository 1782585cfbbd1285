/*
 * Shows the bag with two tabs that share one virtual list: weapon parts from WeaponComponent and
 * ore items from ItemComponent. OnShown fetches both lists once and opens the parts tab. state
 * records the active tab so RenderPartList draws from the matching list, and each tab shows an
 * empty message when its list has no entries.
 */
using UnityEngine;
using ZeroFramework;
using System.Collections.Generic;
using FairyGUI;
using FairyGUI.Utils;

public class BagWin : WindowBase
{

    #region 控件

    GList partList;
    GButton btnPart;
    GButton btnMateril;

    List<ItemInfo> parts;
    List<ItemInfo> materils;

    #endregion

    /// <summary>
    /// 0 while the parts tab is shown and 1 for materials; RenderPartList picks its source list by
    /// it.
    /// </summary>
    int state;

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
            return "BagWin";
        }
    }

    GTextField txtDes;

    protected override void CacheComponents(GComponent panel)
    {
        partList = contentPane.GetChild("partList").asList;
        partList.itemRenderer = RenderPartList;
        // As a virtual list it renders only visible rows, each through RenderPartList with its row
        // index.
        partList.SetVirtual();
        btnPart = contentPane.GetChild("btnPart").asButton;
        btnPart.onClick.Add(OnClickPart);
        btnMateril = contentPane.GetChild("btnMateril").asButton;
        btnMateril.onClick.Add(OnClickMateril);
        txtDes = contentPane.GetChild("txtDes").asTextField;
    }

    protected override void OnShown()
    {
        base.OnShown();
        SingletonMono<AudioManager>.Instance.PlayOneShot("sound_bag");
        // Both lists are read once per showing; switching tabs only changes which one is drawn.
        parts = WeaponComponent.Instance.GetNumBigParts();
        materils = ItemComponent.Instance.GetItemInfosByType(ItemType.Ores, true);
        OnClickPart();
    }

    /// <summary>
    /// 解零件
    /// </summary>
    void OnClickPart()
    {
        state = 0;
        btnPart.selected = true;
        btnMateril.selected = false;
        partList.numItems = parts.Count;
        if (parts.Count == 0)
        {
            txtDes.text = Singleton<StringConfMgr>.Instance.GetLanguage(2059);
        }
        else
        {
            txtDes.text = "";
        }
    }

    /// <summary>
    /// 打造材料
    /// </summary>
    void OnClickMateril()
    {
        state = 1;
        btnPart.selected = false;
        btnMateril.selected = true;
        partList.numItems = materils.Count;
        if (materils.Count == 0)
        {
            txtDes.text = Singleton<StringConfMgr>.Instance.GetLanguage(2060);
        }
        else
        {
            txtDes.text = "";
        }
    }

    void RenderPartList(int index, GObject obj)
    {
        // Each list item must be a NewItemCell; it gets the item id and count of its row.
        NewItemCell cell = obj as NewItemCell;
        if (state == 0)
            cell.SetData(parts[index].id, parts[index].num);
        else
            cell.SetData(materils[index].id, materils[index].num);
    }



}
