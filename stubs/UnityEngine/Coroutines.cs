// Stand-in for Unity's coroutine yield types (no Unity here): what a coroutine can wait on in the Engine loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        internal void Arm() { until = Time.realtimeAsDouble + waitTime; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) Arm();
                if (Time.realtimeAsDouble < until - 1e-6) return true;
                until = -1;
                return false;
            }
        }

        public override void Reset() { until = -1; }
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

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity's AsyncOperation, this stub has no progress, priority, allowSceneActivation
        /// or completed event. Only isDone exists, and it stays false until Complete is called.
        /// </summary>
        public bool isDone { get; private set; }

        // Called by the stand-in when the work is done.
        internal void Complete()
        {
            isDone = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }
}
