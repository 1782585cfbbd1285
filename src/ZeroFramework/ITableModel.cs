namespace ZeroFramework
{
    /// <summary>
    /// A table row; Key is the boxed int id it is looked up by.
    /// </summary>
    public interface ITableModel
    {
        object Key();
    }

    /// <summary>
    /// What every TableManager&lt;T,S&gt; offers without its row type.
    /// </summary>
    public interface TableManager
    {
        string TableName();

        object TableData { get; }
    }
}
