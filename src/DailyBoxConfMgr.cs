/*
 * Binds DailyBoxConf rows to the table named "box" through TableManager.
 */
using ZeroFramework;


public class DailyBoxConfMgr : TableManager<DailyBoxConf,DailyBoxConfMgr>
{
    public override string TableName()
    {
        return "box";
    }
}
