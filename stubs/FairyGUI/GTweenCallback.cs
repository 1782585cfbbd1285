// Stand-in for FairyGUI (a small working replacement written from the game's call sites): tween callback type.
namespace FairyGUI
{
    /// <summary>A tween's update or completion callback.</summary>
    public delegate void GTweenCallback();
}
