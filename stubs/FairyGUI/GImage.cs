// Stand-in for FairyGUI (a small working replacement written from the game's call sites): an image.
using UnityEngine;

namespace FairyGUI
{
    /// <summary>An image with its texture, tint and fill amount.</summary>
    public class GImage : GObject
    {
        public NTexture texture { get; set; }

        public Color color { get; set; } = Color.white;

        public float fillAmount { get; set; } = 1;
    }
}
