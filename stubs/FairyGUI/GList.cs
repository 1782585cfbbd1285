// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a list of
// items made from its default item.
using System.Collections.Generic;
using System.Xml.Linq;

namespace FairyGUI
{
    /// <summary>Items are children; numItems makes or removes them and renders each at once; a click selects the item.</summary>
    public class GList : GComponent
    {
        readonly List<GObject> _pool = new List<GObject>();
        int _selectedIndex = -1;

        /// <summary>Url (ui://Package/item) new items are made from.</summary>
        public string defaultItem;

        public ListItemRenderer itemRenderer;

        public EventListener onClickItem => Listener("onClickItem");

        /// <summary>Removed items are kept and reused for later items.</summary>
        public int numItems
        {
            get { return numChildren; }
            set
            {
                while (numChildren > value)
                {
                    GObject item = GetChildAt(numChildren - 1);
                    item.RemoveFromParent();
                    _pool.Add(item);
                }
                while (numChildren < value)
                {
                    GObject item = _pool.Count > 0 ? _pool[_pool.Count - 1] : UIPackage.CreateObjectFromURL(defaultItem);
                    if (item == null)
                        break;
                    _pool.Remove(item);
                    AddChild(item);
                }
                if (itemRenderer != null)
                    for (int i = 0; i < numChildren; i++)
                        itemRenderer(i, GetChildAt(i));
            }
        }

        /// <summary>Also selects the button items at that index and unselects the others.</summary>
        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                for (int i = 0; i < numChildren; i++)
                    if (GetChildAt(i) is GButton b)
                        b.selected = i == value;
            }
        }

        public void SetVirtual()
        {
        }

        public void ScrollToView(int index)
        {
        }

        internal void ClickItem(GObject item)
        {
            selectedIndex = GetChildIndex(item);
            onClickItem.Call(item);
        }

        internal override void Setup(XElement e)
        {
            base.Setup(e);
            defaultItem = A(e, "defaultItem") ?? defaultItem;
        }
    }
}
