/*
 * Serves the "item" table and filters its rows by ItemType.
 */
using System.Collections.Generic;
using UnityEngine;
using ZeroFramework;

public class ItemConfMgr : TableManager<ItemConf, ItemConfMgr>
{

    /// <summary>
    /// 表的名称
    /// </summary>
    /// <returns></returns>
    public override string TableName()
    {
        return "item";
    }

    /// <summary>
    /// 根据种类获取配置
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public List<ItemConf> GetConfByType(ItemType itemType)
    {
        // Builds a new list on each call by scanning every row from GetAllModel, keeping that
        // enumeration order. A type with no matching rows yields an empty list, never null.
        var list = new List<ItemConf>();
        foreach (var data in GetAllModel())
        {
            if(data.type== itemType)
            {
                list.Add(data);
            }
        }
        return list;
    }

}
