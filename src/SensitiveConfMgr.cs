/*
 * Binds SensitiveConf to the "sensitive" table; GetSensitiveWords copies each row's word into a
 * new list in GetAllModel's order.
 */
using System.Collections.Generic;
using ZeroFramework;

public class SensitiveConfMgr : TableManager<SensitiveConf,SensitiveConfMgr>
{
    public override string TableName()
    {
        return "sensitive";
    }
    //获取敏感词列表
    public List<string> GetSensitiveWords()
    {
        List<string> sensitives = new List<string>();
        foreach(var sensitive in GetAllModel())
        {
            sensitives.Add(sensitive.sensitive);
        }
        return sensitives;
    }
}
