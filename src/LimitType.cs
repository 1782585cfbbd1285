/// <summary>
/// Explicit values: None is 0, then Bind, Freeze, Swimmy as 1 to 3.
/// </summary>
public enum LimitType
{
    None = 0,
    Bind = 1,
    Freeze = 2,
    Swimmy = 3,
}
