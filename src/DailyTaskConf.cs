/*
 * Holds one dailyTask row keyed by id. Its condition field is a TaskCondition value, while
 * parameter and jump stay raw strings.
 */
using ZeroFramework;



public class DailyTaskConf : ITableModel
{
    public int id;
    public TaskCondition condition;
    public int taskExplain;
    public string parameter;
    public int taskNum;
    public int rewardNum;
    public string jump;
    public int missionId;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
