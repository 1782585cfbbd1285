/// <summary>
/// Row ids of the global table.
/// </summary>
public enum GlobalKey
{
    UnlockYinMuMission = 111,
    UnlockSnowMission = 112,
    UnlockDarkMission = 113,
    UnlockJinMuMission = 114,
    WatchAddPartOfCrossbow1 = 121,
    WatchAddPartOfCrossbow2 = 122,
    WatchAddPartOfCrossbow3 = 123,
    WatchAddPartOfCrossbow4 = 124,
    WatchAddPartOfCrossbow5 = 125,
}
