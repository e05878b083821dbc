// Stand-in for DOTween (DG.Tweening): tweens, sequences, their eases, loops and callbacks, and the
// settings and controls that the game calls. Every playing tween advances in the stand-in's frame loop
// (Engine.TweenHooks) by the frame's delta time, sets its eased value through its setter and fires its
// callbacks. A tween whose target was destroyed, or whose setter fails, is killed (DOTween's safe mode).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    // DOTween keeps the options of its plug-ins here; the stand-in's vector tweens keep their snapping in it.
    public struct VectorOptions
    {
        public bool snapping;
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // DOTween's own numbering, as inspector fields hold it.
    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        InOutSine = 4,
        InQuad = 5,
        OutQuad = 6,
        InOutQuad = 7,
        InQuart = 11,
        OutQuart = 12,
        Flash = 32
    }

    public enum LoopType
    {
        Restart
    }

    /// <summary>
    /// DOTween also has Late, Fixed and Manual update types, while this stub has only Normal, so
    /// every tween steps in the one frame hook.
    /// </summary>
    public enum UpdateType
    {
        Normal
    }

    public static class DOTween
    {
        public static bool useSmoothDeltaTime;
        public static UpdateType defaultUpdateType = UpdateType.Normal;

        // The tweens that run on their own (not inside a sequence).
        internal static readonly List<Tween> tweens = new List<Tween>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.TweenHooks.Add(Step);
            Engine.ResetHooks.Add(ResetAll);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            tweens.Add(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make(null, getter, setter, endValue, duration, LerpFloat, DistanceFloat);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Make(null, getter, setter, endValue, duration, Color.LerpUnclamped, null);

        /// <summary>A virtual tween: calls the setter with a value going from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Make(null, () => startValue, setter, endValue, duration, LerpFloat, DistanceFloat);

        internal static float LerpFloat(float a, float b, float t) => a + (b - a) * t;

        internal static float DistanceFloat(float a, float b) => Math.Abs(b - a);

        /// <summary>A tween that reads its start value when it starts and then sets the value between start and end.</summary>
        internal static Tweener Make<T>(Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance)
        {
            T start = default;
            var t = new Tweener { target = target, duration = duration };
            t.startup = () => start = getter();
            t.apply = f => setter(lerp(start, endValue, f));
            if (distance != null) t.distance = () => distance(start, endValue);
            tweens.Add(t);
            return t;
        }

        internal static void Step()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing || t.complete) continue;
                // DOTween also scales this time by DOTween.timeScale and by each tween's own
                // timeScale; this stub has neither.
                float dt = t.independentUpdate ? Time.unscaledDeltaTime : useSmoothDeltaTime ? Time.smoothDeltaTime : Time.deltaTime;
                t.Advance(dt);
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void ResetAll()
        {
            foreach (var t in tweens) t.Kill();
            tweens.Clear();
            useSmoothDeltaTime = false;
            defaultUpdateType = UpdateType.Normal;
        }
    }

    public abstract class Tween
    {
        internal Object target;
        internal Ease easeType;
        internal AnimationCurve easeCurve;
        internal float overshoot = 1.70158f;
        internal int loops = 1;
        internal float delay;
        internal float delayLeft;
        internal bool autoKill = true;
        internal bool speedBased;
        internal bool independentUpdate;
        internal TweenCallback onStart;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal Sequence sequenceParent;

        internal float duration;
        internal float position;
        internal int completedLoops;
        internal bool active = true;
        internal bool playing = true;
        internal bool complete;
        internal bool started;
        internal bool startupDone;
        private int rewinds;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal virtual bool TargetDestroyed => !ReferenceEquals(target, null) && target == null;

        /// <summary>Reads what the tween needs when it first runs (its start value).</summary>
        internal virtual void Startup() { }

        /// <summary>Sets the values at a time within one loop; update is false when going back (no callbacks).</summary>
        internal abstract void Render(float time, bool update);

        internal virtual void ResetStarted() => started = false;

        internal float Eased(float t)
        {
            if (easeCurve != null) return easeCurve.Evaluate(t);
            // Any Ease value this switch does not list, such as another DOTween ease read as a
            // number from an inspector field, falls to OutQuad here, where DOTween would apply
            // that ease's own curve.
            switch (easeType)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t);
                case Ease.Flash:
                {
                    // Goes to the end and back, once a flash: the overshoot is the number of flashes.
                    int n = Math.Max(1, (int)Math.Round(overshoot));
                    float s = t * n;
                    int i = (int)s;
                    if (i >= n) return n % 2 == 1 ? 1 : 0;
                    return i % 2 == 0 ? s - i : 1 - (s - i);
                }
                default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default ease.
            }
        }

        /// <summary>Moves the tween to a time of its whole run (loops included, delay not).</summary>
        internal void Goto(float to, bool update)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            float full = FullDuration;
            if (to > full - 1e-5f) to = full;
            if (to < 0) to = 0;
            if (!update)
            {
                complete = false;
                completedLoops = duration > 0 && !float.IsInfinity(full) ? Math.Min((int)(to / duration), loops - 1) : 0;
                if (completedLoops < 0) completedLoops = 0;
                position = to;
                Render(to - completedLoops * duration, false);
                return;
            }
            if (complete) return;
            int mark = rewinds;
            if (!started)
            {
                started = true;
                Fire(onStart);
                if (!active || mark != rewinds) return;
            }
            int loopsDone = loops >= 0 && to >= full ? loops : duration > 0 ? (int)(to / duration) : 0;
            while (completedLoops < loopsDone)
            {
                Render(duration, true);
                if (!active || mark != rewinds) return;
                completedLoops++;
                if (completedLoops == loops) break;
                Fire(onStepComplete);
                if (!active || mark != rewinds) return;
                Render(0, false);
            }
            position = to;
            if (loops >= 0 && to >= full)
            {
                complete = true;
                playing = false;
                Fire(onStepComplete);
                if (!active || mark != rewinds) return;
                Fire(onComplete);
            }
            else Render(to - completedLoops * duration, true);
        }

        internal void Advance(float dt)
        {
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft;
                delayLeft = 0;
            }
            SafeGoto(position + dt, true);
        }

        /// <summary>Goto for a tween that runs on its own: a destroyed target or a failing setter kills it.</summary>
        internal void SafeGoto(float to, bool update)
        {
            try
            {
                if (TargetDestroyed)
                {
                    Kill();
                    return;
                }
                Goto(to, update);
                if (active && complete && autoKill) Kill();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween's safe mode killed a tween whose target or setter failed: " + e.Message);
                Kill();
            }
        }

        internal void Rewind(bool includeDelay)
        {
            if (!active || sequenceParent != null) return;
            rewinds++;
            playing = false;
            ResetStarted();
            if (includeDelay) delayLeft = delay;
            if (startupDone) SafeGoto(0, false);
        }

        internal void Kill()
        {
            active = false;
            playing = false;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                LifeCycle.Report(e);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal Func<float> distance;

        internal Tweener()
        {
            easeType = Ease.OutQuad;
        }

        internal override void Startup()
        {
            startup?.Invoke();
            // A speed-based tween was given units per second in place of a duration.
            if (speedBased && distance != null) duration = duration > 0 ? distance() / duration : 0;
        }

        internal override void Render(float time, bool update) =>
            apply(Eased(duration > 0 ? time / duration : update ? 1 : 0));
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastAt;
        private float rendered = -1;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                if (!tween.active || tween.sequenceParent != null || tween == this) return;
                DOTween.tweens.Remove(tween);
                tween.sequenceParent = this;
            }
            int i = items.Count;
            while (i > 0 && items[i - 1].At > at) i--;
            items.Insert(i, new Item { At = at, Tween = tween, Callback = callback });
            lastAt = at;
            duration = Math.Max(duration, at + (tween != null ? tween.FullDuration : 0));
        }

        internal float LastAt => lastAt;

        internal void Extend(float interval)
        {
            lastAt = duration;
            duration += interval;
        }

        internal override bool TargetDestroyed => items.Exists(i => i.Tween != null && i.Tween.TargetDestroyed);

        internal override void ResetStarted()
        {
            base.ResetStarted();
            foreach (var i in items) i.Tween?.ResetStarted();
        }

        internal override void Render(float time, bool update)
        {
            float t = easeType == Ease.Linear || duration <= 0 ? time : Eased(time / duration) * duration;
            if (!update)
            {
                // Back: the later tweens first, so that the earliest one's start values stay.
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var tw = items[i].Tween;
                    float local = Math.Max(0, t - items[i].At);
                    if (tw != null && tw.startupDone && (tw.complete || tw.position > local)) tw.Goto(local, false);
                }
                rendered = t > 0 ? t : -1;
                return;
            }
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item.At > t) break;
                if (item.Callback != null)
                {
                    if (item.At > rendered) Fire(item.Callback);
                }
                else if (!item.Tween.complete) item.Tween.Goto(t - item.At, true);
                if (!active) return;
            }
            rendered = t;
        }
    }

    /// <summary>Waits in a coroutine until the tween completes or is killed.</summary>
    internal sealed class WaitForTween : CustomYieldInstruction
    {
        private readonly Tween tween;

        internal WaitForTween(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting => tween.active && !tween.complete;
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }

        /// <summary>
        /// The loop type is dropped, so every loop starts over from the start value, as DOTween's
        /// Restart does; DOTween's Yoyo and Incremental types do not exist in this stub.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween => t.SetLoops(loops);

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
                t.easeCurve = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null) t.overshoot = overshoot;
            return t.SetEase(ease);
        }

        // Only a constant flash intensity (period 0) is used.
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween => t.SetEase(ease, amplitude);

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null) t.easeCurve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = t.delayLeft = delay;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            if (t != null) t.speedBased = isSpeedBased;
            return t;
        }

        /// <summary>
        /// The updateType argument is ignored here, unlike DOTween, where it picks the update loop
        /// that steps the tween; only isIndependentUpdate has an effect, switching to unscaled
        /// delta time.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null) t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.Add(s.duration, t, null);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.Add(s.LastAt, t, null);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s?.Add(atPosition, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s?.Extend(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && callback != null) s.Add(s.duration, null, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null && callback != null) s.Add(atPosition, null, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null && !t.complete) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null) t.playing = false;
            return t;
        }

        public static void Rewind(this Tween t, bool includeDelay = true) => t?.Rewind(includeDelay);

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            t.Rewind(includeDelay);
            if (t.active) t.playing = true;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            if (complete && t.loops >= 0) t.SafeGoto(t.FullDuration, true);
            t.Kill();
        }

        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;

        public static bool IsComplete(this Tween t) => t != null && t.active && t.complete;

        public static float Duration(this Tween t, bool includeLoops = true) =>
            t == null ? 0 : includeLoops ? t.FullDuration : t.duration;

        public static CustomYieldInstruction WaitForCompletion(this Tween t) => t == null ? null : new WaitForTween(t);
    }
}
