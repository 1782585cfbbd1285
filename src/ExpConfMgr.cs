/*
 * Binds ExpConf rows to the table named "exp" through TableManager.
 */
using ZeroFramework;


public class ExpConfMgr : TableManager<ExpConf,ExpConfMgr>
{
    public override string TableName()
    {
        return "exp";
    }
}
