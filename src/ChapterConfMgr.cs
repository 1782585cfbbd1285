/*
 * Serves the "chapter" table and reads the row for whichever chapter MissionComponent holds as
 * current.
 */
using ZeroFramework;



public class ChapterConfMgr : TableManager<ChapterConf,ChapterConfMgr>
{
    /// <summary>
    /// 表的名称
    /// </summary>
    /// <returns></returns>
    public override string TableName()
    {
        return "chapter";
    }
    /// <summary>
    /// 获取章节数据
    /// </summary>
    /// <returns>返回数据(章节名称 章节总任务量)</returns>
    public int[] GetChapterData()
    {
        int id = Singleton<MissionComponent>.Instance.ChapterID;
        // The result is dereferenced without a check, so the current ChapterID needs a row in the
        // table.
        var data = this.GetModel(id);
        // Callers rely on this order: index 0 is name_des and index 1 is mission_num.
        return new int[] { data.name_des, data.mission_num };
    }
}
