// Stand-in for FairyGUI (a small working replacement written from the game's call sites): the base of
// every UI object: place, size, scale, pivot, flags, events, tweens and coordinate conversion.
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>A UI object. x, y is its top-left corner in the parent, or its pivot when the pivot is an anchor.</summary>
    public class GObject : EventDispatcher
    {
        float _x, _y, _z, _width, _height, _scaleX = 1, _scaleY = 1, _pivotX, _pivotY;
        bool _pivotAsAnchor;
        int _sortingOrder;
        DisplayObject _displayObject;
        List<GObject> _sizeFollowers;
        TimerCallback _gearStop;
        internal string gear, displayController;
        internal int[] displayPages;
        internal float gearDuration;
        internal bool isDisposed;

        public string name = "";

        public GComponent parent { get; private set; }

        public float x
        {
            get { return _x; }
            set { SetPosition(value, _y, _z); }
        }

        public float y
        {
            get { return _y; }
            set { SetPosition(_x, value, _z); }
        }

        public Vector3 position
        {
            get { return new Vector3(_x, _y, _z); }
            set { SetPosition(value.x, value.y, value.z); }
        }

        /// <summary>
        /// Width can only be read here, unlike FairyGUI, whose width setter calls SetSize; to
        /// change the width, call SetSize(w, height).
        /// </summary>
        public float width => _width;

        public float height
        {
            get { return _height; }
            set { SetSize(_width, value); }
        }

        public Vector2 scale => new Vector2(_scaleX, _scaleY);

        public float scaleX
        {
            get { return _scaleX; }
            set { SetScale(value, _scaleY); }
        }

        public float scaleY
        {
            get { return _scaleY; }
            set { SetScale(_scaleX, value); }
        }

        public float rotation { get; set; }

        public float alpha { get; set; } = 1;

        public bool visible { get; set; } = true;

        /// <summary>Visible, and, when the view binds it to pages of a controller of its parent, on one of them.</summary>
        public bool displayed => visible && (displayPages == null || parent?.GetController(displayController) is not Controller c
            || System.Array.IndexOf(displayPages, c.selectedIndex) >= 0);

        public bool touchable { get; set; } = true;

        public bool grayed { get; set; }

        /// <summary>Disabled means grayed and not touchable.</summary>
        public bool enabled
        {
            // Enabled can only be set in this stub, unlike FairyGUI, where reading it gives
            // !grayed && touchable; set it to false and it turns grayed on and touchable off.
            set { grayed = !value; touchable = value; }
        }

        /// <summary>Children with a higher sorting order stay above the others.</summary>
        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; parent?.SortChildren(); }
        }

        /// <summary>
        /// In this stub draggable is just a stored flag. In FairyGUI, turning it on makes the
        /// object follow touch drags; nothing here reads it for that.
        /// </summary>
        public bool draggable { get; set; }

        /// <summary>Where a drag may move the object, in GRoot coordinates.</summary>
        public Rect? dragBounds { get; set; }

        public virtual string text
        {
            get { return null; }
            set { }
        }

        public virtual string icon
        {
            get { return null; }
            set { }
        }

        public DisplayObject displayObject => _displayObject ??= this is GComponent ? new Container(this) : new DisplayObject(this);

        public EventListener onClick => Listener("onClick");
        public EventListener onTouchBegin => Listener("onTouchBegin");
        public EventListener onTouchEnd => Listener("onTouchEnd");
        public EventListener onDragStart => Listener("onDragStart");
        public EventListener onDragEnd => Listener("onDragEnd");
        public EventListener onPositionChanged => Listener("onPositionChanged");
        public EventListener onAddedToStage => Listener("onAddedToStage");
        public EventListener onGearStop => Listener("onGearStop");

        public GComponent asCom => this as GComponent;
        public GButton asButton => this as GButton;
        public GTextField asTextField => this as GTextField;
        public GLoader asLoader => this as GLoader;
        public GList asList => this as GList;
        public GProgressBar asProgress => this as GProgressBar;
        public GImage asImage => this as GImage;
        public GGraph asGraph => this as GGraph;
        public GLoader3D asLoader3D => this as GLoader3D;

        /// <summary>Fires onPositionChanged when x or y changes.</summary>
        public void SetPosition(float xv, float yv, float zv)
        {
            bool moved = xv != _x || yv != _y;
            _x = xv;
            _y = yv;
            _z = zv;
            if (moved)
                onPositionChanged.Call();
        }

        /// <summary>Objects related to this one by RelationType.Size change size by the same amount.</summary>
        public void SetSize(float wv, float hv)
        {
            float dw = wv - _width, dh = hv - _height;
            if (dw == 0 && dh == 0)
                return;
            _width = wv;
            _height = hv;
            if (_sizeFollowers != null)
                foreach (GObject f in _sizeFollowers.ToArray())
                    f.SetSize(f._width + dw, f._height + dh);
        }

        public void SetScale(float sx, float sy)
        {
            _scaleX = sx;
            _scaleY = sy;
        }

        public void SetPivot(float xv, float yv)
        {
            SetPivot(xv, yv, false);
        }

        /// <summary>The pivot as a fraction of the size; as an anchor, x and y place the pivot.</summary>
        public void SetPivot(float xv, float yv, bool asAnchor)
        {
            _pivotX = xv;
            _pivotY = yv;
            _pivotAsAnchor = asAnchor;
        }

        public void SetPivot(float xv, float yv, bool asAnchor, bool extra)
        {
            SetPivot(xv, yv, asAnchor);
        }

        public void MakeFullScreen()
        {
            SetSize(GRoot.inst.width, GRoot.inst.height);
        }

        /// <summary>
        /// The relationType argument is ignored, unlike FairyGUI, which acts on the given type.
        /// Every relation here works as a size relation: it adds this object to target's size
        /// followers, so a later SetSize on target changes this object's size by the same amount.
        /// Adding the same pair twice applies the change twice.
        /// </summary>
        public void AddRelation(GObject target, RelationType relationType)
        {
            (target._sizeFollowers ??= new List<GObject>()).Add(this);
        }

        public void RemoveFromParent()
        {
            parent?.RemoveChild(this);
        }

        /// <summary>Sets the parent without adding to its children.</summary>
        public void InternalSetParent(GComponent value)
        {
            parent = value;
        }

        /// <summary>Removes the object, drops its handlers and stops its tweens.</summary>
        public virtual void Dispose()
        {
            if (isDisposed)
                return;
            isDisposed = true;
            RemoveFromParent();
            RemoveEventListeners();
            if (_gearStop != null)
                Timers.inst.Remove(_gearStop);
        }

        public Vector2 LocalToGlobal(Vector2 pt)
        {
            for (GObject o = this; o != null; o = o.parent)
                pt = o.ToParent(pt);
            return pt;
        }

        public Vector2 GlobalToLocal(Vector2 pt)
        {
            List<GObject> chain = new List<GObject>();
            for (GObject o = this; o != null; o = o.parent)
                chain.Add(o);
            for (int i = chain.Count - 1; i >= 0; i--)
                pt = chain[i].FromParent(pt);
            return pt;
        }

        /// <summary>A point of this object in targetSpace's coordinates (global when null).</summary>
        public Vector2 TransformPoint(Vector2 pt, GObject targetSpace)
        {
            pt = LocalToGlobal(pt);
            return targetSpace == null ? pt : targetSpace.GlobalToLocal(pt);
        }

        public Vector2 TransformPoint(Vector2 pt, GObject targetSpace, bool extra)
        {
            return TransformPoint(pt, targetSpace);
        }

        public GTweener TweenMove(Vector2 endValue, float duration)
        {
            return new GTweener(this, _x, _y, endValue.x, endValue.y, duration, v => SetPosition(v.x, v.y, _z));
        }

        public GTweener TweenMoveX(float endValue, float duration)
        {
            return new GTweener(this, _x, 0, endValue, 0, duration, v => x = v.x);
        }

        public GTweener TweenMoveY(float endValue, float duration)
        {
            return new GTweener(this, _y, 0, endValue, 0, duration, v => y = v.x);
        }

        public GTweener TweenScale(Vector2 endValue, float duration)
        {
            return new GTweener(this, _scaleX, _scaleY, endValue.x, endValue.y, duration, v => SetScale(v.x, v.y));
        }

        public GTweener TweenRotate(float endValue, float duration)
        {
            return new GTweener(this, rotation, 0, endValue, 0, duration, v => rotation = v.x);
        }

        public GTweener TweenFade(float endValue, float duration)
        {
            return new GTweener(this, alpha, 0, endValue, 0, duration, v => alpha = v.x);
        }

        /// <summary>The top-left corner in the parent, before scaling.</summary>
        internal Vector2 TopLeft()
        {
            return _pivotAsAnchor ? new Vector2(_x - _pivotX * _width, _y - _pivotY * _height) : new Vector2(_x, _y);
        }

        /// <summary>
        /// Only position, pivot and scale are used here. Rotation is a stored value that this
        /// conversion and FromParent ignore, unlike FairyGUI, whose coordinate conversions use the
        /// display object's full transform, rotation included.
        /// </summary>
        Vector2 ToParent(Vector2 pt)
        {
            float px = _pivotX * _width, py = _pivotY * _height;
            Vector2 tl = TopLeft();
            return new Vector2(tl.x + px + (pt.x - px) * _scaleX, tl.y + py + (pt.y - py) * _scaleY);
        }

        Vector2 FromParent(Vector2 pt)
        {
            float px = _pivotX * _width, py = _pivotY * _height;
            Vector2 tl = TopLeft();
            return new Vector2(px + (_scaleX == 0 ? 0 : (pt.x - tl.x - px) / _scaleX),
                py + (_scaleY == 0 ? 0 : (pt.y - tl.y - py) / _scaleY));
        }

        internal virtual void AddedToStage()
        {
            onAddedToStage.Call();
        }

        /// <summary>Called by a controller of the parent when it changes page and this object has a gear on it.</summary>
        internal void StartGear()
        {
            Timers.inst.Add(gearDuration, 1, _gearStop ??= p => onGearStop.Call());
        }

        /// <summary>Reads the attributes of a view element.</summary>
        internal virtual void Setup(XElement e)
        {
            name = A(e, "name") ?? name;
            SetPosition(F(e, "x", _x), F(e, "y", _y), _z);
            SetSize(F(e, "width", _width), F(e, "height", _height));
            SetScale(F(e, "scaleX", _scaleX), F(e, "scaleY", _scaleY));
            rotation = F(e, "rotation", rotation);
            alpha = F(e, "alpha", alpha);
            visible = B(e, "visible", visible);
            touchable = B(e, "touchable", touchable);
            grayed = B(e, "grayed", grayed);
            draggable = B(e, "draggable", draggable);
            if (A(e, "text") != null)
                text = A(e, "text");
            if (A(e, "icon") != null)
                icon = A(e, "icon");
            gear = A(e, "gear") ?? gear;
            gearDuration = F(e, "gearDuration", gearDuration);
            string[] display = A(e, "display")?.Split(':');
            if (display != null)
            {
                displayController = display[0];
                displayPages = System.Array.ConvertAll(display[1].Split(','), int.Parse);
            }
        }

        internal static string A(XElement e, string attr)
        {
            return (string)e.Attribute(attr);
        }

        internal static float F(XElement e, string attr, float value)
        {
            string s = A(e, attr);
            return s == null ? value : float.Parse(s, CultureInfo.InvariantCulture);
        }

        internal static bool B(XElement e, string attr, bool value)
        {
            string s = A(e, attr);
            return s == null ? value : s == "true";
        }
    }
}
