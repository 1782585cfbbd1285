/*
 * Binds MonsterConf rows to the "monster" table through TableName.
 */
using ZeroFramework;

public class MonsterConfMgr : TableManager<MonsterConf,MonsterConfMgr>
{
    public override string TableName()
    {
        return "monster";
    }

}
