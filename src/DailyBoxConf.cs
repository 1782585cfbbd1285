/*
 * Holds one row of the "box" table, keyed by id. Its boxRward field maps int keys to lists of
 * ints.
 */
using System.Collections.Generic;
using ZeroFramework;



public class DailyBoxConf : ITableModel
{
    public int id;
    public Dictionary<int ,List<int>> boxRward;
    public string resources;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
