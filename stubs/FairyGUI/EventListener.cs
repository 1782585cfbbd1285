// Stand-in for FairyGUI (a small working replacement written from the game's call sites): one event
// of one object and its handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Handlers of one event, called in the order they were added.</summary>
    public class EventListener
    {
        readonly List<Delegate> _handlers = new List<Delegate>();

        internal EventListener()
        {
        }

        /// <summary>Adding a handler that is already there moves it to the end instead of doubling it.</summary>
        public void Add(EventCallback0 callback)
        {
            _handlers.Remove(callback);
            _handlers.Add(callback);
        }

        public void Add(EventCallback1 callback)
        {
            _handlers.Remove(callback);
            _handlers.Add(callback);
        }

        public void Remove(EventCallback0 callback)
        {
            _handlers.Remove(callback);
        }

        public void Clear()
        {
            _handlers.Clear();
        }

        /// <summary>Fires the event (the host's input and the replacement itself use this); a handler that throws is logged.</summary>
        public void Call(object data = null)
        {
            EventContext context = new EventContext(data);
            foreach (Delegate d in _handlers.ToArray())
                if (_handlers.Contains(d))
                    PlayerLoop.Run(() =>
                    {
                        if (d is EventCallback1 c1)
                            c1(context);
                        else
                            ((EventCallback0)d)();
                    });
        }
    }
}
