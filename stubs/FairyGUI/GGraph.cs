// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a drawn
// shape (nothing is rendered; drawing sizes the shape).
using UnityEngine;

namespace FairyGUI
{
    /// <summary>A rectangle or ellipse shape.</summary>
    public class GGraph : GObject
    {
        public void DrawRect(float aWidth, float aHeight, int lineSize, Color lineColor, Color fillColor)
        {
            SetSize(aWidth, aHeight);
        }

        public void DrawEllipse(float aWidth, float aHeight, Color fillColor)
        {
            SetSize(aWidth, aHeight);
        }
    }
}
