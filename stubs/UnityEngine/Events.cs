// Stand-in for UnityEngine.Events: UnityEvent keeps its listeners; a listener added with
// AddPersistentListener (the scene's wiring) is copied with the object, as Unity's are.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>The scene's wiring (the inspector's part): calls a public method of an object by name, with a fixed argument if given.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray()) {
                if (call.target == null)
                    continue;
                MethodInfo mi = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public);
                // A persistent call that throws is logged here, and the loop goes on to the next
                // call and then to the runtime listeners. In Unity the exception leaves Invoke, so
                // later listeners do not run.
                try {
                    mi.Invoke(call.target, mi.GetParameters().Length == 0 ? null : call.argument != null ? new[] { call.argument } : args);
                } catch (TargetInvocationException e) {
                    Debug.LogException(e.InnerException);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { (listeners = listeners ?? new List<UnityAction>()).Add(call); }
        public void RemoveListener(UnityAction call) { if (listeners != null) listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            if (listeners != null)
                foreach (UnityAction call in listeners.ToArray())
                    call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { (listeners = listeners ?? new List<UnityAction<T0>>()).Add(call); }
        public void RemoveListener(UnityAction<T0> call) { if (listeners != null) listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            if (listeners != null)
                foreach (UnityAction<T0> call in listeners.ToArray())
                    call(arg0);
        }
    }
}
