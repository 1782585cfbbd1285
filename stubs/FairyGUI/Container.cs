// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a
// component's display container.
namespace FairyGUI
{
    /// <summary>The display container of a GComponent.</summary>
    public class Container : DisplayObject
    {
        internal Container(GObject owner) : base(owner)
        {
        }

        /// <summary>Top edge of the owner in its parent (its y less the anchor offset).</summary>
        public float y => owner == null ? 0 : owner.TopLeft().y;
    }
}
