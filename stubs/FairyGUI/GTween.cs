// Stand-in for FairyGUI (a small working replacement written from the game's call sites): free tweens.
namespace FairyGUI
{
    /// <summary>Tweens not bound to an object; read their value in OnUpdate.</summary>
    public static class GTween
    {
        public static GTweener To(float startValue, float endValue, float duration)
        {
            return new GTweener(null, startValue, 0, endValue, 0, duration, null);
        }
    }
}
