/// <summary>
/// Progress of one daily task row.
/// </summary>
public class DailyTask
{
    public int id;
    public int curTime;
    public bool isCompleted;
    public bool isAwarded;
}
