/*
 * Binds BuffConf rows to the table named "buff" through TableManager.
 */
using ZeroFramework;



public class BuffConfMgr : TableManager<BuffConf,BuffConfMgr>
{

    public override string TableName()
    {
        return "buff";
    }
}
