// Stand-in for Unity's coroutines and yield instructions: a coroutine runs to its first yield at once,
// then resumes after Update (null, WaitForSeconds, WaitUntil/WaitWhile, a nested IEnumerator, another
// Coroutine, an AsyncOperation) or at the end of the frame (WaitForEndOfFrame). It stops with its object.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal int YieldFrame;
        internal Coroutines.Phase YieldPhase;
        internal float ResumeAt;
        internal bool Done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Ready has no case for this instruction, and no phase runs after FixedUpdate. A routine that
    /// yields it is therefore resumed after the next frame's Update, as with null, unlike Unity,
    /// which resumes it after FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Unity reports progress in steps as the work goes on; this stub gives only 0 before
        /// Complete and 1 after it.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public int priority { get; set; }
        /// <summary>
        /// Unity calls a handler that is added after the operation has finished at once; here it is
        /// called only if it was added before Complete runs.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace StandIn
{
    using UnityEngine;

    internal static class Coroutines
    {
        internal enum Phase { AfterUpdate, EndOfFrame }

        private static readonly List<Coroutine> active = new List<Coroutine>();
        private static Phase currentPhase = Phase.AfterUpdate;

        internal static void Clear() => active.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner, Root = routine, MethodName = MethodNameOf(routine) };
            c.Stack.Push(routine);
            active.Add(c);
            owner.coroutines.Add(c);
            Step(c);
            return c;
        }

        private static string MethodNameOf(IEnumerator routine)
        {
            // The compiler names an iterator's class "<Method>d__N".
            var n = routine.GetType().Name;
            int a = n.IndexOf('<'), b = n.IndexOf('>');
            return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
        }

        internal static void Stop(Coroutine c)
        {
            c.Done = true;
            active.Remove(c);
            c.Owner?.coroutines.Remove(c);
        }

        internal static void Run(Phase phase)
        {
            currentPhase = phase;
            foreach (var c in active.ToArray())
            {
                if (c.Done) continue;
                if (c.Owner == null || !c.Owner.gameObject.activeInHierarchy)
                {
                    Stop(c);
                    continue;
                }
                if (Ready(c, phase)) Step(c);
            }
            currentPhase = Phase.AfterUpdate;
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            bool laterFrame = Time.frameCount > c.YieldFrame;
            switch (c.Waiting)
            {
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame && (laterFrame || c.YieldPhase != Phase.EndOfFrame);
                case WaitForSeconds _:
                    return phase == Phase.AfterUpdate && laterFrame && Time.time >= c.ResumeAt - 1e-5f;
                case Coroutine other:
                    return phase == Phase.AfterUpdate && other.Done;
                case AsyncOperation op:
                    return phase == Phase.AfterUpdate && op.isDone;
                default:
                    return phase == Phase.AfterUpdate && laterFrame;
            }
        }

        private static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LifeCycle.Report(e);
                    Stop(c);
                    return;
                }
                if (c.Done) return;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        Stop(c);
                        return;
                    }
                    continue;
                }

                var y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other && other.Done) continue;
                if (y is AsyncOperation op && op.isDone) continue;

                c.Waiting = y;
                c.YieldFrame = Time.frameCount;
                c.YieldPhase = currentPhase;
                if (y is WaitForSeconds w) c.ResumeAt = Time.time + w.Seconds;
                return;
            }
        }
    }
}
