/// <summary>
/// What the forge has decided so far for the weapon being made: the ore, its amount and the scores.
/// </summary>
public class WeaponCreateInfo
{
    public WeaponsConf weaponsConf;
    public int itemId;
    public int useNum;
    public float step1;
    public ThermalType thermalType;
    public IronSpeedType ironSpeedType;

    public WeaponCreateInfo(WeaponsConf conf)
    {
        weaponsConf = conf;
    }
}
