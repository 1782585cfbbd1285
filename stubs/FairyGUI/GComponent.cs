// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a
// container of objects with its controllers and transitions.
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI.Utils;

namespace FairyGUI
{
    /// <summary>An object with ordered children (GetChildAt order = drawing order, bottom first).</summary>
    public class GComponent : GObject
    {
        readonly List<GObject> _children = new List<GObject>();
        internal readonly List<Transition> transitions = new List<Transition>();

        /// <summary>Controllers in view order (read by the host's screen).</summary>
        public List<Controller> Controllers { get; } = new List<Controller>();

        public Container container => (Container)displayObject;

        public bool fairyBatching { get; set; }

        public int numChildren => _children.Count;

        /// <summary>Adding a child that is already here moves it to the top (onAddedToStage does not fire again).</summary>
        public GObject AddChild(GObject child)
        {
            return AddChildAt(child, _children.Count);
        }

        public GObject AddChildAt(GObject child, int index)
        {
            bool moved = child.parent == this && _children.Remove(child);
            if (!moved)
                child.RemoveFromParent();
            _children.Insert(Math.Max(0, Math.Min(index, _children.Count)), child);
            child.InternalSetParent(this);
            SortChildren();
            if (!moved && onStage)
                child.AddedToStage();
            return child;
        }

        internal void RemoveChild(GObject child)
        {
            _children.Remove(child);
            child.InternalSetParent(null);
        }

        public GObject GetChild(string name)
        {
            return _children.Find(c => c.name == name);
        }

        public GObject GetChildAt(int index)
        {
            return _children[index];
        }

        public int GetChildIndex(GObject child)
        {
            return _children.IndexOf(child);
        }

        public void SetChildIndex(GObject child, int index)
        {
            if (_children.Remove(child))
                _children.Insert(Math.Max(0, Math.Min(index, _children.Count)), child);
            SortChildren();
        }

        public GObject[] GetChildren()
        {
            return _children.ToArray();
        }

        public Controller GetController(string name)
        {
            return Controllers.Find(c => c.name == name);
        }

        public Controller GetControllerAt(int index)
        {
            return Controllers[index];
        }

        public Transition GetTransition(string name)
        {
            return transitions.Find(t => t.name == name);
        }

        public Transition GetTransitionAt(int index)
        {
            return transitions[index];
        }

        /// <summary>Called once the object and its children are built from its view (with null).</summary>
        public virtual void ConstructFromXML(XML xml)
        {
        }

        public override void Dispose()
        {
            if (isDisposed)
                return;
            foreach (Transition t in transitions)
                t.Stop();
            foreach (GObject c in _children.ToArray())
                c.Dispose();
            base.Dispose();
        }

        internal bool onStage
        {
            get
            {
                GObject o = this;
                while (o.parent != null)
                    o = o.parent;
                return o == GRoot.inst;
            }
        }

        /// <summary>Keeps children with a higher sorting order above the others (a stable sort).</summary>
        internal void SortChildren()
        {
            if (_children.Exists(c => c.sortingOrder != 0))
            {
                List<GObject> sorted = _children.OrderBy(c => c.sortingOrder).ToList();
                _children.Clear();
                _children.AddRange(sorted);
            }
        }

        internal override void AddedToStage()
        {
            base.AddedToStage();
            foreach (GObject c in _children.ToArray())
                c.AddedToStage();
        }
    }
}
