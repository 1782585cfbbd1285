// Stand-in for FairyGUI (a small working replacement written from the game's call sites): list renderer type.
namespace FairyGUI
{
    /// <summary>Fills list item index after GList.numItems changes.</summary>
    public delegate void ListItemRenderer(int index, GObject item);
}
