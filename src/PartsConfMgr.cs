/*
 * Binds PartsConf rows to the "parts" table through TableName.
 */
using ZeroFramework;

public class PartsConfMgr : TableManager<PartsConf,PartsConfMgr>
{
    public override string TableName()
    {
        return "parts";
    }

}
