/*
 * Holds one drop row keyed by id, with item, num and weight as separate int arrays.
 */
using ZeroFramework;


public class DropConf : ITableModel
{
    public int id;
    public int[] item;
    public int[] num;
    public int[] weight;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
