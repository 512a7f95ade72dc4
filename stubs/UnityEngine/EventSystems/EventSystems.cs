// Stand-in for UnityEngine.EventSystems (Unity can't run here): UIBehaviour (base of the UI
// components), the pointer handler interfaces and the PointerEventData they receive.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components, as in Unity.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IPointerDownHandler
    {
    }

    public interface IPointerUpHandler
    {
    }

    public interface IDragHandler
    {
    }

    /// <summary>One pointer's state: where it is, in screen pixels.</summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}
