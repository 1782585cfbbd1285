/*
 * Holds one idle row keyed by id, with an item array plus num, time and mission ints.
 */
using ZeroFramework;



public class IdleConf : ITableModel
{
    public int id;
    public int[] item;
    public int num;
    public int time;
    public int mission;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
