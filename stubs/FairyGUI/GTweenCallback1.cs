// Stand-in for FairyGUI (a small working replacement written from the game's call sites): tween callback type.
namespace FairyGUI
{
    /// <summary>A tween update callback that gets the tweener.</summary>
    public delegate void GTweenCallback1(GTweener tweener);
}
