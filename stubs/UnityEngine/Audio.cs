// Stand-in for UnityEngine (the engine is not rebuilt): audio and particle components as state only (no sound device, no rendering).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() { }
        public void Pause() { }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration { get; }
        }

        public MainModule main;
    }
}
