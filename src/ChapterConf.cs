/*
 * Holds one chapter table row keyed by id, with int name fields and string map and scene fields.
 */
using ZeroFramework;



public class ChapterConf : ITableModel
{
    public int id;
    public int name;
    public string map;
    public string scene;
    public int mission_num;
    public int name_des;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
