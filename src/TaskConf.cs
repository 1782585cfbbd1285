using ZeroFramework;

/// <summary>
/// Row of the task table for TaskConfMgr, which nothing reads; MainTaskConf reads the columns.
/// </summary>
public class TaskConf : ITableModel
{
    public int id;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
