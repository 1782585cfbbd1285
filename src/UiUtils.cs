using System;
using FairyGUI;
using UnityEngine;
using ZeroFramework;

/// <summary>
/// Small UI helpers: resource urls, loaders, texts, the toast bubble and the confirm popup.
/// </summary>
public static class UiUtils
{
    /// <summary>
    /// Package used when none is given: it holds the item icons and frames.
    /// </summary>
    const string DefaultPackage = "Resources";

    public static string GetUrlByName(string resName, string pkgName = null)
    {
        return "ui://" + (string.IsNullOrEmpty(pkgName) ? DefaultPackage : pkgName) + "/" + resName;
    }

    public static void SetGLoaderUrl(GLoader loader, string resName, string pkgName = null)
    {
        loader.url = GetUrlByName(resName, pkgName);
    }

    /// <summary>
    /// A toast with the string id's text, on top of everything (over parent when given), gone after 2 s.
    /// </summary>
    public static void Bubble(int strId, GObject parent = null, params object[] args)
    {
        GComponent bubble = UIPackage.CreateObject(DefaultPackage, "bubble").asCom;
        bubble.GetChild("title").text = Singleton<StringConfMgr>.Instance.GetLanguage(strId, args);
        float y = GRoot.inst.height * 0.4f;
        if (parent != null)
        {
            y = parent.TransformPoint(Vector2.zero, GRoot.inst).y;
        }
        bubble.SetPosition((GRoot.inst.width - bubble.width) * 0.5f, y, 0);
        bubble.sortingOrder = 200;
        GRoot.inst.AddChild(bubble);
        Timers.inst.Add(2, 1, obj => bubble.Dispose());
    }

    public static void PopUpWin(string msg, Action ok = null, Action cancel = null)
    {
        Singleton<WindowManager>.Instance.ShowWind(WinName.PopUpWin, msg, ok, cancel);
    }

    public static GObject GetRedPoint(GButton btn)
    {
        return btn.GetChild("redPoint");
    }

    public static string GetTimeFormat(int sec)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", sec / 3600, sec % 3600 / 60, sec % 60);
    }

    public static void SetAttribute(GLoader loader, ElementType element)
    {
        if (element == ElementType.None)
            loader.url = null;
        else
            SetGLoaderUrl(loader, "attr_" + element);
    }

    public static void SetItemBg(GLoader loader, int quality)
    {
        SetGLoaderUrl(loader, "item_bg_" + quality);
    }

    public static void SetPaperLoader(GLoader loader, WeaponType type)
    {
        SetGLoaderUrl(loader, "paper_" + type, "WeaponDraw");
    }

    public static void SetButtonTitle(GButton btn, string title)
    {
        btn.title = title;
    }

    public static void SetText(GTextField text, int strId)
    {
        text.text = Singleton<StringConfMgr>.Instance.GetLanguage(strId);
    }
}
