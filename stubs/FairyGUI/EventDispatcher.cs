// Stand-in for FairyGUI (a small working replacement written from the game's call sites): the base
// that owns an object's events.
using System.Collections.Generic;

namespace FairyGUI
{
    /// <summary>Keeps the object's event listeners by event name.</summary>
    public class EventDispatcher
    {
        Dictionary<string, EventListener> _listeners;

        internal EventListener Listener(string type)
        {
            _listeners ??= new Dictionary<string, EventListener>();
            if (!_listeners.TryGetValue(type, out EventListener l))
                _listeners[type] = l = new EventListener();
            return l;
        }

        /// <summary>Drops every handler of every event of this object.</summary>
        public void RemoveEventListeners()
        {
            if (_listeners != null)
                foreach (EventListener l in _listeners.Values)
                    l.Clear();
        }
    }
}
