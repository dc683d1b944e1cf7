// Part of the stand-in for the Unity engine: events (UnityAction, UnityEvent), holding only members the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A list of listeners added at run time; those the scene wires (added while it loads) are persistent: a copy keeps them.</summary>
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>(), persistent = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) { calls.Add(call); if (Engine.Building) persistent.Add(call); } }
        internal void KeepPersistent(UnityEvent from) { calls.AddRange(from.persistent); persistent.AddRange(from.persistent); }
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c.Equals(call)); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void Invoke()
        {
            foreach (UnityAction c in calls.ToArray()) c();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { if (call != null) calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.RemoveAll(c => c.Equals(call)); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> c in calls.ToArray()) c(arg0);
        }
    }
}
