// Part of the UnityEngine stand-in (Unity can't run here): the scene's objects and the frame loop that the
// Unity player would run: Start, Update, coroutines, Invoke, triggers, LateUpdate, end of frame, Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string methodName;
            internal double dueTime;
            internal readonly float repeatRate;

            internal Invocation(MonoBehaviour owner, string methodName, double dueTime, float repeatRate)
            {
                this.owner = owner;
                this.methodName = methodName;
                this.dueTime = dueTime;
                this.repeatRate = repeatRate;
            }
        }

        /// <summary>The scene's root objects, in hierarchy order.</summary>
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool inEndOfFrame;
        internal static bool inFrame;
        /// <summary>A scene that LoadScene asked for during the frame; loaded at its end.</summary>
        internal static string pendingScene;

        /// <summary>Every object of the scene, depth first in hierarchy order (a snapshot).</summary>
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root.transform, all);
            }
            return all;
        }

        private static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children)
            {
                Collect(child, all);
            }
        }

        /// <summary>The components of the type on the scene's active objects, in hierarchy order.</summary>
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        /// <summary>The enabled scripts on live objects, in hierarchy order.</summary>
        internal static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb && mb.m_Enabled) list.Add(mb);
                }
            }
            return list;
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.IsLive;
        }

        // ---------------------------------------------------------------- activation messages

        /// <summary>Awake (once) and OnEnable (when enabled) for a script whose object is live.</summary>
        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.IsLive)
            {
                mb.m_EnableCalled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        /// <summary>OnDisable for a script that had OnEnable.</summary>
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            Messages.Send(mb, "OnDisable");
        }

        /// <summary>The object became live: its scripts and those of its active children wake up.</summary>
        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.IsLive) return;
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_GameObject == go) Awaken(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.transform && go.IsLive) Activated(child.m_GameObject);
            }
        }

        /// <summary>The object stopped being live: OnDisable, and its scripts' coroutines stop.</summary>
        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) Deactivated(child.m_GameObject);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == mb) c.Stop();
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        /// <summary>Destroys now: OnDisable, OnDestroy (for scripts that had Awake), then the object equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.IsLive) Deactivated(go);
                DestroyTree(go);
                Transform t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                else roots.Remove(go);
                t.m_Parent = null;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    EndScript(mb);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) EndScript(mb);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.m_GameObject);
            }
        }

        private static void EndScript(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            invokes.RemoveAll(i => i.owner == mb);
            if (mb.m_Awoken && !mb.m_Destroyed) Messages.Send(mb, "OnDestroy");
        }

        private static void ProcessDestroys()
        {
            Object[] due = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
        }

        // ---------------------------------------------------------------- the frame

        /// <summary>One frame, in Unity's order. The host sets the input state before and clears it after.</summary>
        internal static void RunFrame()
        {
            inFrame = true;
            long frameStart = System.Diagnostics.Stopwatch.GetTimestamp();
            Time.Advance();

            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.m_Started && IsLive(mb))
                {
                    mb.m_Started = true;
                    Messages.Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Started && IsLive(mb)) Messages.Send(mb, "Update");
            }

            ResumeCoroutines(false);
            RunInvokes();
            Physics.RunTriggers();

            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Started && IsLive(mb)) Messages.Send(mb, "LateUpdate");
            }

            inEndOfFrame = true;
            ResumeCoroutines(true);
            inEndOfFrame = false;

            ProcessDestroys();
            inFrame = false;
            // While a web request is under way, a frame lasts its real 1/45 s.
            while (Networking.UnityWebRequest.AnyUnderway() && System.Diagnostics.Stopwatch.GetElapsedTime(frameStart).TotalSeconds < Time.FrameStep)
            {
                System.Threading.Thread.Sleep(1);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                SceneManagement.SceneManager.Load(scene);
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            int frame = Time.frameCount;
            double now = Time.preciseTime;
            foreach (Coroutine c in coroutines.ToArray())
            {
                bool ready;
                switch (c.wait)
                {
                    case Coroutine.Wait.Frame: ready = !endOfFrame && frame >= c.resumeFrame; break;
                    case Coroutine.Wait.Seconds: ready = !endOfFrame && frame >= c.resumeFrame && now >= c.resumeTime; break;
                    case Coroutine.Wait.EndOfFrame: ready = endOfFrame && frame >= c.resumeFrame; break;
                    case Coroutine.Wait.Operation: ready = !endOfFrame && c.operation.isDone; break;
                    default: ready = false; break;
                }
                if (ready) c.Step();
            }
        }

        private static void RunInvokes()
        {
            double now = Time.preciseTime;
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.dueTime > now + 1e-6 || !invokes.Contains(inv)) continue;
                if (inv.repeatRate > 0f) inv.dueTime += inv.repeatRate;
                else invokes.Remove(inv);
                if (inv.owner.m_Destroyed) continue;
                System.Reflection.MethodInfo method = Messages.FindMethod(inv.owner.GetType(), inv.methodName);
                if (method == null || method.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.methodName + " couldn't be called.");
                    continue;
                }
                Messages.Call(inv.owner, method, null);
            }
        }

        /// <summary>Sends a message with an argument to every enabled script on live objects (OnApplicationPause...).</summary>
        internal static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (IsLive(mb)) Messages.Send(mb, message, arg);
            }
        }
    }
}
