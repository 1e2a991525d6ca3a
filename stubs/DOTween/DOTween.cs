// Stand-in for DOTween's static API and extension methods (no Unity here); tweens run on the Engine loop (Tween.cs).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static int lastFrame;

        public static Sequence Sequence() { return new Sequence(); }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(null, () => getter(), v => setter(v), endValue, duration, Lerp);
        }

        // Kills the running tweens whose target (or id) is `targetOrId`; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && t.parent == null && t.target != null && t.target.Equals(targetOrId)) { t.DoKill(complete); n++; }
            return n;
        }

        internal static void Register(Tween t)
        {
            DropAfterReset();
            tweens.Add(t);
            Engine.OnFrame -= Update;
            Engine.OnFrame += Update;
        }

        // Engine.Reset() restarts the frame count: tweens from before it belong to a world that is gone.
        static void DropAfterReset()
        {
            if (Engine.Frame < lastFrame)
            {
                foreach (var t in tweens) t.killed = true;
                tweens.Clear();
            }
            lastFrame = Engine.Frame;
        }

        internal static bool TargetGone(Tween t)
        {
            return t.target is UnityEngine.Object o && o == null;
        }

        static void Update()
        {
            DropAfterReset();
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                // As DOTween's safe mode does, a tween whose target was destroyed (or that throws) just ends.
                if (TargetGone(t)) { t.killed = true; continue; }
                try
                {
                    t.Goto(t.position + dt);
                    if (t.completed) t.DoKill(false);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogWarning("DOTween: a tween was killed after an error in its update: " + e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.parent != null);
        }

        internal static float EaseValue(Ease ease, float f)
        {
            f = f < 0f ? 0f : (f > 1f ? 1f : f);
            float u = 1f - f;
            // Only Linear and OutCubic have their own curve in this stub; every other Ease value
            // falls back to OutQuad, unlike DOTween, which implements each ease type.
            switch (ease)
            {
                case Ease.Linear: return f;
                case Ease.OutCubic: return 1f - u * u * u;
                default: return 1f - u * u;   // OutQuad, DOTween's default
            }
        }

        internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        internal static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
        internal static Vector2 Snap(Vector2 v, bool snapping) { return snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v; }
        internal static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v; }

        internal static TweenerCore<float, float, FloatOptions> Float(object target, Func<float> read, Action<float> write, float end, float duration, bool snapping)
        {
            return new TweenerCore<float, float, FloatOptions>(target, read, v => write(Snap(v, snapping)), end, duration, Lerp);
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(object target, Func<Vector2> read, Action<Vector2> write, Vector2 end, float duration, bool snapping)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, read, v => write(Snap(v, snapping)), end, duration, Lerp);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, Func<Vector3> read, Action<Vector3> write, Vector3 end, float duration, bool snapping)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, read, v => write(Snap(v, snapping)), end, duration, Lerp);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Rotate(object target, Func<Vector3> read, Action<Vector3> write, Vector3 end, float duration, RotateMode mode)
        {
            Func<Vector3, Vector3, float, Vector3> lerp = Lerp;
            if (mode == RotateMode.Fast)
                lerp = (a, b, t) => Lerp(a, a + new Vector3(Shortest(b.x - a.x), Shortest(b.y - a.y), Shortest(b.z - a.z)), t);
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, read, write, end, duration, lerp);
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }

        /// <summary>
        /// Seeded with a fixed number, so every run of the stub shakes through the same offsets;
        /// DOTween draws its shake offsets from Unity's random generator.
        /// </summary>
        static readonly System.Random shakeRandom = new System.Random(7);

        // Random offsets of `strength` around the start value (shrinking if fadeOut), back at the start at the end.
        internal static TweenerCore<Vector3, Vector3, VectorOptions> Shake(object target, Func<Vector3> read, Action<Vector3> write, float duration, float strength, bool snapping, bool fadeOut)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, read, v => write(Snap(v, snapping)), Vector3.zero, duration, (a, b, t) =>
            {
                if (t >= 1f) return a;
                float s = strength * (fadeOut ? 1f - t : 1f);
                return a + new Vector3(Rand() * s, Rand() * s, 0f);
            }) { ease = Ease.Linear };
        }

        static float Rand() { return (float)(shakeRandom.NextDouble() * 2.0 - 1.0); }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = Math.Max(0f, delay); return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        // Turns a TO tween into a FROM tween: from the end value back to the current one.
        public static T From<T>(this T t) where T : Tweener { if (t != null && !t.started) t.MakeFrom(); return t; }

        // Colour tween from the given alpha to the tween's end value.
        public static TweenerCore<Color, Color, ColorOptions> From(this TweenerCore<Color, Color, ColorOptions> t, float fromAlphaValue, bool setImmediately = true, bool isRelative = false)
        {
            if (t == null || t.started) return t;
            Color c = t.read();
            if (isRelative) { fromAlphaValue += c.a; t.endValue.a += c.a; }
            c.a = fromAlphaValue;
            t.startValue = c;
            t.fromSet = true;
            if (setImmediately) t.write(c);
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.V3(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.V3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        /// <summary>
        /// vibrato and randomness are ignored in this stub: each frame takes a fresh random x and y
        /// offset of up to strength, with z left at zero, whereas DOTween uses both to shape its
        /// shake.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return DOTween.Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, snapping, fadeOut);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return DOTween.Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, false, fadeOut);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.V2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        }

        // Alpha only: the colour's r, g, b stay whatever they are at each step (Image, Text and TMP text alike).
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            Color end = target.color;
            end.a = endValue;
            return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color,
                c => { Color now = target.color; now.a = c.a; target.color = now; }, end, duration, DOTween.Lerp);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, endValue, duration, DOTween.Lerp);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp(endValue, 0f, 1f), duration, false);
        }
    }
}
