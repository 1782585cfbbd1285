/*
 * Holds one global row: an int id key and a param string that readers parse.
 */
using UnityEngine;
using ZeroFramework;


public class GlobalConf : ITableModel
{
    public int id;
    public string param;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
