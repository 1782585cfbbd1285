/*
 * Binds WeaponsConf to the "weapons" table and filters its rows by mould, by weapon type, or by
 * both. The combined filter is sorted by ascending id, and for Sword lists the row with id 30040
 * is then moved to the front. GetWeaponMaterials builds a fresh material count for non-mould rows,
 * and BookConfs lists the blueprint rows of one type.
 */
using System.Collections.Generic;
using ZeroFramework;

public class WeaponsConfMgr : TableManager<WeaponsConf, WeaponsConfMgr>
{
    public override string TableName()
    {
        return "weapons";
    }

    public List<WeaponsConf> GetConfByMoldType(WeaponMoldType moldType)
    {
        WeaponsConf[] confs = GetAllModel();
        List<WeaponsConf> list = new List<WeaponsConf>();
        for (int i = 0; i < confs.Length; i++)
        {
            if (confs[i].mould == moldType)
            {
                list.Add(confs[i]);
            }
        }
        return list;
    }
    public List<WeaponsConf> GetConfByWeaponType(WeaponType weaponType)
    {
        WeaponsConf[] confs = GetAllModel();
        List<WeaponsConf> list = new List<WeaponsConf>();
        for (int i = 0; i < confs.Length; i++)
        {
            if (confs[i].type == weaponType)
            {
                list.Add(confs[i]);
            }
        }
        return list;
    }
    public List<WeaponsConf> GetConfByTypeAndMold(WeaponType weaponType,WeaponMoldType weaponMoldType)
    {
        WeaponsConf[] confs = GetAllModel();
        List<WeaponsConf> list = new List<WeaponsConf>();
        for (int i = 0; i < confs.Length; i++)
        {
            if (confs[i].type == weaponType && confs[i].mould == weaponMoldType)
            {
                list.Add(confs[i]);
            }
        }
        SortTypePaperConfs(list);
        return list;
    }

     private static void SortTypePaperConfs(List<WeaponsConf> confs)
     {
        bool swapped;
        do
        {
            swapped = false;
            // Repeats passes until one makes no swap, leaving the list in ascending id order.
            for (int i = 0; i < confs.Count - 1; i++)
            {
                if (confs[i].id > confs[i + 1].id)
                {
                    var tmp = confs[i + 1];
                    confs[i + 1] = confs[i];
                    confs[i] = tmp;
                    swapped = true;
                }
            }
        } while (swapped);
        //设置开始蓝图
        if (confs.Count == 0)
            return;
        // Only lists whose first row is a Sword are reordered; from GetConfByTypeAndMold every row
        // shares that type.
        if (confs[0].type != WeaponType.Sword)
            return;

        for (int i = 0; i < confs.Count; i++)
        {
            // Once the row is first the loop stops: ids [30010, 30040, 30050] become [30040,
            // 30010, 30050], and the next pass returns here.
            if (confs[0].id == 30040)
                return;
            if (confs[i].id == 30040) {
                // Moved, not swapped, so the rows before it keep their id order.
                var startConf = confs[i];
                confs.RemoveAt(i);
                confs.Insert(0, startConf);
            }
        }

    }

    public Dictionary<int, int> GetWeaponMaterials(WeaponsConf conf)
   {
        // Mould rows have no materials and give null; other rows get a new dictionary counted as
        // in WeaponsConf.Materials rather than its cached one.
        if (conf.mould == WeaponMoldType.Mold)
            return null;
        var materials = new Dictionary<int, int>();
        var metal = conf.metal;
        var specilParts = conf.specilPart;
        materials.Add(metal[0], metal[1]);
        for(int i = 0; i < specilParts.Length; i++)
        {
            if (!materials.ContainsKey(specilParts[i]))
            {
                materials.Add(specilParts[i], 1);
            }
            else
            {
                materials[specilParts[i]] += 1;
            }
        }
        return materials;
    }
    
    //根据武器类型获取蓝图
    public List<WeaponsConf> BookConfs(WeaponType type)
    {
        List<WeaponsConf> list = new List<WeaponsConf>();
        // Same rows as GetConfByTypeAndMold with BluePrint, but in table order and without the
        // Sword reordering.
        var weaponConfs = Singleton<WeaponsConfMgr>.Instance.GetAllModel();
        for(int i = 0; i < weaponConfs.Length; i++)
        {
            var conf =  weaponConfs[i];
            if (conf.mould == WeaponMoldType.BluePrint && conf.type == type)
            {
                list.Add(conf);
            }
        }
        return list;
    }

}
