// Stand-in for FairyGUI (a small working replacement written from the game's call sites): relation
// kinds.
namespace FairyGUI
{
    /// <summary>Size: the object's size changes by as much as its target's.</summary>
    public enum RelationType
    {
        Size
    }
}
