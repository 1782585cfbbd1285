// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a button.
using System.Xml.Linq;

namespace FairyGUI
{
    /// <summary>A component with a title, an icon and a selected state; mode is common, check or radio.</summary>
    public class GButton : GComponent
    {
        string _title, _icon;

        internal string mode = "common";

        public bool selected { get; set; }

        /// <summary>Kept by the button and copied into a child named title, if any.</summary>
        public string title
        {
            get { return _title ?? GetChild("title")?.text; }
            set
            {
                _title = value;
                GObject t = GetChild("title");
                if (t != null)
                    t.text = value;
            }
        }

        public override string text
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>Kept by the button and copied into a child named icon, if any.</summary>
        public override string icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                GObject t = GetChild("icon");
                if (t != null)
                    t.icon = value;
            }
        }

        internal override void Setup(XElement e)
        {
            base.Setup(e);
            mode = A(e, "mode") ?? mode;
            selected = B(e, "selected", selected);
        }
    }
}
