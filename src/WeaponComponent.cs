using System.Collections.Generic;
using UnityEngine;
using ZeroFramework;

/// <summary>
/// Owned weapons ("weapons"), the blueprint ids ever forged ("weaponBooks": BookWin opens on the
/// first one's type) and the blueprints unlocked by missions ("weaponUnlock").
/// </summary>
public class WeaponComponent : Singleton<WeaponComponent>
{
    List<WeaponInfo> weapons;
    List<int> books;
    List<int> unlocks;

    public int HeroIndex { get; set; }
    public int HeroId { get; set; }
    public float WeaponBuildStartTime { get; set; }

    public override void Init()
    {
        base.Init();
        weapons = DataUtils.GetData<List<WeaponInfo>>("weapons") ?? new List<WeaponInfo>();
        books = DataUtils.GetData<List<int>>("weaponBooks") ?? new List<int>();
        unlocks = DataUtils.GetData<List<int>>("weaponUnlock") ?? new List<int>();
    }

    /// <summary>
    /// Setting it (after changing entries in place) saves.
    /// </summary>
    public List<WeaponInfo> WeaponInfos
    {
        get { return weapons; }
        set
        {
            weapons = value;
            DataUtils.SaveData("weapons", weapons);
        }
    }

    /// <summary>
    /// The forge's new weapon; a blueprint's template counts as made for the handbook.
    /// </summary>
    public void AddWeapon(WeaponInfo info)
    {
        weapons.Add(info);
        if (WeaponsConfMgr.Instance.GetModel(info.templateId).mould == WeaponMoldType.BluePrint && !books.Contains(info.templateId))
        {
            books.Add(info.templateId);
            DataUtils.SaveData("weaponBooks", books);
        }
        WeaponInfos = weapons;
    }

    public List<WeaponInfo> GetCompletedWeaponByWeaponType(WeaponType type)
    {
        return weapons.FindAll(w => WeaponsConfMgr.Instance.GetModel(w.templateId).type == type);
    }

    /// <summary>
    /// A copy: BookWin clears the list it got last time.
    /// </summary>
    public List<int> BookIDsExist()
    {
        return new List<int>(books);
    }

    /// <summary>
    /// Attack = attackup x ore attack bonus x f, durability = basicsup x ore durability bonus x f, floored,
    /// f from global 27 (min) to 28 (max); the ore is metal[0], 10004 when any ore will do.
    /// </summary>
    public void GetBluePrintProDes(int weaponConfId, out string atkMin, out string atkMax, out string durMin, out string durMax)
    {
        WeaponsConf conf = WeaponsConfMgr.Instance.GetModel(weaponConfId);
        int[] add = GlobalConfMgr.Instance.GetCailiaoAdd(conf.metal[0] == 0 ? 10004 : conf.metal[0]);
        float min = float.Parse(GlobalConfMgr.Instance.GetModel(27).param);
        float max = float.Parse(GlobalConfMgr.Instance.GetModel(28).param);
        atkMin = Mathf.FloorToInt(conf.attackup * add[0] * min).ToString();
        atkMax = Mathf.FloorToInt(conf.attackup * add[0] * max).ToString();
        durMin = Mathf.FloorToInt(conf.basicsup * add[1] * min).ToString();
        durMax = Mathf.FloorToInt(conf.basicsup * add[1] * max).ToString();
    }

    /// <summary>
    /// True when the blueprint is unlocked.
    /// </summary>
    public bool IsWeaponUnlocked(int weaponConfId)
    {
        return unlocks.Contains(weaponConfId);
    }

    public void UnlockWeapon(int weaponId)
    {
        if (!unlocks.Contains(weaponId))
        {
            unlocks.Add(weaponId);
            DataUtils.SaveData("weaponUnlock", unlocks);
        }
    }

    /// <summary>
    /// Replaces the weapon with the same id and saves.
    /// </summary>
    public void ChangeWeapon(WeaponInfo info)
    {
        int i = weapons.FindIndex(w => w.id == info.id);
        if (i >= 0)
        {
            weapons[i] = info;
            WeaponInfos = weapons;
        }
    }

    public void DeleteWeaponById(string id, int heroTemplateId)
    {
        weapons.RemoveAll(w => w.id == id);
        WeaponInfos = weapons;
        SpineManager.Instance.DelatePng(id);
        SpineManager.Instance.DelateCurShowWeapon(heroTemplateId);
    }

    public List<ItemInfo> GetNumBigParts()
    {
        return ItemComponent.Instance.GetItemInfosByType(ItemType.Parts, true);
    }
}
