// Stand-in for FairyGUI (a small working replacement written from the game's call sites): classes
// registered for view resources.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    /// <summary>Maps a resource url to the class made for it.</summary>
    public static class UIObjectFactory
    {
        internal static readonly Dictionary<string, Type> extensions = new Dictionary<string, Type>();

        /// <summary>type must derive from the class of the resource's tag (e.g. GComponent).</summary>
        public static void SetPackageItemExtension(string url, Type type)
        {
            extensions[url] = type;
        }
    }
}
