/*
 * Turns a vertical swipe on the city view into a step to the previous or next city, decided when
 * the pointer is released.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CityDrag : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private bool isDrag;
    private Vector2 startPoint;
    private Vector2 endPoint;

    private void Start()
    {
        isDrag = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Further presses are ignored until release, so the first press sets the start point.
        if (isDrag)
            return;

        isDrag = true;
        startPoint = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDrag = false;
        endPoint = eventData.position;
        // Moves under 5 pixels count as taps; since screen y grows upward, an upward swipe goes to
        // the previous city.
        if (Mathf.Abs(endPoint.y - startPoint.y) < 5)
        {
            return;
        }

        if ((endPoint.y - startPoint.y) > 0)
        {
            CityController.Instance.MoveToPre(true);
        }
        else
        {
            CityController.Instance.MoveToNext(true);
        }
    }
}
