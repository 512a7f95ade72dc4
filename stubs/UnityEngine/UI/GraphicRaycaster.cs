// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity can't run here): the component whose
// enabled flag lets a canvas take touches; nothing is ray cast.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
