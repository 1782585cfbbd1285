using System.Collections.Generic;
using ZeroFramework;

/// <summary>
/// Row of the mission table. hero is the lineup, monster maps each wave (0..n-1) to its monster ids,
/// mineral and parts map 0..n-1 to [item id, num]; unlock is null when the mission unlocks nothing,
/// else 0 → weapon ids and 1 → [car skill id].
/// </summary>
public class MissionConf : ITableModel
{
    public int id;
    public int chapter;
    public int[] hero;
    public Dictionary<int, List<int>> monster;
    public int boss;
    public int reward1;
    public int reward1_num;
    public Dictionary<int, List<int>> mineral;
    public Dictionary<int, List<int>> parts;
    public Dictionary<int, List<int>> unlock;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }

    public List<ItemInfo> RewardMineralItems
    {
        get { return ToItems(mineral); }
    }

    public List<ItemInfo> RewardPartItems
    {
        get { return ToItems(parts); }
    }

    /// <summary>
    /// A new list on every read: coins first, then ores and parts.
    /// </summary>
    public List<ItemInfo> RewardAllItems
    {
        get
        {
            List<ItemInfo> items = new List<ItemInfo>();
            items.Add(new ItemInfo { id = reward1, num = reward1_num });
            items.AddRange(RewardMineralItems);
            items.AddRange(RewardPartItems);
            return items;
        }
    }

    private static List<ItemInfo> ToItems(Dictionary<int, List<int>> dic)
    {
        List<ItemInfo> items = new List<ItemInfo>();
        for (int i = 0; i < dic.Count; i++)
        {
            items.Add(new ItemInfo { id = dic[i][0], num = dic[i][1] });
        }
        return items;
    }
}
