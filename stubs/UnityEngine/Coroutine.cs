// Stand-in for the Unity engine's coroutines and yield instructions: a coroutine steps once per frame
// (null), after a wait on the simulated clock (WaitForSeconds), at the frame's end (WaitForEndOfFrame),
// after another coroutine or a nested IEnumerator, or when an AsyncOperation or a custom instruction is done.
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
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Time, EndOfFrame, Routine, Condition }

        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        Wait wait;
        float resumeAt;
        Coroutine waitFor;
        Func<bool> condition;
        internal bool finished;
        int lastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }

        internal IEnumerator Root { get; }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (finished) return false;
            switch (wait)
            {
                case Wait.Frame: return !endOfFrame && lastStepFrame != Time.frameCount;
                case Wait.Time: return !endOfFrame && Time.time >= resumeAt;
                case Wait.EndOfFrame: return endOfFrame;
                case Wait.Routine: return !endOfFrame && waitFor.finished;
                default: return !endOfFrame && condition();
            }
        }

        // Runs the coroutine to its next yield and records what it waits for.
        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            while (!finished)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    Stop();
                    return;
                }
                if (finished) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                switch (current)
                {
                    case null: wait = Wait.Frame; return;
                    case WaitForSeconds w: wait = Wait.Time; resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
                    case Coroutine other:
                        wait = Wait.Routine; waitFor = other; return;
                    case AsyncOperation op:
                        wait = Wait.Condition; condition = () => op.isDone; return;
                    case CustomYieldInstruction custom:
                        wait = Wait.Condition; condition = () => !custom.keepWaiting; return;
                    case IEnumerator nested:
                        stack.Push(nested); continue;
                    // WaitForFixedUpdate lands here, as does any other unrecognised value, and
                    // resumes on the next frame. Unity resumes WaitForFixedUpdate after the next
                    // physics step instead.
                    default: wait = Wait.Frame; return;
                }
            }
        }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        public bool isDone { get { return done; } }
        public float progress { get { return progressValue; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            progressValue = 1f;
            done = true;
            completed?.Invoke(this);
        }
    }
}
