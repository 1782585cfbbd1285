// Stand-in for FairyGUI (a small working replacement written from the game's call sites): event handler type.
namespace FairyGUI
{
    /// <summary>An event handler that reads the event context.</summary>
    public delegate void EventCallback1(EventContext context);
}
