/*
 * Keeps idle FairyGUI objects in one first-in-first-out queue per string key. Recovery files an
 * object under its key and Get takes the oldest one back out. Clear and ClearAll dispose the
 * pooled objects and drop their queues.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

public class PoolManager : Singleton<PoolManager>
{
    private Dictionary<string, Queue<GObject>> _pool = new Dictionary<string, Queue<GObject>>();

    public void Recovery(string key, GObject obj)
    {
        Queue<GObject> queue;
        if (this._pool.TryGetValue(key, out queue))
        {
            queue.Enqueue(obj);
            this._pool[key] = queue;
        }
        else
        {
            queue = new Queue<GObject>();
            queue.Enqueue(obj);
            this._pool.Add(key, queue);
        }
    }

    /// <summary>
    /// Returns null both for an unknown key and for an empty queue, so the caller must then build a
    /// new object itself.
    /// </summary>
    public GObject Get(string key)
    {
        Queue<GObject> queue;
        if (this._pool.TryGetValue(key, out queue))
        {
            if (queue.Count == 0)
                return null;
            else
                return queue.Dequeue();
        }

        return null;
    }

    /// <summary>
    /// Only objects still sitting in the queue are disposed; objects already handed out by Get are
    /// left alone.
    /// </summary>
    public void Clear(string key)
    {
        foreach (var item in this._pool)
        {
            if (item.Key == key)
            {
                foreach (var pooled in item.Value) {
                    pooled.Dispose();
                }
            }
        }
        this._pool.Remove(key);
    }

    public void ClearAll()
    {
        foreach (var item in this._pool)
        {
            foreach (var pooled in item.Value)
            {
                pooled.Dispose();
            }
        }
        this._pool.Clear();
    }
}
