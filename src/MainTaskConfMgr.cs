using ZeroFramework;



/// <summary>
/// Binds MainTaskConf rows to the table named "task" through TableManager.
/// </summary>
public class MainTaskConfMgr : TableManager<MainTaskConf,MainTaskConfMgr>
{
    public override string TableName()
    {
        return "task";
    }
}
