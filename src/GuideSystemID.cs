/// <summary>
/// Guide step ids that GuideComponent.EndGuide takes as ints.
/// </summary>
public static class GuideSystemID
{
    public const int CheBinYinDaoId4Pos2 = 24;
}
