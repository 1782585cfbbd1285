/// <summary>
/// One daily point box and whether it has been opened today.
/// </summary>
public class DailyBox
{
    public bool isOpened;
}
