using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Open and close animation of a popup panel: the content grows from nothing with a small
/// overshoot, and shrinks back when closing. The close ends by deactivating the panel, then calls
/// back.
/// </summary>
public class UIPanelTween : MonoBehaviour
{
    public float duration = 0.2f;

    public void ShowUITween(Action callback)
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, duration).SetEase(Ease.OutBack).OnComplete(() =>
        {
            callback();
        });
    }

    public void HideUITween(Action callback)
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, duration).SetEase(Ease.InQuad).OnComplete(() =>
        {
            // The tween may sit on a child of the panel, so the panel itself is looked up.
            GetComponentInParent<BasePanel>().gameObject.SetActive(false);
            callback();
        });
    }
}
