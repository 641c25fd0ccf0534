// Stand-in for the DOTween tweening library (DG.Tweening): a tween moves its value to the end over
// its duration on the frame loop (Engine.Frame calls DOTween.Tick), honouring delay, ease and
// loops, then calls OnComplete; a sequence runs its parts one after another. Called members only.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, OutBack, OutCirc }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed, complete, playing = true, started, inSequence;
        internal Object target;

        /// <summary>The time from its start to its end, delay and every loop included; infinite loops count as one.</summary>
        internal float FullDuration { get { return delay + duration * Math.Max(1, loops); } }

        internal void Update(float dt)
        {
            elapsed += dt;
            Goto(elapsed);
        }

        internal virtual void Goto(float time)
        {
            if (killed || complete) return;
            if (!ReferenceEquals(target, null) && !target) { killed = true; return; }
            float p = time - delay;
            if (p < 0) return;
            if (!started) { started = true; Startup(); }
            if (loops >= 0 && p >= duration * loops)
            {
                Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f, loops - 1);
                Finish();
                return;
            }
            int loop = duration > 0 ? (int)(p / duration) : 0;
            float t = duration > 0 ? (p - loop * duration) / duration : 1f;
            // Here LoopType.Incremental runs like Restart for plain values, while DOTween starts
            // each incremental loop from where the previous one ended.
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            Apply(Evaluate(ease, t), loop);
        }

        internal void Finish()
        {
            complete = true;
            onComplete?.Invoke();
        }

        internal abstract void Startup();
        internal abstract void Apply(float k, int loop);

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.OutBack: { const float c1 = 1.70158f, c3 = c1 + 1; return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2); }
                case Ease.OutCirc: return (float)Math.Sqrt(1 - Math.Pow(t - 1, 2));
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    /// <summary>Tweens a value carried in a Vector3 (a float in x, a Vector2 in x and y).</summary>
    public class Tweener : Tween
    {
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 startValue, endValue;
        internal bool relative, isFrom, shake;
        internal float strength;
        internal bool fadeOut;
        Vector3 applied;
        int lastLoop;

        internal override void Startup()
        {
            if (isFrom) return;
            startValue = getter();
            if (relative) { applied = Vector3.zero; return; }
            if (shake) endValue = startValue;
        }

        internal void MakeFrom()
        {
            isFrom = true;
            var current = getter();
            startValue = endValue;
            endValue = current;
            setter(startValue);
        }

        internal override void Apply(float k, int loop)
        {
            // With Restart loops, a relative tween in this stub keeps adding on every loop, while
            // DOTween returns each loop to the value captured at startup.
            if (relative)
            {
                // Each loop adds the whole change again, so that rotations pile up as the wheels expect.
                if (loop != lastLoop && loopType != LoopType.Yoyo) { applied = Vector3.zero; lastLoop = loop; }
                var target = endValue * k;
                var now = getter() + (target - applied);
                applied = target;
                setter(now);
                return;
            }
            if (shake)
            {
                float s = fadeOut ? strength * (1 - k) : strength;
                setter(k >= 1 ? endValue : startValue + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0));
                return;
            }
            setter(startValue + (endValue - startValue) * k);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> parts = new List<(Tween, float)>();

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(Tween t)
        {
            t.inSequence = true;
            parts.Add((t, duration));
            duration += t.FullDuration;
        }

        internal override void Startup() { }

        internal override void Goto(float time)
        {
            if (killed || complete) return;
            float p = time - delay;
            if (p < 0) return;
            // Only the parts are driven: the sequence's own loops and ease are never applied, so
            // SetLoops or SetEase on a sequence do nothing here, unlike in DOTween.
            foreach (var part in parts.ToArray()) part.tween.Goto(p - part.at);
            if (p >= duration) Finish();
        }

        internal override void Apply(float k, int loop) { }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            active.Add(s);
            return s;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        /// <summary>Advances every playing tween; called once a frame by the engine stand-in.</summary>
        public static void Tick(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (t.inSequence || t.killed || t.complete) { active.Remove(t); continue; }
                if (t.playing) t.Update(dt);
            }
        }

        public static void KillAll() { foreach (var t in active) t.killed = true; active.Clear(); }

        internal static Tweener To(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            return Add(new Tweener { target = target, getter = getter, setter = setter, endValue = end, duration = duration });
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Every shortcut here ignores snapping, while DOTween rounds the tweened values to whole
        /// numbers when snapping is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(t, () => new Vector3(t.localPosition.x, 0, 0), v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var tw = DOTween.To(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);
            // WorldAxisAdd is treated like LocalAxisAdd, and Fast lerps each Euler angle, so going
            // from 350 to 10 turns 340 degrees the long way. DOTween adds around world axes and,
            // in Fast mode, takes the shortest turn.
            tw.relative = mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd;
            return tw;
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // vibrato and randomness are ignored: each frame takes a new random offset, while
            // DOTween shakes vibrato times per second.
            var tw = DOTween.To(t, () => t.position, v => t.position = v, Vector3.zero, duration);
            tw.shake = true;
            tw.strength = strength;
            tw.fadeOut = fadeOut;
            return tw;
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(t, () => new Vector3(t.anchoredPosition.x, 0, 0), v => t.anchoredPosition = new Vector2(v.x, t.anchoredPosition.y), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOValue(this Slider s, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(s, () => new Vector3(s.value, 0, 0), v => s.value = v.x, new Vector3(endValue, 0, 0), duration);
        }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t.playing && !t.killed && !t.complete; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed || t.complete) return;
            if (complete) t.Goto(float.MaxValue);
            t.killed = true;
        }

        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.Add(t); return s; }
        public static T From<T>(this T t) where T : Tweener { t.MakeFrom(); return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
    }
}
