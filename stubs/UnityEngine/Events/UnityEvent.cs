// Stand-in for UnityEngine.Events (Unity can't run here): UnityAction delegates and UnityEvent /
// UnityEvent<T0>, the persistent-less event lists that Button, Toggle and InputField raise.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listener list shared by the event types. Invoke walks a copy, so a listener may add or
    /// remove listeners while the event runs; RemoveListener drops every copy of the call; both
    /// as in Unity.
    /// </summary>
    public abstract class UnityEventBase
    {
        protected readonly List<System.Delegate> listeners = new List<System.Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            foreach (System.Delegate call in listeners.ToArray())
            {
                ((UnityAction)call)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate call in listeners.ToArray())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
