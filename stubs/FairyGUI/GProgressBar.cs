// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a progress
// bar.
using System.Xml.Linq;

namespace FairyGUI
{
    /// <summary>A value between min and max.</summary>
    public class GProgressBar : GComponent
    {
        public double min { get; set; }

        public double max { get; set; } = 100;

        public double value { get; set; }

        public GTweener TweenValue(double value, float duration)
        {
            return new GTweener(this, this.value, 0, value, 0, duration, v => this.value = v.d);
        }

        internal override void Setup(XElement e)
        {
            base.Setup(e);
            min = F(e, "min", (float)min);
            max = F(e, "max", (float)max);
            value = F(e, "value", (float)value);
        }
    }
}
