/*
 * Holds one task row keyed by id. Unlike DailyTaskConf, its taskExplain and reward fields are
 * strings, and parent_task is an int.
 */
using ZeroFramework;



public class MainTaskConf : ITableModel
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
