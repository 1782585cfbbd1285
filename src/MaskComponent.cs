using System;
using FairyGUI;
using UnityEngine;

/// <summary>
/// A full-screen dark mask on GRoot with a hole over one target: four dark rectangles around it.
/// </summary>
public class MaskComponent : Singleton<MaskComponent>
{
    GComponent mask;

    public void Mask(GObject target)
    {
        DestroyMask();
        mask = UIPackage.CreateObject("Resources", "mask").asCom;
        mask.MakeFullScreen();
        mask.alpha = 0.6f;
        mask.sortingOrder = 90;
        GRoot.inst.AddChild(mask);
        Vector2 p = target.TransformPoint(Vector2.zero, GRoot.inst);
        float w = GRoot.inst.width, h = GRoot.inst.height;
        float r = p.x + target.width, b = p.y + target.height;
        Draw("top", 0, 0, w, p.y);
        Draw("bottom", 0, b, w, h - b);
        Draw("left", 0, p.y, p.x, target.height);
        Draw("right", r, p.y, w - r, target.height);
    }

    void Draw(string name, float x, float y, float w, float h)
    {
        GGraph graph = mask.GetChild(name).asGraph;
        graph.SetPosition(x, y, 0);
        graph.DrawRect(Math.Max(w, 0), Math.Max(h, 0), 0, Color.white, new Color(0, 0, 0));
    }

    /// <summary>
    /// Removes the mask; nothing happens when there is none.
    /// </summary>
    public void DestroyMask()
    {
        if (mask != null)
        {
            mask.Dispose();
            mask = null;
        }
    }
}
