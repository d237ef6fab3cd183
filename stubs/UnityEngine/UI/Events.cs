// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T0>
// (runtime listeners: AddListener, RemoveListener, RemoveAllListeners, Invoke; and the persistent listeners that a
// scene or prefab file holds).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Holds the runtime listeners. Like Unity, an Invoke runs the listeners present when it
    /// starts: one added or removed by a listener takes effect from the next Invoke. Runtime listeners
    /// are not serialized, so an instantiated copy starts without them.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>A listener that the scene or prefab file holds: a public method of an object, with an object argument
        /// or none. It is copied with the event, its target and argument pointing into the copy.</summary>
        [Serializable]
        class PersistentCall
        {
            [SerializeField] internal Object target;
            [SerializeField] internal string methodName;
            [SerializeField] internal Object argument;
        }

        /// <summary>The host's part: a listener as the scene or prefab file wires it (the editor's persistent listener).</summary>
        public void AddPersistentListener(Object target, string methodName, Object argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        /// <summary>The persistent listeners run first, as in Unity.</summary>
        protected void InvokePersistent()
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (!call.target) continue;
                var args = call.argument ? new object[] { call.argument } : new object[0];
                call.target.GetType().GetMethods().First(m => m.Name == call.methodName && m.GetParameters().Length == args.Length).Invoke(call.target, args);
            }
        }

        List<Delegate> Calls => calls ?? (calls = new List<Delegate>());

        protected void AddCall(Delegate call)
        {
            if (call != null) Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        protected Delegate[] Snapshot() => Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in Snapshot()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0)
        {
            foreach (var call in Snapshot()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
