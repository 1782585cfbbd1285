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
    /// The non-generic side of TableManager&lt;T,S&gt;; nothing uses it by this type.
    /// </summary>
    public interface TableManager
    {
    }
}
