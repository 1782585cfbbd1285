using ZeroFramework;

/// <summary>
/// Row of the monster table: its model, elements, attack, hp and drop id.
/// </summary>
public class MonsterConf : ITableModel
{
    public int id;
    public int name;
    public int model;
    public ElementType[] element;
    public int atk;
    public int hp;
    public int drop;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
