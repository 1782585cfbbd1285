using ZeroFramework;

/// <summary>
/// Row of the sensitive word table.
/// </summary>
public class SensitiveConf : ITableModel
{
    public int id;
    public string sensitive;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
