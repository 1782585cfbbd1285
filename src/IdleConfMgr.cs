using ZeroFramework;



/// <summary>
/// Binds IdleConf rows to the table named "idle" through TableManager.
/// </summary>
public class IdleConfMgr : TableManager<IdleConf,IdleConfMgr>
{
    public override string TableName()
    {
        return "idle";
    }
}
