// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a texture
// wrapper.
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Wraps an engine texture (which may be null).</summary>
    public class NTexture
    {
        public NTexture(Texture texture)
        {
            nativeTexture = texture;
        }

        public Texture nativeTexture { get; }
    }
}
