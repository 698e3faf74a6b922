// Stand-in for UnityEngine.Events: UnityAction and UnityEvent, with the inspector's persistent listeners kept apart from runtime ones.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        List<(Object target, MethodInfo method)> persistent = new List<(Object, MethodInfo)>();

        internal void AddPersistent(Object target, MethodInfo method) => persistent.Add((target, method));

        internal UnityEventBase CopyPersistent(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (remap(p.target), p.method)).ToList();
            return copy;
        }

        protected void InvokePersistent(object[] args)
        {
            // A persistent method that has parameters always receives the event's own arguments.
            // Unity can also bind a fixed value set in the inspector.
            foreach (var (target, method) in persistent.ToList())
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in listeners.ToList()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var l in listeners.ToList()) l(arg0);
        }
    }
}
