/// <summary>
/// 金木水火土; the numbers follow string ids 1501..1505.
/// </summary>
public enum ElementType
{
    None = 0,
    Gold = 1,
    Wood = 2,
    Water = 3,
    Fire = 4,
    Soil = 5,
}
