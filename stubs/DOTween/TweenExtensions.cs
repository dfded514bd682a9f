/*
 * Stand-in for DOTween's tween settings and control extensions: SetDelay, SetLoops, SetEase,
 * SetRelative, SetSpeedBased, OnStart, OnComplete (chainable, typed like the tween they are
 * called on) and Kill. All do nothing on a null tween, so an unset tween field can be killed.
 */
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.delay = delay;
            }
            return t;
        }

        // loops: how many times it plays; -1 is endless.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        // The end value is taken as an offset from the start value.
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        // The duration is taken as a speed in units per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.isSpeedBased = isSpeedBased;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Stops the tween where it is; with complete it first jumps to the end and fires OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.KillTween(complete);
            }
        }
    }
}
