/// <summary>
/// Eight trigger kinds, numbered 0 to 7 by declaration order.
/// </summary>
public enum GuideTrigger
{
    type0,
    type1,
    type2,
    type3,
    type4,
    type5,
    type6,
    type7,
}
