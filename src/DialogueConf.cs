/*
 * Holds one dialogue row keyed by id, with nextId, guideId, characterId and textId as plain ints.
 */
using ZeroFramework;


public class DialogueConf : ITableModel
{
    public int id;
    public int nextId;
    public int guideId;
    public int characterId;
    public int textId;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
