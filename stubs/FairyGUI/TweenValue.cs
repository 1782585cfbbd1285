// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a tween's
// current value.
namespace FairyGUI
{
    /// <summary>x, y for two-value tweens; d (and x) for one-value tweens.</summary>
    public class TweenValue
    {
        public float x, y;
        public double d;
    }
}
