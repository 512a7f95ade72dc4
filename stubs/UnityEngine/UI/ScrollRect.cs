// Stand-in for UnityEngine.UI.ScrollRect (Unity can't run here): there is no layout to scroll,
// so the normalized scroll position is kept as set (1 = top, 0 = bottom).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_VerticalNormalizedPosition = 1f;

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = value; }
        }
    }
}
