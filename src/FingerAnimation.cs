/*
 * Plays an endlessly repeating, eased slide of this object's local position from a start point to
 * an end point after an optional delay. InitInfo sets the points, duration and rotation; Show
 * schedules AnimEffect; Hide cancels it.
 */
using UnityEngine;
using DG.Tweening;
public class FingerAnimation : MonoBehaviour
{
    Vector3 startPos, endPos;
    float animTime;
    float delayTime;
    public void InitInfo(Vector3 _startPos, Vector3 _endPos, float _animTime,Vector3 angle, float _delayTime = 0)
    {
        startPos = _startPos;
        endPos = _endPos;
        animTime = _animTime;
        transform.localEulerAngles = angle;
        delayTime = _delayTime;
    }

    public void InitInfo(Vector3 targetPoint, float _animTime, Vector3 angle, float _delayTime = 0)
    {
        // Points are offset from the target. For example, a target of (0,0,0) gives a start of
        // (0,-30,0) and an end of (100,-130,0), so the object moves 100 right and 100 down.
        startPos = targetPoint + new Vector3(0f, -30f, 0f);
        endPos = targetPoint+ new Vector3(100f, -130f, 0f);
        animTime = _animTime;
        transform.localEulerAngles = angle;
        delayTime = _delayTime;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Repeated Show calls would otherwise queue several delayed starts.
        CancelInvoke("AnimEffect");
        Invoke("AnimEffect", delayTime);
    }
    void AnimEffect()
    {
        // Stops any running tween on this transform so restarts don't stack.
        DOTween.Kill(transform, false);
        transform.localPosition = startPos;
        gameObject.SetActive(true);
        transform.DOLocalMove(endPos, animTime).SetEase(Ease.OutCubic).SetLoops(int.MaxValue);
    }
    
    public void Hide()
    {
        // Without this, a pending AnimEffect would reactivate the object after it is hidden.
        CancelInvoke("AnimEffect");
        gameObject.SetActive(false);
    }
}
