/// <summary>
/// The condition column of the dailyTask and task tables; the UpdateTasks payload.
/// </summary>
public enum TaskCondition
{
    EnterGame = 1,
    WatchAd = 2,
}
