// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a text.
namespace FairyGUI
{
    /// <summary>A text with its format.</summary>
    public class GTextField : GObject
    {
        string _text = "";

        public override string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public TextFormat textFormat { get; set; } = new TextFormat();
    }
}
