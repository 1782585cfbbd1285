// Stand-in for FairyGUI (a small working replacement written from the game's call sites): what a
// display object draws with.
namespace FairyGUI
{
    /// <summary>Holds the texture painting mode paints into.</summary>
    public class NGraphics
    {
        public NTexture texture { get; internal set; }
    }
}
