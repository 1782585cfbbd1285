/// <summary>
/// An item id and how many of it.
/// </summary>
public class ItemInfo
{
    public int id;
    public int num;
}
