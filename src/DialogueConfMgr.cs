/*
 * Binds DialogueConf rows to the table named "dialogue" through TableManager.
 */
using ZeroFramework;



public class DialogueConfMgr : TableManager<DialogueConf,DialogueConfMgr>
{
    public override string TableName()
    {
        return "dialogue";
    }
}
