using ZeroFramework;

/// <summary>
/// Row of the shops table: num of item for price of the currency item (10001 gold, 10002
/// diamonds), at most limit buys a day.
/// </summary>
public class ShopsConf : ITableModel
{
    public int id;
    public int item;
    public int num;
    public int currency;
    public int price;
    public int limit;
    /// <summary>
    /// 'key'索引值
    /// </summary>
    public object Key()
    {
        return id;
    }
}
