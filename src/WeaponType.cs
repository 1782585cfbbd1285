/// <summary>
/// Weapon kinds; the numbers are the type column of the hero and weapons tables.
/// </summary>
public enum WeaponType
{
    Sword = 1,
    Bow = 2,
    Pike = 3,
    Axe = 4,
    Hammer = 5,
    Shield = 6,
}
