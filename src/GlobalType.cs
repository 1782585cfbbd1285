/// <summary>
/// Row ids of the global table.
/// </summary>
public enum GlobalType
{
    AtkDis_Bow = 101,
    AtkDis_Sword = 102,
    AtkDis_Shield = 103,
    AtkDis_Pike = 104,
    AtkDis_Hammer = 105,
    AtkDis_Axe = 106,
    BoomRewardCount = 107,
    BoomMineralCount = 108,
}
