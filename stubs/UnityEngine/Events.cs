// Part of the stand-in for the Unity engine: events (UnityAction, UnityEvent), holding only members the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A list of listeners added at run time (and, on UnityEvent, the persistent ones a scene wires).</summary>
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        internal List<KeyValuePair<Object, Action<Object>>> persistent = new List<KeyValuePair<Object, Action<Object>>>();

        public void AddListener(UnityAction call) { if (call != null) calls.Add(call); }
        /// <summary>A call the scene wires in the inspector: called first, kept by a copy (Instantiate), not removed by RemoveAllListeners.</summary>
        public void AddPersistentListener(UnityAction call) { if (call != null) persistent.Add(new KeyValuePair<Object, Action<Object>>(null, _ => call())); }
        /// <summary>A wired call on a target object (a prefab's own component): a copy calls it on the copy's target.</summary>
        public void AddPersistentListener(Object target, Action<Object> call) { persistent.Add(new KeyValuePair<Object, Action<Object>>(target, call)); }
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c.Equals(call)); }
        public override void RemoveAllListeners() { calls.Clear(); }
        public void Invoke()
        {
            foreach (var p in persistent.ToArray()) p.Value(p.Key);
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
