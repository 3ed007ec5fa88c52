// Stand-in for DOTween (DG.Tweening): tweens over the Unity stand-in's simulated time, driven by EngineHost.Tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public TweenCallback onPlay, onStart, onUpdate, onStepComplete, onComplete, onKill;
        public object target, id;
        internal float delay, duration, elapsed;
        internal int loops = 1, doneLoops;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal AnimationCurve curve;
        internal bool unscaled, relative, autoKill = DOTween.defaultAutoKill;
        internal bool active = true, playing = true, started, played, completed, nested;

        internal Tween() { DOTween.Add(this); }

        internal bool Infinite => loops < 0 && duration > 0;
        internal float FullDuration => Infinite ? float.PositiveInfinity : delay + duration * Math.Max(1, loops);

        public bool IsActive() => active;
        public bool IsPlaying() => active && playing;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            Deactivate();
            onKill?.Invoke();
        }

        internal virtual void Deactivate() { active = playing = false; DOTween.Remove(this); }

        public void Complete()
        {
            if (!active || Infinite) return;
            Goto(FullDuration);
            playing = false;
            if (active && autoKill && !nested) Kill();
        }

        public CustomYieldInstruction WaitForCompletion() => new TweenWait(this);

        internal abstract void Startup();
        internal abstract void Render(float position);
        internal virtual void NewLoop() { }
        internal virtual void Reset() { completed = false; doneLoops = 0; elapsed = 0; }
        internal virtual bool TargetGone() => target is UnityEngine.Object o && o == null;

        internal float Eased(float p) => curve != null ? curve.Evaluate(p) : Easing.Evaluate(ease, p);

        // Moves the tween to t seconds after it started playing (delay included), firing callbacks on the way.
        internal void Goto(float t)
        {
            elapsed = t;
            if (!started)
            {
                if (t < delay) return;
                started = true;
                Startup();
                onStart?.Invoke();
                if (!active) return;
            }
            float local = Math.Max(0f, t - delay);
            bool end = !Infinite && local >= duration * Math.Max(1, loops);
            int loop = end ? Math.Max(1, loops) - 1 : duration > 0 ? (int)(local / duration) : 0;
            float pos = end ? duration : local - loop * duration;
            while (doneLoops < loop)
            {
                Render(loopType == LoopType.Yoyo && doneLoops % 2 == 1 ? 0 : duration);
                doneLoops++;
                if (loopType != LoopType.Yoyo) NewLoop();
                onStepComplete?.Invoke();
                if (!active) return;
            }
            Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - pos : pos);
            onUpdate?.Invoke();
            if (end && !completed && active)
            {
                completed = true;
                onStepComplete?.Invoke();
                onComplete?.Invoke();
            }
        }

        sealed class TweenWait : CustomYieldInstruction
        {
            readonly Tween tween;
            public TweenWait(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween.active && !tween.completed;
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal Tweener() { }

        internal override void Startup() => startup?.Invoke();
        internal override void Render(float position) => apply?.Invoke(Eased(duration > 0 ? position / duration : 1f));

        internal override void Reset()
        {
            base.Reset();
            if (started) Render(0);
        }

        internal static Tweener Make<T>(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add = null, object target = null)
        {
            var tw = new Tweener { duration = duration, target = target };
            T from = default, to = end;
            tw.startup = () => { from = get(); if (tw.relative && add != null) to = add(from, end); };
            tw.apply = p => set(lerp(from, to, p));
            return tw;
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }

        readonly List<Item> items = new List<Item>();
        float lastInsert;

        internal Sequence() { ease = Ease.Linear; }

        Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.nested = true;
                DOTween.Remove(tween);
            }
            duration = Math.Max(duration, at + (tween?.FullDuration ?? 0f));
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at) i--;
            items.Insert(i, new Item { at = at, tween = tween, callback = callback });
            return this;
        }

        public Sequence Append(Tween t) { lastInsert = duration; return Add(duration, t, null); }
        public Sequence Join(Tween t) => Add(lastInsert, t, null);
        public Sequence AppendInterval(float interval) { lastInsert = duration; duration += interval; return this; }
        /// <summary>
        /// AppendCallback leaves lastInsert unchanged, so a following Join lines up with the last
        /// tween or interval instead; DOTween's Join uses the position of the last tween, callback
        /// or interval added.
        /// </summary>
        public Sequence AppendCallback(TweenCallback callback) => Add(duration, null, callback);

        internal override void Startup() { }

        internal override void Render(float position)
        {
            float p = duration > 0 ? Eased(position / duration) * duration : position;
            foreach (var it in items.ToArray())
            {
                if (!active) return;
                if (it.callback != null)
                {
                    if (p >= it.at && !it.fired) { it.fired = true; it.callback(); }
                }
                else if (p >= it.at || it.tween.started)
                    it.tween.Goto(Math.Min(p - it.at, it.tween.FullDuration));
            }
        }

        internal override void NewLoop()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].fired = false;
                items[i].tween?.Reset();
            }
        }

        internal override void Reset() { base.Reset(); NewLoop(); }

        internal override bool TargetGone() => base.TargetGone() || items.Exists(i => i.tween != null && i.tween.TargetGone());

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (var it in items) it.tween?.Deactivate();
        }
    }

    public class TweenParams
    {
        Ease ease = DOTween.defaultEaseType;
        int loops = 1;
        LoopType loopType;
        float delay;
        TweenCallback onComplete;

        public TweenParams SetEase(Ease ease) { this.ease = ease; return this; }
        public TweenParams SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops; this.loopType = loopType; return this; }
        public TweenParams SetDelay(float delay) { this.delay = delay; return this; }
        public TweenParams OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal void ApplyTo(Tween t)
        {
            t.ease = ease;
            t.curve = null;
            t.loops = loops;
            t.loopType = loopType;
            t.delay = delay;
            if (onComplete != null) t.onComplete = onComplete;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween { tweenParams.ApplyTo(t); return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t.active) t.playing = true; return t; }
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;

        static readonly List<Tween> running = new List<Tween>();
        static readonly Func<bool> pending = () => running.Exists(t => t.active && t.playing && !t.Infinite);

        internal static void Add(Tween t)
        {
            running.Add(t);
            EngineHost.Tick -= Update;
            EngineHost.Tick += Update;
            if (!EngineHost.PendingSources.Contains(pending)) EngineHost.PendingSources.Add(pending);
        }

        internal static void Remove(Tween t) => running.Remove(t);

        static void Update()
        {
            foreach (var t in running.ToArray())
            {
                if (!t.active || !t.playing) continue;
                if (t.TargetGone()) { t.Deactivate(); continue; }
                if (!t.played) { t.played = true; t.onPlay?.Invoke(); if (!t.active) continue; }
                t.Goto(t.elapsed + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
                if (t.active && t.completed)
                {
                    t.playing = false;
                    if (t.autoKill) t.Kill();
                }
            }
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
            => Tweener.Make(() => getter(), v => setter(v), endValue, duration, Easing.Lerp, (a, b) => a + b);

        public static Tweener To(Core.DOGetter<Vector2> getter, Core.DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Tweener.Make(() => getter(), v => setter(v), endValue, duration, Easing.Lerp, (a, b) => new Vector2(a.x + b.x, a.y + b.y));

        public static Tweener To(Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Tweener.Make(() => getter(), v => setter(v), endValue, duration, Easing.Lerp, Easing.Add);

        public static Tweener To(Core.DOGetter<Quaternion> getter, Core.DOSetter<Quaternion> setter, Vector3 endValue, float duration)
            => Tweener.Make(() => getter().eulerAngles, v => setter(Quaternion.Euler(v)), endValue, duration, Easing.LerpAngles, Easing.Add);

        public static int Kill(object targetOrId, bool complete = false)
        {
            var hit = running.FindAll(t => t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)));
            foreach (var t in hit) t.Kill(complete);
            return hit.Count;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
