// Stand-in for UnityEngine.MonoBehaviour (Unity can't run here): the base of scripts. Messages (Awake, Start,
// Update...) are found by reflection and sent by PlayerLoop; coroutines and Invoke run on its frame loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        /// <summary>True between OnEnable and OnDisable.</summary>
        internal bool m_EnableCalled;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        /// <summary>Runs the routine at once up to its first yield; Unity refuses it on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Messages.FindMethod(GetType(), methodName);
            if (method == null || method.GetParameters().Length != 0)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            PlayerLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in PlayerLoop.coroutines.ToArray())
            {
                if (c.owner == this && c.methodName == methodName) c.Stop();
            }
        }

        /// <summary>Calls the method by name after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation(this, methodName, Time.preciseTime + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f)
            {
                Debug.LogError("InvokeRepeating: repeat rate must be > 0");
                return;
            }
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation(this, methodName, Time.preciseTime + time, repeatRate));
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return PlayerLoop.invokes.Exists(i => i.owner == this && i.methodName == methodName);
        }
    }
}
