// Stand-in for UnityEngine (the engine is not rebuilt): objects, game objects and their components.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>The copy Instantiate returns.</summary>
        internal virtual Object Copy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original) => original.Copy();

        public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();

        /// <summary>A GameObject loses all its components, a component leaves its GameObject; behaviours leave the frame loop.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                foreach (Component c in go.components.ToArray()) Destroy(c);
            else if (obj is Component c && c.gameObject != null)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b) PlayerLoop.Remove(b);
            }
        }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        /// <summary>Attaches a new T; a MonoBehaviour gets its Awake at once and Start on the next frame.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) PlayerLoop.Add(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        /// <summary>The first T on the same GameObject.</summary>
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    /// <summary>Awake, Start and Update are the subclass's own methods, called by PlayerLoop.</summary>
    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
    }
}
