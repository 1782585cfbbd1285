/// <summary>
/// Explicit values from 1; GetItemInfosByType selects item rows by these.
/// </summary>
public enum ItemType
{
    Gold = 1,
    Ores = 2,
    Paper = 3,
    Parts = 4,
}
