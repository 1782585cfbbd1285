using ZeroFramework;

/// <summary>
/// Row of the parts table, keyed by the part's item id; attr is [atk bonus, durability bonus].
/// </summary>
public class PartsConf : ITableModel
{
    public int id;
    public int[] attr;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
