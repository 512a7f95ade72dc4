/*
 * Turns horizontal drags on a UI element into incremental rotation angles, passed to
 * CharacterShowManager's character and/or plane rotate actions.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDrag : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public bool isRole = true;
    public bool isPlane;
    private bool isDrag;
    private Vector2 startPoint;
    private Vector2 endPoint;
    private float width;

    void Start()
    {
        isDrag = false;
        width = GetComponent<RectTransform>().sizeDelta.x;
    }

    public void OnDrag(PointerEventData eventData)
    {
        endPoint = eventData.position;
        // A drag across the full element width maps to 360 degrees, positive when moving left:
        // width 400 and a 100-pixel move left gives 90. startPoint is reset on every call, so each
        // angle is a per-event delta.
        float angle = (startPoint.x - endPoint.x) / width * 360f;
        startPoint = endPoint;
        if (isRole && MonoSingletonBase<CharacterShowManager>.Instance.rotateCharacterAction != null)
        {
            MonoSingletonBase<CharacterShowManager>.Instance.rotateCharacterAction.Invoke(angle);
        }
        if (isPlane && MonoSingletonBase<CharacterShowManager>.Instance.rotatePlaneAction != null)
        {
            MonoSingletonBase<CharacterShowManager>.Instance.rotatePlaneAction.Invoke(angle);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Ignores further presses until pointer up, so a second finger cannot reset the start
        // point.
        if (isDrag)
        {
            return;
        }
        isDrag = true;
        startPoint = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDrag = false;
    }
}
