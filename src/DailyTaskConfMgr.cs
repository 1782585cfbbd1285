/*
 * Binds DailyTaskConf rows to the table named "dailyTask" through TableManager.
 */
using ZeroFramework;



public class DailyTaskConfMgr : TableManager<DailyTaskConf,DailyTaskConfMgr>
{
    public override string TableName()
    {
        return "dailyTask";
    }
}
