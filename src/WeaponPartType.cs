/// <summary>
/// Parts a weapon is assembled from (the parts column of the weapons table).
/// </summary>
public enum WeaponPartType
{
    Guard = 1,
    Grip = 2,
    Cap = 3,
    Pole = 4,
    Arrow = 5,
    Painting = 6,
    Shield = 7,
}
