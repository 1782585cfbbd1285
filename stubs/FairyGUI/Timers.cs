// Stand-in for FairyGUI (a small working replacement written from the game's call sites): timers on
// game time. They also drive tweens, transitions, gear timing and painting.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Interval callbacks advanced once a frame after the behaviours' Update.</summary>
    public class Timers
    {
        class Item
        {
            public float interval, elapsed;
            public int repeat, count, born;
            public TimerCallback callback;
            public object param;
        }

        public static readonly Timers inst = new Timers();

        readonly List<Item> _items = new List<Item>();
        int _frame;

        Timers()
        {
            PlayerLoop.AfterUpdate += Update;
        }

        public void Add(float interval, int repeat, TimerCallback callback)
        {
            Add(interval, repeat, callback, null);
        }

        /// <summary>A callback already added is updated and restarted; repeat &lt;= 0 runs forever. It starts counting on the next frame.</summary>
        public void Add(float interval, int repeat, TimerCallback callback, object callbackParam)
        {
            Item t = _items.Find(i => i.callback == callback);
            if (t == null)
                _items.Add(t = new Item { callback = callback });
            t.interval = interval;
            t.repeat = repeat;
            t.param = callbackParam;
            t.elapsed = 0;
            t.count = 0;
            t.born = _frame;
        }

        public void Remove(TimerCallback callback)
        {
            _items.RemoveAll(i => i.callback == callback);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Item t in _items.ToArray())
            {
                if (t.born == _frame || !_items.Contains(t))
                    continue;
                t.elapsed += dt;
                if (t.elapsed < t.interval)
                    continue;
                t.elapsed -= t.interval;
                if (t.elapsed > t.interval)
                    t.elapsed = 0;
                // The last repetition is removed first, so the callback may add itself again.
                if (t.repeat > 0 && ++t.count >= t.repeat)
                    _items.Remove(t);
                PlayerLoop.Run(() => t.callback(t.param));
            }
            _frame++;
        }
    }
}
