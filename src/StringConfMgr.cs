/*
 * Binds StringConf to the "string" table; GetLanguage formats a row's chinese text with the given
 * arguments and returns an empty string for an unknown id.
 */
using ZeroFramework;

public class StringConfMgr : TableManager<StringConf,StringConfMgr>
{
    public override string TableName()
    {
        return "string";
    }
    public string GetLanguage(int id,params object[] param)
    {
        StringConf stringConf = GetModel(id);
        if (stringConf == null)
            return "";
        return StringBuilderClass.AppendFormat(stringConf.chinese, param);
    }

}
