// Stand-in for FairyGUI (a small working replacement written from the game's call sites): packages of
// views read from Resources/UI/<name>.xml (format in notes/CONTRACTS.md) and the objects built from them.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>A package: its top-level elements are resources, ui://name/resource.</summary>
    public class UIPackage
    {
        static readonly List<UIPackage> _packages = new List<UIPackage>();
        readonly Dictionary<string, XElement> _items = new Dictionary<string, XElement>();
        string _path, _name;

        /// <summary>Reads Resources "UI/" + path once; null (and a log line) when there is no such file.</summary>
        public static UIPackage AddPackage(string descFilePath)
        {
            UIPackage pkg = _packages.Find(p => p._path == descFilePath);
            if (pkg != null)
                return pkg;
            TextAsset asset = Resources.Load<TextAsset>("UI/" + descFilePath);
            if (asset == null)
            {
                Debug.LogError("FairyGUI: no package at UI/" + descFilePath);
                return null;
            }
            XElement root = XElement.Parse(asset.text);
            pkg = new UIPackage { _path = descFilePath, _name = GObject.A(root, "name") };
            foreach (XElement e in root.Elements())
                pkg._items[GObject.A(e, "name")] = e;
            _packages.RemoveAll(p => p._name == pkg._name);
            _packages.Add(pkg);
            return pkg;
        }

        public static void RemovePackage(string packageIdOrName)
        {
            _packages.RemoveAll(p => p._name == packageIdOrName || p._path == packageIdOrName);
        }

        /// <summary>Builds the resource (the class registered for its url, if any); null and a log line when the package or resource is missing.</summary>
        public static GObject CreateObject(string pkgName, string resName)
        {
            UIPackage pkg = _packages.Find(p => p._name == pkgName);
            if (pkg == null)
            {
                Debug.LogError("FairyGUI: package not added: " + pkgName);
                return null;
            }
            return pkg.Create(resName);
        }

        internal static GObject CreateObjectFromURL(string url)
        {
            string[] parts = url == null || !url.StartsWith("ui://") ? null : url.Substring(5).Split('/');
            if (parts != null && parts.Length == 2)
                return CreateObject(parts[0], parts[1]);
            Debug.LogError("FairyGUI: bad url: " + url);
            return null;
        }

        GObject Create(string resName)
        {
            if (!_items.TryGetValue(resName, out XElement e))
            {
                Debug.LogError("FairyGUI: no resource " + resName + " in package " + _name);
                return null;
            }
            UIObjectFactory.extensions.TryGetValue("ui://" + _name + "/" + resName, out Type type);
            GObject obj = type != null ? (GObject)Activator.CreateInstance(type) : New(e.Name.LocalName);
            if (obj == null)
                return null;
            obj.name = resName;
            Build(obj, e);
            (obj as GComponent)?.ConstructFromXML(null);
            return obj;
        }

        /// <summary>Children, controllers and transitions of a component (in document order), then the element's attributes.</summary>
        void Build(GObject obj, XElement e)
        {
            if (obj is GComponent com)
                foreach (XElement k in e.Elements())
                {
                    string tag = k.Name.LocalName;
                    if (tag == "controller")
                        com.Controllers.Add(new Controller(com, GObject.A(k, "name"), (int)GObject.F(k, "pages", 2), (int)GObject.F(k, "selected", 0)));
                    else if (tag == "transition")
                        com.transitions.Add(new Transition(k));
                    else if (Child(k) is GObject child)
                        com.AddChild(child);
                }
            obj.Setup(e);
        }

        /// <summary>An element with src is an instance of that resource (same package unless a full url) with the element's attributes.</summary>
        GObject Child(XElement k)
        {
            string src = GObject.A(k, "src");
            if (src == null)
            {
                GObject obj = New(k.Name.LocalName);
                if (obj != null)
                    Build(obj, k);
                return obj;
            }
            GObject inst = CreateObjectFromURL(src.StartsWith("ui://") ? src : "ui://" + _name + "/" + src);
            inst?.Setup(k);
            return inst;
        }

        static GObject New(string tag)
        {
            switch (tag)
            {
                case "component": return new GComponent();
                case "button": return new GButton();
                case "text": return new GTextField();
                case "loader": return new GLoader();
                case "loader3d": return new GLoader3D();
                case "image": return new GImage();
                case "graph": return new GGraph();
                case "list": return new GList();
                case "progress": return new GProgressBar();
            }
            Debug.LogError("FairyGUI: unknown view tag " + tag);
            return null;
        }
    }
}
