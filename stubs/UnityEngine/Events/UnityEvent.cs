// Stand-in for UnityEngine.Events (Unity can't run here): UnityAction delegates and UnityEvent /
// UnityEvent<T0>, the event lists that Button, Toggle and InputField raise. An event holds the
// persistent calls the editor wires (a target component, a method name and an optional int or
// string argument, read from the prefab descriptions) and the listeners the code adds.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>One call wired in the editor: target.methodName(argument), argument null for none.</summary>
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string methodName;
        [SerializeField] internal object argument;

        internal void Invoke()
        {
            // A call whose target was destroyed is skipped, as in Unity.
            if (target == null) return;
            int count = argument == null ? 0 : 1;
            MethodInfo method = null;
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name == methodName && m.GetParameters().Length == count) method = m;
            }
            if (method == null)
            {
                Debug.LogError("Persistent call: " + target.GetType().Name + " has no method " + methodName);
                return;
            }
            object[] args = count == 0 ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType) };
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>
    /// Calls and listeners shared by the event types. Invoke runs the persistent calls, then
    /// walks a copy of the listeners, so a listener may add listeners while the event runs; as
    /// in Unity.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        protected readonly List<System.Delegate> listeners = new List<System.Delegate>();

        internal List<PersistentCall> PersistentCalls
        {
            get { return m_PersistentCalls; }
        }

        /// <summary>RemoveAllListeners leaves the persistent calls, as in Unity.</summary>
        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent();
            foreach (System.Delegate call in listeners.ToArray())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (System.Delegate call in listeners.ToArray())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
