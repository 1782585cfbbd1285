using ZeroFramework;

/// <summary>
/// Row of the task table read without its main-task meaning; same columns as MainTaskConf.
/// </summary>
public class TaskConf : ITableModel
{
    public int id;
    public TaskCondition condition;
    public string taskExplain;
    public int parent_task;
    public string parameter;
    public int taskNum;
    public string reward;
    public string jump;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
