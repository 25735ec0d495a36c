// Stand-in for UnityEngine.Events: UnityEvent and UnityEvent<T> with persistent (Inspector) and
// runtime listeners; RemoveAllListeners keeps the persistent ones and Invoke works on a snapshot.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<(Object target, MethodInfo method)> persistent = new List<(Object, MethodInfo)>();

        internal void AddPersistent(Delegate call) => persistent.Add(((Object)call.Target, call.Method));

        protected void InvokePersistent(params object[] args)
        {
            foreach (var (target, method) in persistent.ToList().Where(p => p.target))
            {
                try
                {
                    // Persistent listeners here always receive the event's own arguments, cut to
                    // the method's parameter count; Unity's Inspector listeners can instead use a
                    // fixed argument stored with the event.
                    method.Invoke(target, args.Take(method.GetParameters().Length).ToArray());
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        /// <summary>A fresh event for a clone: persistent listeners remapped, runtime ones dropped.</summary>
        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => ((Object)map(p.target), p.method)).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void RemoveListener(UnityAction call) => calls.Remove(call);

        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in calls.ToList())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var call in calls.ToList())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>Stand-in for the editor API that adds an Inspector (persistent) listener.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call) => unityEvent.AddPersistent(call);
    }
}
