/*
 * Holds one buff table row, keyed by id. Its effectID and conditioneffrct fields are int arrays,
 * and the rest are single ints.
 */
using ZeroFramework;


public class BuffConf : ITableModel
{
    public int id;
    public int[] effectID;
    public int target;
    public int[] conditioneffrct;
    public int secondsDamage;
    public int damage;
    public int taketime;
    public int duration;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
