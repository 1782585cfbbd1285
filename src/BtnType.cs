/// <summary>
/// Button states, in order: unfinished, award to claim, done.
/// </summary>
public enum BtnType
{
    UnFinished,
    Award,
    Done,
}
