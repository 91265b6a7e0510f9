// Stand-in for DOTween (DG.Tweening), which cannot be had here: tweens and sequences advanced on
// game time by the engine's frames, with loops, completion callbacks and Kill/DOKill. Every ease runs
// as a linear curve. A tween whose target has been destroyed is dropped without callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { InOutCubic, OutQuad, OutExpo, OutBack, OutBounce, OutElastic }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal bool started, killed;
        double elapsed;

        internal virtual void Startup() { }

        /// <summary>Sets the tweened values at this time within one loop.</summary>
        internal abstract void Goto(float position);

        internal virtual bool TargetGone => target is UnityEngine.Object obj && obj.destroyed;

        /// <summary>complete = true jumps to the end and runs the callback; false drops it.</summary>
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete)
            {
                Start();
                Goto(duration);
            }
            killed = true;
            if (complete) Engine.Call(() => onComplete?.Invoke());
        }

        void Start()
        {
            if (started) return;
            started = true;
            Startup();
        }

        internal void Update(float deltaTime)
        {
            if (TargetGone)
            {
                killed = true;
                return;
            }
            Start();
            elapsed += deltaTime;
            if (elapsed >= duration * loops - 1e-4) Kill(true);
            else Goto((float)(elapsed % duration));
        }

        internal void Nest(float position)
        {
            Start();
            Goto(Math.Min(position, duration));
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        /// <summary>setup reads the start value when the tween starts and returns what sets the
        /// value for a fraction of the way.</summary>
        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            TweenManager.active.Add(this);
        }

        internal override void Startup() => apply = setup();

        /// <summary>
        /// The fraction of time passed is applied as is, whatever ease was set; DOTween's default
        /// ease, used where SetEase is never called, is OutQuad, so values part-way through differ
        /// from the real library.
        /// </summary>
        internal override void Goto(float position) => apply(duration > 0 ? Math.Min(position / duration, 1) : 1);
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence() => TweenManager.active.Add(this);

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            TweenManager.active.Remove(t);
            items.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        internal override void Goto(float position)
        {
            foreach (var (at, tween) in items)
                if (position >= at) tween.Nest(position - at);
        }

        internal override bool TargetGone => items.Any(i => i.tween.TargetGone);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        /// <summary>Each loop restarts from the start value.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // A value of -1, which DOTween takes as looping forever, makes duration * loops
            // negative here, so such a tween completes on its first Update.
            t.loops = loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var start = t.position; return p => t.position = Vector3.Lerp(start, endValue, p); });

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var start = t.localPosition; return p => t.localPosition = Vector3.Lerp(start, endValue, p); });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () => { var start = t.localScale; return p => t.localScale = Vector3.Lerp(start, endValue, p); });

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            new Tweener(t, duration, () => { var start = t.localRotation; return p => t.localRotation = Quaternion.Lerp(start, endValue, p); });

        public static Tweener DOFade(this Text t, float endValue, float duration) =>
            new Tweener(t, duration, () => { var start = t.color.a; return p => t.color.a = start + (endValue - start) * p; });

        /// <summary>Kills this target's own tweens (not those nested in a sequence).</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new Tweener(null, duration, () => { var start = getter(); return p => setter(start + (endValue - start) * p); });

        public static int Kill(object target, bool complete = false)
        {
            var found = TweenManager.active.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToList();
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static void Update(float deltaTime)
        {
            foreach (var t in active.ToList())
                if (!t.killed) t.Update(deltaTime);
            active.RemoveAll(t => t.killed);
        }
    }
}
