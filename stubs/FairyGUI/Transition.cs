// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a timed
// animation of a component; only its timeline is kept (duration and labels from the view).
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Plays a span of its timeline on game time (backwards when the end is before the start) and calls back at the end.</summary>
    public class Transition
    {
        readonly float _duration;
        readonly Dictionary<string, float> _labels = new Dictionary<string, float>();
        float _time, _start, _end, _delay;
        int _times;
        bool _playing, _paused;
        PlayCompleteCallback _onComplete;
        TimerCallback _tick;

        internal Transition(XElement e)
        {
            name = GObject.A(e, "name");
            _duration = GObject.F(e, "duration", 0);
            foreach (XElement l in e.Elements("label"))
                _labels[GObject.A(l, "name")] = GObject.F(l, "time", 0);
        }

        public string name { get; }

        /// <summary>Playing and not paused.</summary>
        public bool playing => _playing && !_paused;

        public void Play()
        {
            Play(1, 0, 0, _duration, null);
        }

        public void Play(PlayCompleteCallback onComplete)
        {
            Play(1, 0, 0, _duration, onComplete);
        }

        public void Play(int times, float delay, float startTime, float endTime)
        {
            Play(times, delay, startTime, endTime, null);
        }

        /// <summary>Plays startTime..endTime times times (below 0: forever) after delay; a play in progress is replaced without its callback.</summary>
        public void Play(int times, float delay, float startTime, float endTime, PlayCompleteCallback onComplete)
        {
            _times = times;
            _delay = delay;
            _time = _start = startTime;
            _end = endTime;
            _onComplete = onComplete;
            _playing = true;
            _paused = false;
            Timers.inst.Add(0, 0, _tick ??= Tick);
        }

        /// <summary>Stops without calling back.</summary>
        public void Stop()
        {
            _playing = false;
            _onComplete = null;
            if (_tick != null)
                Timers.inst.Remove(_tick);
        }

        public void SetPaused(bool paused)
        {
            _paused = paused;
        }

        public float GetLabelTime(string label)
        {
            if (_labels.TryGetValue(label, out float t))
                return t;
            Debug.LogError("FairyGUI: transition '" + name + "' has no label " + label);
            return 0;
        }

        public void Dispose()
        {
            Stop();
        }

        void Tick(object param)
        {
            if (_paused)
                return;
            float dt = Time.deltaTime;
            if (_delay > 0)
            {
                _delay -= dt;
                return;
            }
            float dir = _end >= _start ? 1 : -1;
            _time += dt * dir;
            if ((_time - _end) * dir < 0)
                return;
            if (_times < 0 || --_times > 0)
            {
                _time = _start;
                return;
            }
            _time = _end;
            PlayCompleteCallback callback = _onComplete;
            Stop();
            callback?.Invoke();
        }
    }
}
