// Stand-in for FairyGUI (a small working replacement written from the game's call sites): the
// display side of an object, here only its painting mode (no rendering).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Painting mode paints the owner into a RenderTexture of its size and raises onPaint on each later frame.</summary>
    public class DisplayObject : EventDispatcher
    {
        internal readonly GObject owner;
        readonly List<int> _requestors = new List<int>();
        TimerCallback _paint;

        internal DisplayObject(GObject owner)
        {
            this.owner = owner;
        }

        public event Action onPaint;

        public NGraphics paintingGraphics { get; } = new NGraphics();

        public void EnterPaintingMode(int requestorId, Margin? extend)
        {
            _requestors.Add(requestorId);
            Timers.inst.Add(0, 0, _paint ??= Paint);
        }

        public void LeavePaintingMode(int requestorId)
        {
            _requestors.Remove(requestorId);
            if (_requestors.Count == 0)
                Timers.inst.Remove(_paint);
        }

        void Paint(object param)
        {
            int w = Math.Max(1, (int)Math.Ceiling(owner.width)), h = Math.Max(1, (int)Math.Ceiling(owner.height));
            Texture t = paintingGraphics.texture?.nativeTexture;
            if (t == null || t.width != w || t.height != h)
                paintingGraphics.texture = new NTexture(new RenderTexture(w, h, 24));
            onPaint?.Invoke();
        }
    }
}
