/// <summary>
/// effectID[0] and conditioneffrct[0] of the buff table.
/// </summary>
public enum SkillEffectType
{
    None = 0,
    Add = 1,
    Dot = 2,
    Limit = 3,
    Instant = 4,
}
