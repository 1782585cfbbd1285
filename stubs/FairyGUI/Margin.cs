// Stand-in for FairyGUI (a small working replacement written from the game's call sites): the
// painting-mode margin type (the game only passes null).
namespace FairyGUI
{
    /// <summary>Extra space around a painted object.</summary>
    public struct Margin
    {
    }
}
