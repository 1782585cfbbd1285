// The start: does the part of the Unity player (the scene object, the frames, the touches, a text
// screen) and nothing more. Settings (GAME_DATA_DIR, GAME_CHANNEL) are read by the stand-ins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

/// <summary>Builds the game's scene, then runs commands one a line: tap, press, release, drag, wait, screen, quit.</summary>
public static class Program
{
    const float FrameTime = 1f / 60;

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Run(Console.In, Console.Out);
    }

    /// <summary>Blank and # lines are skipped; each command is echoed as "> command" and followed by two frames.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        Start();
        string line;
        while ((line = input.ReadLine()) != null && Command(line, output))
        {
        }
        output.Flush();
    }

    /// <summary>Builds the scene object as the Unity scene holds it and runs the first frame.</summary>
    public static void Start()
    {
        GameObject scene = new GameObject("Game");
        scene.AddComponent<AudioSource>();
        scene.AddComponent<AudioManager>();
        scene.AddComponent<AdManager>();
        scene.AddComponent<GamePlay>();
        Frames(1);
    }

    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Command(string line, TextWriter output)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return true;
        output.WriteLine("> " + line);
        string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (args[0] == "quit")
            return false;
        try
        {
            Execute(args, output);
        }
        catch (Exception e)
        {
            output.WriteLine("error: " + e.Message);
        }
        Frames(2);
        output.Flush();
        return true;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.Frame(FrameTime);
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Execute(string[] args, TextWriter output)
    {
        string cmd = args[0];
        if (cmd == "wait")
        {
            Frames((int)Math.Round(Number(args[1]) * 60));
            return;
        }
        if (cmd == "screen")
        {
            foreach (GObject o in GRoot.inst.GetChildren())
                if (o.displayed)
                    Print(o, 0, null, output);
            return;
        }
        if (cmd != "tap" && cmd != "press" && cmd != "release" && cmd != "drag")
        {
            output.WriteLine("unknown command: " + cmd);
            return;
        }
        string path = args.Length > 1 ? args[1] : "";
        GObject target = Find(path);
        if (target == null)
            output.WriteLine("no such object: " + path);
        else if (!Touchable(target))
            output.WriteLine("not touchable: " + path);
        else if (cmd == "tap")
            Stage.inst.Click(target);
        else if (cmd != "drag")
            Stage.inst.Touch(target, cmd == "press");
        else if (!target.draggable)
            output.WriteLine("not draggable: " + path);
        else
            Drag(target, Number(args[2]), args.Length > 3 ? Number(args[3]) : 0);
    }

    /// <summary>First part: a shown window's winName or a GRoot child's name (topmost first); then child names or child indexes.</summary>
    static GObject Find(string path)
    {
        string[] parts = path.Split('/');
        GObject[] top = GRoot.inst.GetChildren();
        GObject cur = null;
        for (int i = top.Length - 1; i >= 0 && cur == null; i--)
            if (top[i] is WindowBase w && w.winName == parts[0])
                cur = w;
        for (int i = top.Length - 1; i >= 0 && cur == null; i--)
            if (top[i].name == parts[0])
                cur = top[i];
        for (int i = 1; i < parts.Length && cur != null; i++)
            cur = Child(cur as GComponent, parts[i]);
        return cur;
    }

    static GObject Child(GComponent com, string part)
    {
        if (com == null)
            return null;
        if (com is Window w && w.contentPane != null && Child(w.contentPane, part) is GObject inPane)
            return inPane;
        GObject child = com.GetChild(part);
        if (child == null && int.TryParse(part, out int i) && i >= 0 && i < com.numChildren)
            child = com.GetChildAt(i);
        return child;
    }

    static bool Touchable(GObject o)
    {
        for (; o != null; o = o.parent)
            if (!o.touchable || !o.displayed)
                return false;
        return true;
    }

    /// <summary>Touch begin, drag start, a move of 10 units a frame (kept in dragBounds, as a finger would), hold seconds, drag end, touch end.</summary>
    static void Drag(GObject target, float dy, float hold)
    {
        Stage.inst.Touch(target, true);
        target.onDragStart.Call();
        float x0 = target.x, y0 = target.y;
        int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(dy) / 10));
        for (int i = 1; i <= steps; i++)
        {
            Vector2 p = new Vector2(x0, y0 + dy * i / steps);
            if (target.dragBounds is Rect r && target.parent != null)
            {
                Vector2 g = GRoot.inst.GlobalToLocal(target.parent.LocalToGlobal(p));
                g.x = Math.Max(r.x, Math.Min(g.x, r.x + r.width));
                g.y = Math.Max(r.y, Math.Min(g.y, r.y + r.height));
                p = target.parent.GlobalToLocal(GRoot.inst.LocalToGlobal(g));
            }
            target.SetPosition(p.x, p.y, target.position.z);
            Frames(1);
        }
        Frames((int)Math.Round(hold * 60));
        target.onDragEnd.Call();
        Stage.inst.Touch(target, false);
    }

    /// <summary>One line per visible object, indented two spaces a level: name and class (a window: "window winName",
    /// its content pane's children below it; list items: "[index] "), then text, title, icon, selected, url, spine,
    /// value, controller pages (name=page), grayed, untouchable where they apply.</summary>
    static void Print(GObject o, int depth, string index, TextWriter output)
    {
        Window w = o as Window;
        StringBuilder line = new StringBuilder(new string(' ', depth * 2));
        if (index != null)
            line.Append('[').Append(index).Append("] ");
        line.Append(w == null ? o.name + " " + o.GetType().Name : "window " + (w is WindowBase wb ? wb.winName : w.name));
        GObject shown = w?.contentPane ?? o;
        if (shown is GTextField && shown.text != "")
            line.Append(" text=").Append(Quote(shown.text));
        if (shown is GButton b)
        {
            if (!string.IsNullOrEmpty(b.title))
                line.Append(" title=").Append(Quote(b.title));
            if (!string.IsNullOrEmpty(b.icon))
                line.Append(" icon=").Append(b.icon);
            if (b.selected)
                line.Append(" selected");
        }
        if (shown is GLoader l && !string.IsNullOrEmpty(l.url))
            line.Append(" url=").Append(l.url);
        if (shown is GLoader3D l3 && l3.spineAnimation != null)
        {
            line.Append(" spine=").Append(l3.spineAnimation.skeletonDataAsset?.name);
            if (l3.spineAnimation.AnimationName != null)
                line.Append(" anim=").Append(l3.spineAnimation.AnimationName);
        }
        if (shown is GProgressBar p)
            line.Append(" value=").Append(p.value.ToString(CultureInfo.InvariantCulture)).Append('/').Append(p.max.ToString(CultureInfo.InvariantCulture));
        if (shown is GComponent c)
            foreach (Controller k in c.Controllers)
                line.Append(' ').Append(k.name).Append('=').Append(k.selectedIndex);
        if (shown.grayed)
            line.Append(" grayed");
        if (!shown.touchable)
            line.Append(" untouchable");
        output.WriteLine(line);
        List<GObject> children = new List<GObject>();
        if (w?.contentPane != null)
            children.AddRange(w.contentPane.GetChildren());
        if (o is GComponent com)
            foreach (GObject child in com.GetChildren())
                if (child != w?.contentPane)
                    children.Add(child);
        for (int i = 0; i < children.Count; i++)
            if (children[i].displayed)
                Print(children[i], depth + 1, o is GList ? i.ToString() : null, output);
    }

    static string Quote(string s)
    {
        return "\"" + s.Replace("\r", "").Replace("\n", "\\n") + "\"";
    }
}
