// Stand-in for UnityEngine.EventSystems (Unity can't run here): UIBehaviour (base of the UI
// components), the pointer handler interfaces and the PointerEventData they receive.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components, as in Unity.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    /// <summary>The event system that sends the UI's pointer events (none runs here, so current stays null).</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }

    /// <summary>One pointer's state: where it is, in screen pixels.</summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
