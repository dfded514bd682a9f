/*
 * Stand-in for DOTween's shortcut extensions: tweens on a Transform (move, local move, scale,
 * local rotate, path, local jump, shake rotation), DOKill on any component, the SpriteRenderer
 * fades and colors (DOTweenModuleSprite), the UI ones (DOTweenModuleUI: CanvasGroup and Image
 * fades, RectTransform anchored position and size) and the TextMesh Pro ones (fade, visible
 * characters). Each is a value tween whose target is the component it is called on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    /// <summary>
    /// Builds the tween behind each shortcut: a getter/setter pair is wrapped in a ValueTween,
    /// registered with TweenManager under the given target (the component, for every shortcut), so
    /// DOKill finds it and a destroyed component ends it. One-axis moves read the whole position,
    /// set one coordinate and write it back, keeping the rest. Alpha rereads the color on each
    /// write, so only alpha is tweened. In Fast rotation, ShortestTurn folds each axis difference
    /// into -180..180: from 350 to 10, (10 - 350) % 360 is -340, plus 360 gives 20, so the end is
    /// 370. Path, jump and shake replace the straight lerp with a curve.
    /// </summary>
    internal static class Make
    {
        internal static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTween<float>(getter, setter, endValue, duration, Ops.Float, target));
        }

        internal static ValueTween<Vector3> Vector3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTween<Vector3>(getter, setter, endValue, duration, Ops.Vector3, target));
        }

        internal static Tweener Vector2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return TweenManager.Add(new ValueTween<Vector2>(getter, setter, endValue, duration, Ops.Vector2, target));
        }

        internal static Tweener Color(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Add(new ValueTween<Color>(getter, setter, endValue, duration, Ops.Color, target));
        }

        // Tweens the alpha of a color, leaving red, green and blue as they are.
        internal static Tweener Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Float(target, () => getter().a, a =>
            {
                Color c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration);
        }

        // Nearest angle to start that matches end, per axis (the shortest turn).
        internal static Vector3 ShortestTurn(Vector3 start, Vector3 end)
        {
            return new Vector3(Near(start.x, end.x), Near(start.y, end.y), Near(start.z, end.z));
        }

        private static float Near(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return from + d;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make.Vector3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Make.Float(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Make.Float(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration);
        }

        // snapping: every value written is rounded to whole units.
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make.Vector3(target, () => target.localPosition, v => target.localPosition = snapping
                ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z))
                : v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Make.Float(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make.Float(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make.Vector3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Tweens the local euler angles; Fast takes the shortest turn, FastBeyond360 turns as given.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            ValueTween<Vector3> tween = Make.Vector3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
            if (mode == RotateMode.Fast)
            {
                tween.adjustEnd = Make.ShortestTurn;
            }
            return tween;
        }

        // Follows the waypoints from the current position along a smooth curve at an even speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution = 10)
        {
            PathOptions options = new PathOptions { pathType = pathType, mode = pathMode, resolution = resolution };
            PathCurve curve = new PathCurve((Vector3[])path.Clone(), options);
            ValueTween<Vector3> tween = Make.Vector3(target, () => target.position, v => target.position = v, path[path.Length - 1], duration);
            tween.curve = (start, end, t) => curve.Evaluate(start, t);
            return tween;
        }

        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            ValueTween<Vector3> tween = Make.Vector3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
            tween.curve = JumpCurve.Make(jumpPower, numJumps);
            return tween;
        }

        // Shakes the local rotation on all three axes by up to strength degrees; ends where it began.
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            return target.DOShakeRotation(duration, new Vector3(strength, strength, strength), vibrato, randomness);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
        {
            ValueTween<Vector3> tween = Make.Vector3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, Vector3.zero, duration);
            tween.curve = ShakeCurve.Make(duration, strength, vibrato, randomness);
            return tween;
        }

        // Kills the tweens on this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Make.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Make.Color(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Make.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Make.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make.Vector2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Make.Float(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make.Vector2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return Make.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration)
        {
            return TweenManager.Add(new ValueTween<int>(() => target.maxVisibleCharacters, n => target.maxVisibleCharacters = n, endValue, duration, Ops.Int, target));
        }
    }
}
