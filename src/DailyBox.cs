/// <summary>
/// One daily point box and whether it has been opened today.
/// </summary>
public class DailyBox
{
    public int id;
    public bool isOpened;
}
