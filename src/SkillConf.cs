using ZeroFramework;

/// <summary>
/// Row of the skill table. coolDownTime is in ms; buffid names the buff a hit applies; effect is
/// the prefab played, empty for none.
/// </summary>
public class SkillConf : ITableModel
{
    public int id;
    public string icon;
    public int skilldec;
    public int coolDownTime;
    public string effect;
    public int buffid;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
    private string _des;
    public string Des
    {
        get
        {
            if (string.IsNullOrEmpty(_des))
            {
                _des = Singleton<StringConfMgr>.Instance.GetLanguage(skilldec);
            }
            return _des;
        }
    }
}
