// Stand-in for FairyGUI (a small working replacement written from the game's call sites): the stage,
// its sound switch and sounds (kept as state, no audio device) and the touches the host delivers.
using UnityEngine;

namespace FairyGUI
{
    /// <summary>The screen: stage coordinates are GRoot's parent space.</summary>
    public class Stage : Container
    {
        public static readonly Stage inst = new Stage();

        bool _soundEnabled = true;
        AudioClip _sound, _oneShotSound;
        float _oneShotTime;

        Stage() : base(null)
        {
        }

        /// <summary>Any tap on the stage.</summary>
        public EventListener onClick => Listener("onClick");

        public void EnableSound()
        {
            _soundEnabled = true;
        }

        public void DisableSound()
        {
            _soundEnabled = false;
            _sound = null;
        }

        public void PlayOneShotSound(AudioClip clip)
        {
            if (!_soundEnabled || clip == null)
                return;
            _oneShotSound = clip;
            _oneShotTime = Time.time;
        }

        public void PlaySound(AudioClip clip)
        {
            _sound = _soundEnabled ? clip : null;
        }

        public void StopSound()
        {
            _sound = null;
        }

        /// <summary>The PlaySound clip of that name, or a one-shot of that name played within the last second.</summary>
        public bool IsPlaying(string name)
        {
            return _sound != null && _sound.name == name
                || _oneShotSound != null && _oneShotSound.name == name && Time.time - _oneShotTime < 1;
        }

        /// <summary>World space (y up) to stage space: each axis is multiplied by direction's.</summary>
        public Vector3 WorldToLocal(Vector3 worldPoint, Vector3 direction)
        {
            return new Vector3(worldPoint.x * direction.x, worldPoint.y * direction.y, 0);
        }

        /// <summary>A tap on target (the host's input): touch begin and end, a check/radio button's toggle,
        /// then onClick from target up through its parents (a list item also selects itself and fires the
        /// list's onClickItem), then the stage's onClick.</summary>
        public void Click(GObject target)
        {
            Touch(target, true);
            Touch(target, false);
            if (target is GButton b)
            {
                if (b.mode == "check")
                    b.selected = !b.selected;
                else if (b.mode == "radio")
                    b.selected = true;
            }
            for (GObject o = target; o != null; o = o.parent)
            {
                if (o.parent is GList list)
                    list.ClickItem(o);
                o.onClick.Call();
            }
            onClick.Call();
        }

        /// <summary>Touch begin (or end) on target, passed up through its parents.</summary>
        public void Touch(GObject target, bool begin)
        {
            for (GObject o = target; o != null; o = o.parent)
                (begin ? o.onTouchBegin : o.onTouchEnd).Call();
        }
    }
}
