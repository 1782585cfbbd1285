/// <summary>
/// A forged weapon. id is the name of its snapshot image; index is the lineup slot it is equipped
/// on, -1 when unequipped.
/// </summary>
public class WeaponInfo
{
    public string id;
    public int templateId;
    public int index = -1;
    public int atk;
    public int curDurability;
    public int maxDurability;
    public int repairNum;
    public string bowRod;
}
