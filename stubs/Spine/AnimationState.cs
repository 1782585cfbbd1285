// Stand-in for the Spine runtime (namespace Spine; the runtime is not rebuilt): animation tracks that only keep time.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }

        public string Name { get; }
        public float Duration { get; }
    }

    public class AnimationState
    {
        /// <summary>Seconds every animation of a placeholder skeleton lasts.</summary>
        public const float AnimationLength = 1f;

        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>Replaces the track's entry; the old one stops and never completes.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => Set(trackIndex, new Animation(animationName, AnimationLength), loop);

        /// <summary>An entry of a zero-length animation named "&lt;empty&gt;".</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration) => Set(trackIndex, new Animation("<empty>", 0), false);

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public void ClearTracks() => tracks.Clear();

        /// <summary>Advances every track; Complete handlers may change the tracks.</summary>
        public void Update(float delta)
        {
            foreach (TrackEntry entry in tracks.ToArray())
                if (entry != null && tracks.Contains(entry)) entry.Advance(delta);
        }

        TrackEntry Set(int trackIndex, Animation animation, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry(animation, loop);
        }
    }

    public class TrackEntry
    {
        public TrackEntry(Animation animation, bool loop) { Animation = animation; Loop = loop; }

        public Animation Animation { get; }
        public bool Loop { get; }
        public float TrackTime { get; private set; }

        /// <summary>True once the animation has played to its end at least once.</summary>
        public bool IsComplete => TrackTime >= Animation.Duration;

        /// <summary>Fires at the end of the animation, and on a loop at the end of each pass.</summary>
        public event AnimationState.TrackEntryDelegate Complete;

        internal void Advance(float delta)
        {
            float last = TrackTime, d = Animation.Duration;
            TrackTime += delta;
            bool ended = Loop && d > 0 ? (int)(TrackTime / d) > (int)(last / d) : last < d && TrackTime >= d;
            if (ended && Complete != null)
                foreach (AnimationState.TrackEntryDelegate handler in Complete.GetInvocationList()) handler(this);
        }
    }
}
