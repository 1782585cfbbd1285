/*
 * Extension methods that start a FairyGUI move, rotate or value tween and attach a completion
 * handler, so a caller passes one optional callback instead of wiring OnComplete itself. All five
 * methods follow the same pattern and return the running tweener.
 */
using FairyGUI;
using UnityEngine;

/// <summary>
/// 当移动缓动时，根据参数自动移除侦听器，减少外部调用
/// </summary>
public static class GTweenerEx
{
    /// <summary>
    /// On completion the callback runs at most once. The tweener is then killed without forcing
    /// completion, and the captured references are cleared. Calling OnComplete again on the
    /// returned tweener replaces this handler, and the callback and kill are then skipped.
    /// </summary>
    public static GTweener MovePos(this GObject obj, Vector2 tPos, float dur, GTweenCallback callback = null)
    {
        GTweener gt = obj.TweenMove(tPos, dur);
        gt.OnComplete(() =>
        {
            if(callback != null)
            {
                callback();
                callback = null;
            }
                    
            gt.Kill(false);
            gt = null;
        });
        return gt;
    }

    public static GTweener MovePosX(this GObject obj, float endValue, float dur, GTweenCallback callback = null)
    {
        GTweener gt = obj.TweenMoveX(endValue, dur);
        gt.OnComplete(() =>
        {
            if(callback != null)
            {
                callback();
                callback = null;
            }

            gt.Kill(false);
            gt = null;
        });
        return gt;
    }

    public static GTweener MovePosY(this GObject obj, float endValue, float dur, GTweenCallback callback = null)
    {
        GTweener gt = obj.TweenMoveY(endValue, dur);
        gt.OnComplete(() =>
        {
            if(callback != null)
            {
                callback();
                callback = null;
            }

            gt.Kill(false);
            gt = null;
        });
        return gt;
    }

    public static GTweener Rotate(this GObject obj, float endValue, float dur, GTweenCallback callback = null)
    {
        GTweener gt = obj.TweenRotate(endValue, dur);
        gt.OnComplete(() =>
        {
            if(callback != null)
            {
                callback();
                callback = null;
            }

            gt.Kill(false);
            gt = null;
        });
        return gt;
    }

    /// <summary>
    /// Same pattern for a progress bar, tweening its value toward endValue.
    /// </summary>
    public static GTweener ToValue(this GProgressBar obj, float endValue, float dur, GTweenCallback callback = null)
    {
        GTweener gt = obj.TweenValue(endValue, dur);
        gt.OnComplete(() =>
        {
            if(callback != null)
            {
                callback();
                callback = null;
            }

            gt.Kill(false);
            gt = null;
        });
        return gt;
    }
}
