/// <summary>
/// Progress of one main task row.
/// </summary>
public class MainTask
{
    public int id;
    public int curTime;
    public bool isCompleted;
    public bool isAwarded;
}
