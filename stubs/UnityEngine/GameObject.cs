// Stand-in for UnityEngine.GameObject (Unity can't run here): components, active state with the
// Awake/OnEnable/OnDisable messages it causes, component searches and GameObject.Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>Read on root objects only: false for prefab templates, which get no messages.</summary>
        internal bool m_InScene;
        internal bool m_DontDestroyOnLoad;

        public GameObject() : this("New Game Object", true)
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>A blank object, either in the scene (a root) or a template outside it.</summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_InScene = inScene;
            // Every object carries a RectTransform: it works as a plain Transform for 3D objects.
            RectTransform t = new RectTransform();
            t.m_GameObject = this;
            m_Components.Add(t);
            if (inScene) PlayerLoop.roots.Add(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }

        /// <summary>Active itself and all its parents (for a template: within the template).</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                }
                return true;
            }
        }

        /// <summary>Active in hierarchy and in the scene: the state in which messages are sent.</summary>
        internal bool IsLive { get { return !m_Destroyed && transform.root.gameObject.m_InScene && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool wasLive = IsLive;
            m_ActiveSelf = value;
            bool live = IsLive;
            if (live && !wasLive) PlayerLoop.Activated(this);
            else if (wasLive && !live) PlayerLoop.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponent(componentType, null);
        }

        /// <summary>
        /// Adds a component (its [RequireComponent]s first). setup sets its fields (prefab descriptions); then the
        /// editor wiring fills the serialized fields still null; then Awake/OnEnable if the object is live.
        /// </summary>
        internal Component AddComponent(Type componentType, Action<Component> setup)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
            Component component = AttachComponent(componentType);
            setup?.Invoke(component);
            Serializer.Wire(component);
            if (component is MonoBehaviour behaviour && IsLive) PlayerLoop.Awaken(behaviour);
            return component;
        }

        /// <summary>A new component on this object (its [RequireComponent]s first), not wired and sent nothing.</summary>
        internal Component AttachComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /// <summary>This object (always, as in Unity) and its children depth first; inactive children only with includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            if (!includeInactive && !activeInHierarchy) return default(T);
            foreach (Transform child in transform.m_Children)
            {
                if (!includeInactive && !child.m_GameObject.m_ActiveSelf) continue;
                found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy) CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            foreach (Component c in m_Components)
            {
                if (c is T t) found.Add(t);
            }
            foreach (Transform child in transform.m_Children)
            {
                if (includeInactive || child.m_GameObject.m_ActiveSelf) child.m_GameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// The first active object of the scene (hierarchy order) with that name; a name with '/' is a path
        /// whose last parts must match the object and its parents (a leading '/' anchors it at a root).
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            bool anchored = name.StartsWith("/");
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (go.activeInHierarchy && MatchesPath(go.transform, parts, anchored)) return go;
            }
            return null;
        }

        private static bool MatchesPath(Transform t, string[] parts, bool anchored)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.m_GameObject.name != parts[i]) return false;
                t = t.m_Parent;
            }
            return !anchored || t == null;
        }
    }
}
