/// <summary>
/// Three grades in declaration order: Good 0, Bad 1, Worst 2.
/// </summary>
public enum IronSpeedType
{
    Good,
    Bad,
    Worst,
}
