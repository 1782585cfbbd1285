/*
 * Binds DropConf rows to the table named "drop" through TableManager.
 */
using ZeroFramework;



public class DropConfMgr : TableManager<DropConf,DropConfMgr>
{
    public override string TableName()
    {
        return "drop";
    }
}
