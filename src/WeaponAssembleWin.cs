using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

/// <summary>
/// Last forge step (WinData[0] = WeaponCreateInfo): each tapped part goes onto the weapon; with all
/// placed the weapon is made, snapshotted and added, and Main follows.
/// </summary>
public class WeaponAssembleWin : WindowBase
{
    static readonly string[] partSounds = { null, AudioName.part_guard, AudioName.part_grip, AudioName.part_cap,
        AudioName.part_pole, AudioName.part_arrow, AudioName.part_painting, AudioName.part_shield };

    public override string panelName => "WeaponFactory";

    public override string winName => "WeaponAssembleWin";

    GComponent comWeapon;
    GList listTop;
    GList listParts;
    GObject posDown;
    GObject posAssemb;
    WeaponCreateInfo createInfo;
    List<WeaponPartType> parts;
    /// <summary>
    /// Indexes into parts, in placing order.
    /// </summary>
    List<int> placed = new List<int>();
    protected override void CacheComponents(GComponent panel)
    {
        comWeapon = contentPane.GetChild("com_Weapon").asCom;
        listTop = comWeapon.GetChild("list_Top").asList;
        listParts = contentPane.GetChild("list_Parts").asList;
        posDown = contentPane.GetChild("pos_Down");
        posAssemb = contentPane.GetChild("pos_Assemb");
        listParts.itemRenderer = (i, obj) => ((ListCell)obj).SetData(parts[i], placed.Contains(i));
        listTop.itemRenderer = (i, obj) => ((ListCell)obj).SetData(parts[placed[i]], true);
        listParts.onClickItem.Add(OnPartClick);
    }

    protected override void OnShown()
    {
        base.OnShown();
        createInfo = (WeaponCreateInfo)WinData[0];
        WeaponsConf conf = createInfo.weaponsConf;
        parts = conf.Parts;
        placed.Clear();
        contentPane.GetChild("txt_Name").text = conf.Name;
        UiUtils.SetGLoaderUrl(comWeapon.GetChild("img_weapon").asLoader, conf.draw, "WeaponDraw");
        listParts.touchable = true;
        listParts.numItems = parts.Count;
        listTop.numItems = 0;
    }

    /// <summary>
    /// The drop point in GRoot space (guide shadows).
    /// </summary>
    public Vector2 GetAssembDownPos()
    {
        return GetAssembPos(false);
    }

    /// <summary>
    /// The assemble point (true) or the drop point (false) in GRoot space.
    /// </summary>
    public Vector2 GetAssembPos(bool assemb)
    {
        return (assemb ? posAssemb : posDown).TransformPoint(Vector2.zero, GRoot.inst);
    }

    void OnPartClick(EventContext context)
    {
        GObject item = (GObject)context.data;
        int i = listParts.GetChildIndex(item);
        if (placed.Contains(i)) return;
        placed.Add(i);
        AudioManager.Instance.PlayOneShot(partSounds[(int)parts[i]]);
        ((ListCell)item).SetData(parts[i], true);
        listTop.numItems = placed.Count;
        if (placed.Count == parts.Count)
        {
            MakeWeapon();
        }
    }

    /// <summary>
    /// Stats in the range GetBluePrintProDes shows, f going from global 27 to 28 with the score
    /// (step1 times the exact-placing percent).
    /// </summary>
    void MakeWeapon()
    {
        listParts.touchable = false;
        WeaponsConf conf = createInfo.weaponsConf;
        GlobalConfMgr global = GlobalConfMgr.Instance;
        int[] add = global.GetCailiaoAdd(createInfo.itemId);
        float min = float.Parse(global.GetModel(27).param);
        float max = float.Parse(global.GetModel(28).param);
        float f = min + (max - min) * createInfo.step1 * global.GetAsbPerscent()[0];
        WeaponInfo info = new WeaponInfo
        {
            templateId = conf.id,
            atk = Mathf.FloorToInt(conf.attackup * add[0] * f),
            maxDurability = Mathf.FloorToInt(conf.basicsup * add[1] * f),
        };
        info.curDurability = info.maxDurability;
        // The blueprint's special parts are spent here (BluePrintItem only checked them).
        foreach (int id in conf.specilPart)
        {
            ItemComponent.Instance.SubItem(id, 1);
        }
        SpineManager.Instance.SaveToTexture(comWeapon, (tex, name) =>
        {
            // Snapshot names are seconds of the clock: a clash gets a suffix, saved under it.
            List<WeaponInfo> infos = WeaponComponent.Instance.WeaponInfos;
            string id = name;
            while (infos.Exists(w => w.id == id))
            {
                id += "_";
            }
            SpineManager.Instance.SaveTexture(tex, id);
            // The arrow image is the same snapshot (HeroActor pools arrows by bowRod: never null).
            info.id = info.bowRod = id;
            WeaponComponent.Instance.AddWeapon(info);
            PanelManager.Instance.GoToPanel("Main");
        }, false);
    }
}
