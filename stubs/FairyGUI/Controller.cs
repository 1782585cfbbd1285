// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a page
// switch of a component.
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Selected page of a component; a page change starts the gear timers of its children that name it.</summary>
    public class Controller
    {
        readonly GComponent _owner;
        int _selectedIndex;

        internal Controller(GComponent owner, string name, int pageCount, int selectedIndex)
        {
            _owner = owner;
            this.name = name;
            this.pageCount = pageCount;
            _selectedIndex = selectedIndex;
        }

        public string name { get; }

        internal int pageCount { get; }

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value == _selectedIndex)
                    return;
                if (value < 0 || value >= pageCount)
                    Debug.LogError("FairyGUI: controller '" + name + "' of '" + _owner.name + "' has no page " + value);
                _selectedIndex = value;
                foreach (GObject c in _owner.GetChildren())
                    if (c.gear == name)
                        c.StartGear();
            }
        }

        public void SetSelectedIndex(int value)
        {
            selectedIndex = value;
        }
    }
}
