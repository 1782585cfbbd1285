/*
 * Binds TaskConf rows to the "task" table through TableName.
 */
using ZeroFramework;

public class TaskConfMgr : TableManager<TaskConf,TaskConfMgr>
{
    public override string TableName()
    {
        return "task";
    }

}
