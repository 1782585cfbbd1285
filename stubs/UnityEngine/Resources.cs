// Stand-in for UnityEngine (the engine is not rebuilt): assets loaded from the Resources folder next to the binary.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Finds the file under Resources/ whose path without extension is the requested path; no file gives null.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A .png gives a Texture2D, any other file a TextAsset.</summary>
        public static Object Load(string path) => Load(path, typeof(Object));

        static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object asset)) return asset;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            string file = Directory.Exists(dir)
                ? Directory.EnumerateFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
                : null;
            if (file == null) return null;
            if (type == typeof(Object)) type = file.EndsWith(".png") ? typeof(Texture2D) : typeof(TextAsset);
            if (type == typeof(TextAsset))
                asset = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(Texture2D))
            {
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(File.ReadAllBytes(file));
                asset = tex;
            }
            else
                asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            loaded[key] = asset;
            return asset;
        }

        /// <summary>The next Load of that asset reads it again.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in loaded.Where(p => p.Value == assetToUnload).ToList()) loaded.Remove(pair.Key);
        }

        public static void UnloadUnusedAssets() => loaded.Clear();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }
}
