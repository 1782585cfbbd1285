// Stand-in for UnityEngine (the engine is not rebuilt): the player's frame loop and game time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the Unity player does each frame; driven by the host.</summary>
    public static class PlayerLoop
    {
        static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>(), live = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised after every Update of a frame.</summary>
        public static event Action AfterUpdate;

        /// <summary>Advances Time by deltaTime, runs Start on behaviours added since, Update on all, then AfterUpdate.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            while (pending.Count > 0)
            {
                MonoBehaviour b = pending[0];
                pending.RemoveAt(0);
                live.Add(b);
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in live.ToArray())
                if (live.Contains(b)) Send(b, "Update");
            if (AfterUpdate != null)
                foreach (Action a in AfterUpdate.GetInvocationList()) Run(a);
        }

        internal static void Add(MonoBehaviour b)
        {
            pending.Add(b);
            Send(b, "Awake");
        }

        internal static void Remove(MonoBehaviour b)
        {
            pending.Remove(b);
            live.Remove(b);
        }

        /// <summary>Calls the behaviour's own parameterless method of that name (any access, any base class), if it has one.</summary>
        static void Send(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, message)] = m;
            }
            if (m != null) Run(() => m.Invoke(b, null));
        }

        /// <summary>Runs a game callback: an exception is logged with its stack and play goes on, as in Unity.</summary>
        internal static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString());
            }
        }
    }

    /// <summary>Game time, advanced only by PlayerLoop.Frame.</summary>
    public static class Time
    {
        static double elapsed;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup => time;

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time = (float)(elapsed += dt);
        }
    }
}
