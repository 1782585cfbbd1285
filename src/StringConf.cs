using ZeroFramework;

/// <summary>
/// Row of the string table; chinese is a format pattern.
/// </summary>
public class StringConf : ITableModel
{
    public int id;
    public string chinese;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
