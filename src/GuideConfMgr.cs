using ZeroFramework;



/// <summary>
/// Binds GuideConf rows to the table named "guide" through TableManager.
/// </summary>
public class GuideConfMgr : TableManager<GuideConf,GuideConfMgr>
{
    public override string TableName()
    {
        return "guide";
    }
}
