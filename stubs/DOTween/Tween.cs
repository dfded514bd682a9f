/*
 * Stand-in for DOTween's Tween and Tweener: a tween waits out its delay, then reads its start
 * value, fires OnStart, and plays its loops (Restart, Yoyo or Incremental; -1 endless) over its
 * duration, writing the eased value each frame; at the end it writes the end value, dies and
 * fires OnComplete once. Kill stops it where it is; Kill(true) completes it first (an endless
 * tween has no end, so it only stops). The value tween is driven by getter/setter lambdas, so
 * every shortcut is a thin wrapper around it.
 */
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease? ease;
        internal bool isRelative;
        internal bool isSpeedBased;
        internal bool ignoreTimeScale;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;

        internal bool active = true;
        internal bool started;
        private float delayElapsed;
        private float position;
        private int completedLoops;

        internal Tween()
        {
        }

        internal bool TargetDestroyed
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        // Reads the start value and settles the end value; runs once, after the delay.
        internal virtual void Startup()
        {
        }

        // Writes the value at eased fraction t of the way from start to end.
        internal virtual void Apply(float t)
        {
        }

        // Moves start and end one loop on (LoopType.Incremental).
        internal virtual void NextIncrement()
        {
        }

        internal void Advance(float dt)
        {
            if (!started)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = delayElapsed - delay;
                Begin();
                if (!active)
                {
                    return;
                }
            }
            position += dt;
            while (position >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops)
                {
                    Finish();
                    return;
                }
                completedLoops++;
                if (loopType == LoopType.Incremental)
                {
                    NextIncrement();
                }
                if (duration <= 0f)
                {
                    position = 0f;
                    break;
                }
                position -= duration;
            }
            Apply(Evaluate(duration > 0f ? position / duration : 1f));
        }

        internal void KillTween(bool complete)
        {
            if (!active)
            {
                return;
            }
            // An endless tween has no end to complete to: it only stops.
            if (!complete || loops < 0 || TargetDestroyed)
            {
                active = false;
                return;
            }
            if (!started)
            {
                Begin();
                if (!active)
                {
                    return;
                }
            }
            Finish();
        }

        private void Begin()
        {
            started = true;
            Startup();
            Fire(onStart);
        }

        // Writes the end of the current loop, dies, then fires OnComplete.
        private void Finish()
        {
            Apply(Evaluate(1f));
            active = false;
            Fire(onComplete);
        }

        // Eased fraction of the current loop; a Yoyo loop with an odd index runs backwards.
        private float Evaluate(float fraction)
        {
            if (loopType == LoopType.Yoyo && (completedLoops & 1) == 1)
            {
                fraction = 1f - fraction;
            }
            return Eases.Evaluate(ease, fraction);
        }

        private static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    // Tweens one value of type T from the getter's value (read at start) to an end value.
    internal sealed class ValueTween<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly ValueOps<T> ops;
        private readonly T endValue;
        private T start;
        private T end;

        // Optional: settles the end from (start, end), e.g. the shortest turn of a rotation.
        internal Func<T, T, T> adjustEnd;
        // Optional: the value at t from (start, end, t) when it is no straight line (path, jump, shake).
        internal Func<T, T, float, T> curve;

        internal ValueTween(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValueOps<T> ops, object target)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.ops = ops;
            this.target = target;
        }

        internal override void Startup()
        {
            start = getter();
            end = isRelative && ops.Add != null ? ops.Add(start, endValue) : endValue;
            if (adjustEnd != null)
            {
                end = adjustEnd(start, end);
            }
            if (isSpeedBased && ops.Distance != null)
            {
                // The duration given was a speed in units per second.
                duration = duration > 0f ? ops.Distance(start, end) / duration : 0f;
            }
        }

        internal override void Apply(float t)
        {
            setter(curve != null ? curve(start, end, t) : ops.Lerp(start, end, t));
        }

        internal override void NextIncrement()
        {
            if (ops.Add == null)
            {
                return;
            }
            T step = ops.Sub(end, start);
            start = end;
            end = ops.Add(end, step);
        }
    }

    // How a value type is interpolated, offset and measured.
    internal sealed class ValueOps<T>
    {
        internal Func<T, T, float, T> Lerp;
        internal Func<T, T, T> Add;
        internal Func<T, T, T> Sub;
        internal Func<T, T, float> Distance;
    }

    internal static class Ops
    {
        internal static readonly ValueOps<float> Float = new ValueOps<float>
        {
            Lerp = (a, b, t) => a + (b - a) * t,
            Add = (a, b) => a + b,
            Sub = (a, b) => a - b,
            Distance = (a, b) => Math.Abs(b - a)
        };

        internal static readonly ValueOps<int> Int = new ValueOps<int>
        {
            Lerp = (a, b, t) => (int)Math.Round(a + (b - a) * (double)t),
            Add = (a, b) => a + b,
            Sub = (a, b) => a - b,
            Distance = (a, b) => Math.Abs(b - a)
        };

        internal static readonly ValueOps<Vector2> Vector2 = new ValueOps<Vector2>
        {
            Lerp = (a, b, t) => a + (b - a) * t,
            Add = (a, b) => a + b,
            Sub = (a, b) => a - b,
            Distance = (a, b) => (b - a).magnitude
        };

        internal static readonly ValueOps<Vector3> Vector3 = new ValueOps<Vector3>
        {
            Lerp = (a, b, t) => a + (b - a) * t,
            Add = (a, b) => a + b,
            Sub = (a, b) => a - b,
            Distance = (a, b) => (b - a).magnitude
        };

        internal static readonly ValueOps<Color> Color = new ValueOps<Color>
        {
            Lerp = (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)
        };
    }

    // The easing curves: fraction of time in, fraction of the way out (Back overshoots).
    internal static class Eases
    {
        private const float Back = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2);

        internal static float Evaluate(Ease? ease, float t)
        {
            switch (ease)
            {
                case null:
                    return 1f - (1f - t) * (1f - t);
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return 0.5f * (1f - (float)Math.Cos(t * Math.PI));
                case Ease.InBack:
                    return InBackOf(t);
                case Ease.OutBack:
                    return 1f - InBackOf(1f - t);
                case Ease.InOutBack:
                    return t < 0.5f ? 0.5f * InBackOf(2f * t, Back * 1.525f) : 1f - 0.5f * InBackOf(2f - 2f * t, Back * 1.525f);
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f + 0.5f * OutBounce(2f * t - 1f);
                default:
                    return t;
            }
        }

        private static float InBackOf(float t, float s = Back)
        {
            return t * t * ((s + 1f) * t - s);
        }

        // Four falling arcs of shrinking height, the last landing at 1.
        private static float OutBounce(float t)
        {
            const float k = 7.5625f;
            if (t < 1f / 2.75f)
            {
                return k * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return k * t * t + 0.984375f;
        }
    }
}
