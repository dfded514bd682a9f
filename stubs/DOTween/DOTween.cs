/*
 * Stand-in for DOTween's entry points (DG.Tweening): the DOTween class (To, ToAlpha, Kill,
 * KillAll, IsTweening, SetTweensCapacity), DOVirtual.DelayedCall, the TweenCallback delegate and
 * the Ease, LoopType, RotateMode, PathType and PathMode enums (the values the game names).
 * Tweens made by To/ToAlpha/DelayedCall have no target.
 */
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        // Turns the shortest way to the end angles (never more than 180 degrees per axis).
        Fast,
        // Turns through the angles as given, full turns included.
        FastBeyond360
    }

    public enum PathType
    {
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTween<float>(getter, setter, endValue, duration, Ops.Float, null));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return TweenManager.Add(new ValueTween<int>(getter, setter, endValue, duration, Ops.Int, null));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return TweenManager.Add(new ValueTween<Vector2>(getter, setter, endValue, duration, Ops.Vector2, null));
        }

        // Tweens only the alpha of a color; red, green and blue stay as the getter gives them.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Make.Alpha(null, getter, setter, endValue, duration);
        }

        // Kills the live tweens whose target is this very object; returns how many.
        public static int Kill(object target, bool complete = false)
        {
            return TweenManager.Kill(target, false, complete);
        }

        public static int KillAll(bool complete = false)
        {
            return TweenManager.Kill(null, true, complete);
        }

        // True while a tween on this very target lives (its delay included).
        public static bool IsTweening(object target)
        {
            return TweenManager.IsTweening(target);
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            TweenManager.EnsureCapacity(tweenersCapacity + sequencesCapacity);
        }
    }

    public static class DOVirtual
    {
        // Calls callback once after delay seconds (real time unless ignoreTimeScale is false).
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Tween tween = new Tween();
            tween.delay = delay;
            tween.onComplete = callback;
            tween.ignoreTimeScale = ignoreTimeScale;
            return TweenManager.Add(tween);
        }
    }
}
