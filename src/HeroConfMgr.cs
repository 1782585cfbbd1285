using UnityEngine;
using ZeroFramework;



/// <summary>
/// Binds HeroConf rows to the table named "hero" through TableManager.
/// </summary>
public class HeroConfMgr : TableManager<HeroConf,HeroConfMgr>
{
    public override string TableName()
    {
        return "hero";
    }
}
