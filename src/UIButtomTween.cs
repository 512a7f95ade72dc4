using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Press feedback of a button: it shrinks a little while held and springs back on release.
/// Disabling the component turns the feedback off.
/// </summary>
public class UIButtomTween : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private Vector3 pressScale;

    public void OnPointerDown(PointerEventData eventData)
    {
        ClearTween();
        pressScale = transform.localScale;
        transform.DOScale(pressScale * 0.9f, 0.08f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ClearTween();
        transform.DOScale(pressScale, 0.12f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Stops a running press tween where it is, so a scale set next by the page is not undone.
    /// </summary>
    public void ClearTween()
    {
        transform.DOKill();
    }
}
