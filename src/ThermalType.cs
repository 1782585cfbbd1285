/// <summary>
/// Forge heat grades kept in WeaponCreateInfo.thermalType, valued 0 to 3.
/// </summary>
public enum ThermalType
{
    Less,
    Good,
    Bad,
    Worst,
}
