// Stand-in for UnityEngine.CanvasGroup (Unity can't run here; in Unity it sits in namespace
// UnityEngine): the alpha and raycast flags that a panel sets on everything below it.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }
}
