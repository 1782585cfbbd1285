// Stand-in for FairyGUI (a small working replacement written from the game's call sites): timer callback type.
namespace FairyGUI
{
    /// <summary>Called by Timers with the param given to Add.</summary>
    public delegate void TimerCallback(object param);
}
