// Stand-in for FairyGUI (a small working replacement written from the game's call sites): an image
// loader; art is absent, so it keeps its url and shows nothing.
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Shows the image at url (or a texture).</summary>
    public class GLoader : GObject
    {
        public string url { get; set; }

        public override string icon
        {
            get { return url; }
            set { url = value; }
        }

        public NTexture texture { get; set; }

        public Color color { get; set; } = Color.white;

        public bool autoSize { get; set; }

        internal override void Setup(XElement e)
        {
            base.Setup(e);
            url = A(e, "url") ?? url;
        }
    }
}
