/*
 * Holds one guide row keyed by id, with childs as an int list and attach and end as string arrays.
 */
using System.Collections.Generic;
using ZeroFramework;


public class GuideConf : ITableModel
{
    public int id;
    public int prompt;
    public List<int> childs;
    public string[] attach;
    public string[] end;
    public string dialog;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
