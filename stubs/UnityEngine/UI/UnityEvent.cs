// Stand-in for Unity's UnityEngine.Events (no Unity here): events holding runtime listeners (UnityAction is in UnityAction.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Only runtime listeners exist in this stub; Unity's events also hold persistent listeners set
    /// up in the Inspector.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() { calls.Clear(); }

        internal void Add(Delegate call) { if (call != null) calls.Add(call); }
        internal Delegate[] Snapshot() { return calls.ToArray(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke()
        {
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
