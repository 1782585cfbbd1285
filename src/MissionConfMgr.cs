/*
 * Binds MissionConf to the "mission" table and returns the id of the last row in GetAllModel's
 * order.
 */
using ZeroFramework;
public class MissionConfMgr : TableManager<MissionConf,MissionConfMgr>
{
    public override string TableName()
    {
        return "mission";
    }
    public int GetFinallMissionId()
    {
        var allMissions = GetAllModel();
        return allMissions[allMissions.Length - 1].id;
    }
}
