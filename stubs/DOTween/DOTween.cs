// Stand-in for the DOTween tween library (DG.Tweening): the DO... shortcuts the scripts call,
// advanced once a frame by the engine stand-in (by unscaled time after SetUpdate(true)), with
// delay, ease, relative end values, OnComplete and kill by target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InBack, OutBack, InCirc, OutQuad, OutCubic, OutBounce, OutElastic }

    public enum ScrambleMode { None }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal bool unscaled, relative, begun, killed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        /// <summary>Advances by dt; true once finished.</summary>
        internal bool Advance(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return false;
                dt = -delay;
                delay = 0f;
            }
            if (!begun) { begun = true; Begin(); }
            elapsed += dt;
            float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
            Apply(t);
            return t >= 1f;
        }
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;

        internal override void Begin() { begin?.Invoke(); }
        internal override void Apply(float t) { apply(t); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.LateFrame += Step;
            Engine.resetHooks += () => tweens.Clear();
        }

        internal static void Add(Tween t) { tweens.Add(t); }

        /// <summary>Kills the tweens of a target: no OnComplete.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            // The complete argument is ignored in this stub: matching tweens are only removed,
            // never jumped to their end or given their OnComplete. DOTween completes them first
            // when complete is true. Targets here are matched only by reference.
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (ReferenceEquals(t.target, targetOrId))
                {
                    tweens.Remove(t);
                    t.killed = true;
                    n++;
                }
            return n;
        }

        static void Step(float dt, float unscaledDt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && !o) { tweens.Remove(t); t.killed = true; continue; }
                if (t.Advance(t.unscaled ? unscaledDt : dt))
                {
                    tweens.Remove(t);
                    t.killed = true;
                    t.onComplete?.Invoke();
                }
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.OutBounce: return Bounce(t);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
                default: return -t * (t - 2f);
            }
        }

        static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        /// <summary>A tween from the getter's value at its start to end (or start + end when relative).</summary>
        internal static Tweener To<T>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            var tween = new Tweener { target = target, duration = duration };
            T from = default(T), to = end;
            tween.begin = () =>
            {
                from = getter();
                to = tween.relative ? add(from, end) : end;
            };
            tween.apply = t =>
            {
                float e = t >= 1f ? 1f : Evaluate(tween.ease, t);
                setter(t >= 1f ? to : lerp(from, to, e));
            };
            Add(tween);
            return tween;
        }

        internal static Tweener To(object target, Func<float> getter, Action<float> setter, float end, float duration)
        {
            return To(target, getter, setter, end, duration, (a, b) => a + b, (a, b, t) => a + (b - a) * t);
        }

        internal static Tweener To(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            return To(target, getter, setter, end, duration, (a, b) => a + b, Vector3.LerpUnclamped);
        }

        internal static Tweener To(object target, Func<Color> getter, Action<Color> setter, Color end, float duration)
        {
            return To(target, getter, setter, end, duration, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        }

        /// <summary>Moves a value around its start while it runs, and puts it back at the end.</summary>
        internal static Tweener Around(object target, Func<Vector3> getter, Action<Vector3> setter, float duration, Func<float, Vector3> offset)
        {
            var tween = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            Vector3 from = Vector3.zero;
            tween.begin = () => from = getter();
            tween.apply = t => setter(t >= 1f ? from : from + offset(t));
            Add(tween);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored in this stub, as in every shortcut that takes it, while DOTween
            // rounds the values to whole numbers when it is true.
            return DOTween.To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            var tween = new Tweener { target = target, duration = duration };
            Quaternion from = Quaternion.identity;
            tween.begin = () => from = target.localRotation;
            tween.apply = t => target.localRotation = t >= 1f ? endValue : Quaternion.Slerp(from, endValue, DOTween.Evaluate(tween.ease, t));
            DOTween.Add(tween);
            return tween;
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // vibrato and randomness are ignored in this stub, which picks a fresh random offset
            // each frame, scaled by strength. DOTween shakes through a number of points set by
            // vibrato, with directions varied by randomness.
            return DOTween.Around(target, () => target.position, v => target.position = v, duration,
                t => new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f) * strength * (fadeOut ? 1f - t : 1f));
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // vibrato and randomness are ignored in this stub, unlike DOTween, which uses them to
            // set how many shakes happen and how their directions vary.
            return DOTween.Around(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration,
                t => new Vector3(0f, 0f, UnityEngine.Random.Range(-1f, 1f) * strength * (fadeOut ? 1f - t : 1f)));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored in this stub, unlike DOTween, which uses it to set how far the
            // punch swings back past the start value.
            return DOTween.Around(target, () => target.localScale, v => target.localScale = v, duration,
                t => punch * (float)Math.Sin(t * Math.PI * (vibrato + 1)) * (1f - t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.To(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.To(target, () => target.orthographicSize, s => target.orthographicSize = s, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        /// <summary>Types endValue into the text over the duration.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            var tween = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            // richTextEnabled, scrambleMode and scrambleChars are ignored in this stub, unlike
            // DOTween.
            tween.apply = t => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * DOTween.Evaluate(tween.ease, t)));
            DOTween.Add(tween);
            return tween;
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
