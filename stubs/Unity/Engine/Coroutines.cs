// Stands in for the Unity engine: yield instructions, coroutines and async operations.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        Action<AsyncOperation> onCompleted;

        public virtual bool isDone
        {
            get => done;
            protected internal set
            {
                if (done == value) return;
                done = value;
                if (done) onCompleted?.Invoke(this);
            }
        }

        /// <summary>
        /// Here progress is only ever 0 or 1, following isDone, and allowSceneActivation is stored
        /// but holds nothing back; in Unity progress climbs while the operation runs, and a scene
        /// load with allowSceneActivation false stops at 0.9 and does not complete.
        /// </summary>
        public virtual float progress => isDone ? 1f : 0f;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else onCompleted += value; }
            remove { onCompleted -= value; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { None, Frame, Seconds, EndOfFrame, Custom, Routine, Async }

        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new();
        internal bool done;
        Wait wait;
        int waitFrame;
        double resumeAt;
        object waitOn;

        Coroutine(MonoBehaviour owner) { this.owner = owner; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner);
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        void Finish() => Stop();

        internal bool WaitsForEndOfFrame => !done && wait == Wait.EndOfFrame;

        internal bool WaitsForNetwork => !done && (wait == Wait.Async && !((AsyncOperation)waitOn).isDone
            || wait == Wait.Custom && waitOn is not WaitUntil && waitOn is not WaitWhile);

        internal bool OwnerGone => Object.IsNull(owner) || !owner.gameObject.activeInHierarchy;

        internal bool Ready()
        {
            switch (wait)
            {
                case Wait.Frame: return Time.frameCount > waitFrame;
                case Wait.Seconds: return Time.frameCount > waitFrame && Time.timeAsDouble >= resumeAt - 1e-6;
                case Wait.Custom: return Time.frameCount > waitFrame && !((CustomYieldInstruction)waitOn).keepWaiting;
                case Wait.Routine: return ((Coroutine)waitOn).done;
                case Wait.Async: return Time.frameCount > waitFrame && ((AsyncOperation)waitOn).isDone;
                default: return false;
            }
        }

        internal bool WaitsOnRoutine => !done && wait == Wait.Routine;

        internal void Advance()
        {
            wait = Wait.None;
            waitOn = null;
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                waitFrame = Engine.stepping ? Time.frameCount : Time.frameCount + 1;
                switch (top.Current)
                {
                    case null:
                        wait = Wait.Frame;
                        return;
                    case WaitForSeconds w:
                        wait = Wait.Seconds;
                        resumeAt = Time.timeAsDouble + w.seconds;
                        return;
                    case WaitForEndOfFrame:
                        wait = Wait.EndOfFrame;
                        return;
                    case CustomYieldInstruction c:
                        bool keep;
                        try { keep = c.keepWaiting; }
                        catch (Exception e) { Debug.LogException(e); Finish(); return; }
                        if (!keep) continue;
                        wait = Wait.Custom;
                        waitOn = c;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        wait = Wait.Routine;
                        waitOn = other;
                        return;
                    case AsyncOperation op:
                        wait = Wait.Async;
                        waitOn = op;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    default:
                        wait = Wait.Frame;
                        return;
                }
            }
        }
    }
}
