/*
 * Dispatches events through one listener list per EventName; every listener receives the same
 * object[] payload. Removal only nulls a list slot, and Do compacts those slots while it
 * dispatches. Because of this, removing a listener during dispatch does not shift the indices of
 * entries not yet visited.
 */
using System;
using System.Collections.Generic;

namespace ZeroFramework
{
    public class EventHandler
    {
        /// <summary>
        /// Holds one list per EventName; the list can contain null slots left by RemoveListener
        /// until the next Do for that event.
        /// </summary>
        Dictionary<EventName, List<Action<object[]>>> eventMap;

        public EventHandler()
        {
            eventMap = new Dictionary<EventName, List<Action<object[]>>>();
        }

        public void AddListener(EventName eventName, Action<object[]> action)
        {
            List<Action<object[]>> evts;
            if (eventMap.TryGetValue(eventName,out evts))
            {
                // Delegate equality is used, so adding the same method on the same target twice is
                // rejected with a warning and the list is left unchanged.
                if (evts.Find(value => value == action)!=null)
                {
                    Logger.LogWarning("添加重复事件:"+eventName.ToString());
                    return;
                }
                else
                {
                    evts.Add(action);
                }
            }
            else
            {
                evts = new List<Action<object[]>>();
                evts.Add(action);
                eventMap.Add(eventName, evts);
            }
        }

        public void RemoveListener(EventName eventName, Action<object[]> action)
        {
            List<Action<object[]>> evts;
            if (eventMap.TryGetValue(eventName, out evts))
            {
                int index=evts.FindIndex(value => value == action);
                if (index>-1)
                {
                    // The slot is set to null rather than removed, so a Do loop that is running
                    // keeps valid indices.
                    evts[index] = null;
                }
            }
        }

        /// <summary>
        /// 切场景前先移除所有监听
        /// </summary>
        public void RemoveAllListener()
        {
            eventMap.Clear();
        }

        public void Do(EventName eventName, params object[] data)
        {
            List<Action<object[]>> evts;
            if (eventMap.TryGetValue(eventName, out evts))
            {
                // For [A, null, B]: A runs at i=0. At i=1 the null is removed and i drops to 0,
                // and the next pass at i=1 runs B.
                for (int i = 0; i < evts.Count; i++)
                {
                    if (evts[i] != null)
                    {
                        evts[i].Invoke(data);
                    }
                    else
                    {
                        evts.RemoveAt(i);
                        i--;
                        if (evts.Count==0)
                        {
                            // The map entry goes away once the list is empty; a later AddListener
                            // then creates a fresh list.
                            eventMap.Remove(eventName);
                        }
                    }
                }
            }
        }

    }
}
