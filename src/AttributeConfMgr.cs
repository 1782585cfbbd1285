/*
 * Binds AttributeConf rows to the table named "attribute" through TableManager.
 */
using ZeroFramework;



public class AttributeConfMgr : TableManager<AttributeConf,AttributeConfMgr>
{
    public override string TableName()
    {
        return "attribute";
    }
}
