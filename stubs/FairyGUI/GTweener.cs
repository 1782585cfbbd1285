// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a running
// tween, advanced linearly on game time.
using System;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>A tween from its start values to its end values. One OnComplete slot and one slot for each OnUpdate overload: the last set wins.</summary>
    public class GTweener
    {
        readonly GObject _target;
        readonly double _startX, _startY, _endX, _endY;
        readonly float _duration;
        readonly Action<TweenValue> _apply;
        readonly TimerCallback _tick;
        float _elapsed;
        bool _paused, _ended;
        GTweenCallback _onComplete, _onUpdate;
        GTweenCallback1 _onUpdate1;

        internal GTweener(GObject target, double startX, double startY, double endX, double endY, float duration, Action<TweenValue> apply)
        {
            _target = target;
            _startX = startX;
            _startY = startY;
            _endX = endX;
            _endY = endY;
            _duration = duration;
            _apply = apply;
            value.x = (float)(value.d = startX);
            value.y = (float)startY;
            Timers.inst.Add(0, 0, _tick = Tick);
        }

        public TweenValue value { get; } = new TweenValue();

        public GTweener OnComplete(GTweenCallback callback)
        {
            _onComplete = callback;
            return this;
        }

        public GTweener OnUpdate(GTweenCallback callback)
        {
            _onUpdate = callback;
            return this;
        }

        public GTweener OnUpdate(GTweenCallback1 callback)
        {
            _onUpdate1 = callback;
            return this;
        }

        public GTweener SetPaused(bool paused)
        {
            _paused = paused;
            return this;
        }

        /// <summary>Stops the tween; with complete it jumps to the end and calls OnComplete, else it is silent.</summary>
        public void Kill(bool complete = false)
        {
            if (_ended)
                return;
            _ended = true;
            Timers.inst.Remove(_tick);
            if (complete)
            {
                Set(1);
                if (_onComplete != null)
                    PlayerLoop.Run(() => _onComplete());
            }
        }

        /// <summary>Drops the callbacks.</summary>
        public void _Reset()
        {
            _onComplete = _onUpdate = null;
            _onUpdate1 = null;
        }

        void Tick(object param)
        {
            if (_target != null && _target.isDisposed)
                Kill();
            else if (!_paused)
            {
                _elapsed += Time.deltaTime;
                if (_elapsed >= _duration)
                    Kill(true);
                else
                    Set(_elapsed / _duration);
            }
        }

        void Set(float k)
        {
            value.d = _startX + (_endX - _startX) * k;
            value.x = (float)value.d;
            value.y = (float)(_startY + (_endY - _startY) * k);
            _apply?.Invoke(value);
            if (_onUpdate != null)
                PlayerLoop.Run(() => _onUpdate());
            if (_onUpdate1 != null)
                PlayerLoop.Run(() => _onUpdate1(this));
        }
    }
}
