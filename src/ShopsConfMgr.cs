/*
 * Binds ShopsConf rows to the "shops" table through TableName.
 */
using ZeroFramework;

public class ShopsConfMgr : TableManager<ShopsConf,ShopsConfMgr>
{
    public override string TableName()
    {
        return "shops";
    }

}
