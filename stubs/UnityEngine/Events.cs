// Stand-in for the Unity engine: UnityEngine.Events (runtime listeners only).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Runtime listeners of an event. As in the engine, a call runs the listeners that were there
    /// when it began, a listener whose target is a destroyed engine object is skipped, and an
    /// exception thrown by a listener is passed on to the caller.
    /// </summary>
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> calls = new List<Delegate>();

        internal void AddCall(Delegate call) => calls.Add(call);

        internal void RemoveCall(object target, MethodInfo method) => calls.RemoveAll(c => c.Target == target && c.Method.Equals(method));

        internal IEnumerable<Delegate> PrepareInvoke()
        {
            foreach (Delegate call in calls.ToArray())
            {
                if (call.Target is UnityEngine.Object target && target == null) continue;
                yield return call;
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call.Target, call.Method);

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke()) ((UnityAction)call)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call.Target, call.Method);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
