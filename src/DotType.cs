/// <summary>
/// Explicit values: None is 0, Burn is 1, Poison is 2.
/// </summary>
public enum DotType
{
    None = 0,
    Burn = 1,
    Poison = 2,
}
