// Stand-in for UnityEngine.Component and Behaviour (Unity can't run here): a component belongs to one GameObject.

namespace UnityEngine
{
    /// <summary>
    /// Each member forwards to the owning GameObject. CompareTag is a plain string comparison, so a
    /// tag that is not defined just gives false here, unlike Unity, which reports it as an error.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        internal override string GetNameInternal() { return m_GameObject != null ? m_GameObject.name : base.GetNameInternal(); }

        internal override void SetNameInternal(string value)
        {
            if (m_GameObject != null) m_GameObject.name = value;
            else base.SetNameInternal(value);
        }

        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    /// <summary>A component that can be enabled and disabled (OnEnable/OnDisable when that changes while live).</summary>
    public class Behaviour : Component
    {
        [SerializeField]
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour behaviour && m_GameObject.IsLive)
                {
                    if (value) PlayerLoop.Awaken(behaviour);
                    else PlayerLoop.Disable(behaviour);
                }
            }
        }
    }
}
