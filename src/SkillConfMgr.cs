/*
 * Binds SkillConf rows to the "skill" table through TableName.
 */
using ZeroFramework;

public class SkillConfMgr : TableManager<SkillConf,SkillConfMgr>
{
    public override string TableName()
    {
        return "skill";
    }

}
