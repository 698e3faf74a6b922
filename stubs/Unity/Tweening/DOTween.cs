// Stand-in for DOTween (DG.Tweening): tweens and sequences on game time, run from a hidden MonoBehaviour as the real library does.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    // DOTween keeps the getter and setter delegates in DG.Tweening.Core.
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only eight eases exist here. DOTween's own enum also offers sine, cubic, expo, elastic,
    /// bounce and other curves.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InBack, OutBack, InOutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static GameObject host;

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Tweener.Make(null, getter, setter, endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * (double)p));

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Tweener.Make(null, getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);

        /// <summary>A virtual tween: no getter, the value runs from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            To(() => startValue, setter, endValue, duration);

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t)
        {
            if (host == null)
            {
                // DOTween keeps its host alive across scene loads with DontDestroyOnLoad, but this
                // host is created as a plain object.
                host = new GameObject("[DOTween]");
                host.AddComponent<Runner>();
            }
            tweens.Add(t);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t * ((s2 + 1) * t - s2);
                    t -= 2;
                    return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                default: return t * (2 - t); // OutQuad, DOTween's default ease (also for Unset)
            }
        }

        // The hidden component whose Update advances every live top-level tween once a frame.
        sealed class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in tweens.ToList())
                    if (!t.killed && !t.nested && !t.complete && t.createdFrame != Time.frameCount) t.Advance(Time.deltaTime);
                tweens.RemoveAll(t => t.killed || t.nested);
            }
        }
    }

    public abstract class Tween
    {
        const double Eps = 1e-6;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, nested, started, complete, killed;
        internal TweenCallback onUpdate, onComplete, onStepComplete;
        internal double time; // since creation (or since the sequence reached it), delay included
        internal int stepsDone;
        internal readonly int createdFrame = Time.frameCount;

        internal Tween() { DOTween.Add(this); }

        /// <summary>
        /// There is no Pause or Play here, so IsPlaying turns false only on kill or completion. In
        /// DOTween a paused tween also reports false.
        /// </summary>
        public bool IsPlaying() => !killed && !complete;

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Complete();
            MarkKilled();
        }

        /// <summary>Jumps to the end of the last loop (of the current one if infinite) and calls OnComplete.</summary>
        public void Complete()
        {
            if (killed || complete) return;
            if (!started) { started = true; Startup(); }
            // For an infinitely looping tween, this stub jumps to the end of the current loop and
            // calls OnComplete. DOTween's Complete has no effect on tweens with infinite loops.
            int loop = loops < 0 ? stepsDone : MaxLoops - 1;
            Apply(loop, DOTween.Evaluate(ease, Backward(loop) ? 0 : 1));
            Call(onUpdate);
            if (!killed) Finish();
        }

        internal abstract void Startup();

        /// <summary>Shows the tween at the given eased position within the given loop.</summary>
        internal abstract void Apply(int loop, float eased);

        internal virtual bool TargetGone => false;

        internal virtual void MarkKilled() => killed = true;

        // Inside a sequence infinite loops play once, as in DOTween.
        int MaxLoops => loops < 0 ? (nested ? 1 : int.MaxValue) : loops;

        internal double Length => delay + (double)duration * (loops < 0 ? 1 : loops);

        bool Backward(int loop) => loopType == LoopType.Yoyo && loop % 2 == 1;

        internal void Advance(float dt)
        {
            if (TargetGone) MarkKilled(); // safe mode: the target was destroyed
            else Render(time + dt);
        }

        /// <summary>Moves the tween to a time (delay included), forwards or back; callbacks fire only going forwards.</summary>
        internal void Render(double to)
        {
            time = to;
            if (!started)
            {
                if (to < delay - Eps) return;
                started = true;
                Startup();
            }
            double p = Math.Max(0, to - delay);
            int max = MaxLoops;
            int done = duration <= 0 ? (max == int.MaxValue ? stepsDone + 1 : max)
                : (int)Math.Min(max, Math.Floor(p / duration + Eps));
            bool finished = done >= max;
            int loop = finished || duration <= 0 ? Math.Max(done - 1, 0) : done;
            float t = finished || duration <= 0 ? 1 : (float)Math.Clamp((p - (double)done * duration) / duration, 0, 1);
            if (Backward(loop)) t = 1 - t;
            if (done < stepsDone) stepsDone = done;
            Apply(loop, DOTween.Evaluate(ease, t));
            Call(onUpdate);
            while (stepsDone < done && !killed)
            {
                stepsDone++;
                Call(onStepComplete);
            }
            if (!finished) complete = false;
            else if (!complete && !killed) Finish();
        }

        void Finish()
        {
            complete = true;
            Call(onComplete);
            if (autoKill && !nested && !killed) MarkKilled();
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback != null) Engine.Guard(callback.Invoke);
        }
    }

    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        /// <summary>A tween of a value: the start is read when the tween starts, then lerp(start, end, progress) is set.</summary>
        internal static Tweener Make<T>(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration, () => start = getter(), p => setter(lerp(start, endValue, p)));
        }

        internal override bool TargetGone => target is not null && target == null;

        internal override void Startup()
        {
            if (!TargetGone) Engine.Guard(startup);
        }

        // Progress 0..1 within a loop; Incremental loops add the whole change once per finished loop.
        internal override void Apply(int loop, float eased)
        {
            if (!TargetGone) Engine.Guard(() => apply(loopType == LoopType.Incremental ? loop + eased : eased));
        }
    }

    /// <summary>
    /// Only Append and AppendCallback are offered. DOTween's Sequence also has Insert, Join,
    /// Prepend and interval methods.
    /// </summary>
    public sealed class Sequence : Tween
    {
        readonly List<(double at, Tween tween, TweenCallback callback)> items = new List<(double, Tween, TweenCallback)>();
        int loopShown = -1;
        double lastShown = -1;

        internal Sequence() { ease = Ease.Linear; }

        /// <summary>Adds a tween after everything already in the sequence; from now on the sequence drives it.</summary>
        public Sequence Append(Tween t)
        {
            if (t == null || t.killed || t.nested || t == this) return this;
            t.nested = true;
            items.Add((duration, t, null));
            duration += (float)t.Length;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback != null) items.Add((duration, null, callback));
            return this;
        }

        internal override void Startup() { }

        internal override void MarkKilled()
        {
            base.MarkKilled();
            foreach (var item in items)
                if (item.tween != null) item.tween.MarkKilled();
        }

        internal override void Apply(int loop, float eased)
        {
            if (loop != loopShown)
            {
                if (loopShown >= 0)
                {
                    Show(loopType == LoopType.Yoyo && loopShown % 2 == 1 ? 0 : duration); // finish the previous loop
                    if (loopType != LoopType.Yoyo) Show(-1); // rewind (Incremental plays as Restart)
                }
                loopShown = loop;
            }
            Show((double)eased * duration);
        }

        // Puts every nested tween at the sequence time s; callbacks passed going forwards are called.
        void Show(double s)
        {
            bool back = s < lastShown;
            for (int n = 0; n < items.Count && !killed; n++)
            {
                var (at, tween, callback) = items[back ? items.Count - 1 - n : n];
                if (callback != null)
                {
                    if (!back && lastShown < at && at <= s) Call(callback);
                    continue;
                }
                if (tween.killed || (s < at && !tween.started)) continue;
                double local = Math.Clamp(s - at, 0, tween.Length);
                if (!tween.started || local != tween.time) tween.Render(local);
            }
            lastShown = s;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        /// <summary>Loops: -1 is infinite.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (!t.started) t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started) t.delay = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        /// <summary>Game time has no time scale here, so independent update changes nothing.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t;

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
    }
}
