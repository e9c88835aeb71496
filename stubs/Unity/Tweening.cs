// Stand-in for the DOTween library (not DOTween itself): tweens and sequences run by the stand-in's
// player loop, with the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public abstract class Tween
    {
        public TweenCallback onKill;
        internal float position, delay;
        internal int loops = 1;
        internal bool playing = true, killed, started;

        internal abstract float Duration { get; }
        internal abstract void Goto(float t);

        public bool IsActive() => !killed;
        public void PlayForward() { playing = true; }
        /// <summary>
        /// DOTween's Kill takes an optional flag to jump to the end first; this Kill takes no
        /// argument and leaves the value where it stands.
        /// </summary>
        public void Kill()
        {
            if (killed) return;
            killed = true;
            DOTween.active.Remove(this);
            onKill?.Invoke();
        }

        internal void Advance(float dt)
        {
            if (!playing || killed) return;
            position += dt;
            float t = position - delay, d = Duration;
            int cycles = loops < 0 ? int.MaxValue : Math.Max(loops, 1);
            int cycle = t <= 0 || d <= 0 ? 0 : (int)Math.Min(t / d, cycles - 1f);
            float local = Math.Min(t - cycle * d, d);
            // Every second cycle runs backwards: a yoyo, the only loop type called.
            Goto(cycle % 2 == 1 ? d - local : local);
            if (loops >= 0 && t >= d * cycles) Kill();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly DOGetter<float> getter; readonly DOSetter<float> setter;
        readonly float end, duration;
        float start;

        internal Tweener(DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration;
        }

        internal override float Duration => duration;

        /// <summary>Takes its start value when it first runs; eases out quadratically (DOTween's default).</summary>
        internal override void Goto(float t)
        {
            if (t < 0) return;
            if (!started) { started = true; start = getter(); }
            float k = duration <= 0 ? 1 : Mathf.Clamp01(t / duration);
            setter(start + (end - start) * (1 - (1 - k) * (1 - k)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> children = new List<(float, Tween)>();

        internal override float Duration => children.Count == 0 ? 0 : children.Max(c => c.at + c.tween.Duration);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            children.Add((atPosition, t));
            return this;
        }

        internal override void Goto(float t)
        {
            foreach (var (at, tween) in children) tween.Goto(Math.Min(t - at, tween.Duration));
        }
    }

    /// <summary>
    /// DOTween's LoopType also has Restart and Incremental; here only Yoyo exists, and SetLoops
    /// ignores its loop type argument, so loops always run as a yoyo.
    /// </summary>
    public enum LoopType { Yoyo }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween() { PlayerLoopHook.Register(dt => { foreach (var t in active.ToList()) t.Advance(dt); }); }

        public static Sequence Sequence() { var s = new Sequence(); active.Add(s); return s; }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = new Tweener(getter, setter, endValue, duration); active.Add(t); return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            DOTween.To(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; return t; }
    }
}

namespace UnityEngine
{
    internal static class PlayerLoopHook
    {
        internal static void Register(Action<float> tick) => PlayerLoop.tweens += tick;
    }
}
