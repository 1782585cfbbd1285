// Stand-in for FairyGUI (a small working replacement written from the game's call sites): text
// format (a class: the game edits it in place).
namespace FairyGUI
{
    /// <summary>Font url and size of a text.</summary>
    public class TextFormat
    {
        public string font;
        public int size = 12;
    }
}
