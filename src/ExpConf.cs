/*
 * Holds one exp row, keyed by its upper-case ID field rather than a lower-case id.
 */
using ZeroFramework;



public class ExpConf : ITableModel
{
    public int ID;
    public int exp;
    public int itemId;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return ID;
    }
}
