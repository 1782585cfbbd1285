// Stand-in for FairyGUI (a small working replacement written from the game's call sites): a window
// shown on GRoot.
using UnityEngine;

namespace FairyGUI
{
    /// <summary>Show puts the window on top of GRoot (OnInit the first time, OnShown when it was not showing); Hide takes it off (OnHide).</summary>
    public class Window : GComponent
    {
        GComponent _contentPane;
        bool _inited;

        /// <summary>The window's content, its child.</summary>
        public GComponent contentPane
        {
            get { return _contentPane; }
            set
            {
                _contentPane?.RemoveFromParent();
                _contentPane = value;
                if (value != null)
                {
                    AddChild(value);
                    SetSize(value.width, value.height);
                }
            }
        }

        public bool isShowing => parent != null;

        public void Show()
        {
            bool wasShowing = isShowing;
            GRoot.inst.AddChild(this);
            if (!_inited)
            {
                _inited = true;
                PlayerLoop.Run(OnInit);
            }
            if (!wasShowing)
                PlayerLoop.Run(OnShown);
        }

        public void Hide()
        {
            if (!isShowing)
                return;
            RemoveFromParent();
            PlayerLoop.Run(OnHide);
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnShown()
        {
        }

        protected virtual void OnHide()
        {
        }
    }
}
