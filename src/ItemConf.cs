/*
 * Holds one item row keyed by id, and turns its int name into display text through StringConfMgr
 * on first use.
 */
using System.Collections.Generic;
using ZeroFramework;


public class ItemConf : ITableModel
{
    public int id;
    public int name;
    public string icon;
    public ItemType type;
    public int des;
    public List<int> price;
    public int quality;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
    private string _name;
    public string Name
    {
        get
        {
            // The looked-up text is cached in _name, but a null or empty lookup result is not
            // cached and is looked up again on every read.
            if (string.IsNullOrEmpty(_name))
            {
                _name = Singleton<StringConfMgr>.Instance.GetLanguage(name);
            }
            return _name;
        }
    }
}
