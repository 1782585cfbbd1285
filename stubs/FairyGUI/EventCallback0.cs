// Stand-in for FairyGUI (a small working replacement written from the game's call sites): event handler type.
namespace FairyGUI
{
    /// <summary>An event handler without arguments.</summary>
    public delegate void EventCallback0();
}
