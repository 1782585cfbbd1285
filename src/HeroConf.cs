/*
 * Holds one hero row keyed by id. Its Model property resolves the model id through ModelConfMgr to
 * that row's model string.
 */
using ZeroFramework;


public class HeroConf : ITableModel
{
    public int id;
    public int name;
    public string icon;
    public int model;
    public string skin;
    public WeaponType type;
    /// <summary>
    /// Evaluated on each read with no null check, so the model id needs a row in the model table.
    /// </summary>
    public string Model => Singleton<ModelConfMgr>.Instance.GetModel(model).model;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
