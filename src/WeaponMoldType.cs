/// <summary>
/// Template kinds: WeaponSelectWin lists each apart, and AddWeapon books only BluePrint.
/// </summary>
public enum WeaponMoldType
{
    Mold = 1,
    BluePrint = 2,
}
