// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitFor*, CustomYieldInstruction) and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines are run by Engine.Step, with Ready choosing the pass that resumes each one;
    /// WaitForFixedUpdate resumes exactly once per frame because the stub runs one fixed step per
    /// frame, unlike Unity, where a frame may run no fixed step or several.
    /// </summary>
    public class YieldInstruction
    {
        // Other stand-ins may override: a yielded instruction is waited on from the next frame until this returns false.
        internal virtual bool KeepWaiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Engine.unscaledTime + waitTime;
                if (Engine.unscaledTime + Engine.Epsilon < until) return true;
                until = -1;
                return false;
            }
        }
        internal bool Pending => until >= 0;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, Frame, Seconds, EndOfFrame, Fixed, Poll, Other }
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double startTime;
        internal Wait wait;
        internal int readyFrame;
        internal double until;
        internal bool realtime;
        internal YieldInstruction poll;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine, startTime = Engine.unscaledTime };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal bool WaitingOnSeconds => !done && (wait == Wait.Seconds && !(realtime == false && Time.timeScale == 0f)
            || stack.Count > 0 && stack.Peek() is WaitForSecondsRealtime r && r.Pending);

        internal bool Ready(Wait pass)
        {
            if (done || wait != pass && !(pass == Wait.Frame && (wait == Wait.Seconds || wait == Wait.Poll || wait == Wait.Other))) return false;
            if (wait == Wait.EndOfFrame) return true;
            if (Time.frameCount < readyFrame) return false;
            if (wait == Wait.Seconds) return (realtime ? Engine.unscaledTime : Engine.time) + Engine.Epsilon >= until;
            if (wait == Wait.Poll) return !poll.KeepWaiting;
            return true;
        }

        internal void Advance()
        {
            // A coroutine that has just waited out its seconds counts as young again for IsIdle.
            if (wait == Wait.Seconds || stack.Count > 0 && stack.Peek() is WaitForSecondsRealtime) startTime = Engine.unscaledTime;
            wait = Wait.None;
            while (!done)
            {
                if (stack.Count == 0) { Finish(); return; }
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Engine.ReportException(ex); Finish(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                if (SetWait(e.Current)) return;
            }
        }

        bool SetWait(object y)
        {
            readyFrame = Time.frameCount + 1;
            switch (y)
            {
                case null: wait = Wait.Frame; return true;
                case WaitForSeconds s: wait = Wait.Seconds; realtime = false; until = Engine.time + s.seconds; return true;
                case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return true;
                case WaitForFixedUpdate _: wait = Wait.Fixed; return true;
                case Coroutine c:
                    if (c.done) return false;
                    c.waiters.Add(this); wait = Wait.None; return true;
                case IEnumerator nested: stack.Push(nested); return false;
                case YieldInstruction yi: wait = Wait.Poll; poll = yi; return true;
                default: wait = Wait.Other; return true;
            }
        }

        void Finish()
        {
            if (done) return;
            Detach();
            foreach (var w in waiters.ToArray()) if (!w.done) w.Advance();
            waiters.Clear();
        }

        void Detach()
        {
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
            Engine.coroutines.Remove(this);
        }

        internal void Stop()
        {
            if (done) return;
            Detach();
            foreach (var w in waiters) if (!w.done) { w.wait = Wait.Frame; w.readyFrame = Time.frameCount; }
            waiters.Clear();
        }
    }
}
