/*
 * Binds ModelConf rows to the "model" table through TableName.
 */
using ZeroFramework;

public class ModelConfMgr : TableManager<ModelConf,ModelConfMgr>
{
    public override string TableName()
    {
        return "model";
    }
}
