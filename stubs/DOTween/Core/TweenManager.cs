/*
 * Stand-in for DOTween's core (DG.Tweening.Core): the getter/setter delegates that DOTween.To
 * takes, and the manager that keeps the live tweens and advances them once a frame on the
 * engine's frame loop (FrameLoop.Tweens), in scaled time (unscaled for tweens that ignore the
 * time scale). A tween whose target is a destroyed UnityEngine.Object is killed silently, as
 * DOTween's safe mode does; an error inside a tween is logged as a warning and kills that tween.
 * FrameLoop.OnReset drops every tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();

    public delegate void DOSetter<T>(T pNewValue);

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            FrameLoop.Tweens += Update;
            FrameLoop.OnReset += Clear;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        internal static void EnsureCapacity(int capacity)
        {
            if (tweens.Capacity < capacity)
            {
                tweens.Capacity = capacity;
            }
        }

        // One frame. Tweens made during this pass (in a callback) start on the next frame.
        private static void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            int count = tweens.Count;
            for (int i = 0; i < count && i < tweens.Count; i++)
            {
                Tween tween = tweens[i];
                if (!tween.active)
                {
                    continue;
                }
                if (tween.TargetDestroyed)
                {
                    tween.active = false;
                    continue;
                }
                try
                {
                    tween.Advance(tween.ignoreTimeScale ? unscaled : scaled);
                }
                catch (Exception e)
                {
                    tween.active = false;
                    Debug.LogWarning("DOTween: a tween was killed by an error in its update: " + e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        private static void Clear()
        {
            foreach (Tween tween in tweens)
            {
                tween.active = false;
            }
            tweens.Clear();
        }

        // Kills the live tweens of target (all of them when target is null and all is set).
        internal static int Kill(object target, bool all, bool complete)
        {
            if (!all && target == null)
            {
                return 0;
            }
            List<Tween> hits = new List<Tween>();
            foreach (Tween tween in tweens)
            {
                if (tween.active && (all || ReferenceEquals(tween.target, target)))
                {
                    hits.Add(tween);
                }
            }
            foreach (Tween tween in hits)
            {
                tween.KillTween(complete);
            }
            return hits.Count;
        }

        internal static bool IsTweening(object target)
        {
            if (target == null)
            {
                return false;
            }
            foreach (Tween tween in tweens)
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
