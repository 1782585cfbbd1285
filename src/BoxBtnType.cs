/// <summary>
/// Box button states, in order: not receivable, receivable, received.
/// </summary>
public enum BoxBtnType
{
    NotReceive,
    CanReceive,
    Received,
}
