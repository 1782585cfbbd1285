using ZeroFramework;

/// <summary>
/// Row of the model table: the Spine skeleton name and the seconds from swing to hit.
/// </summary>
public class ModelConf : ITableModel
{
    public int id;
    public string model;
    public float atktime;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
