using DG.Tweening;
using UnityEngine;

/// <summary>
/// Idle "breathing" of a chest button: it swells and shrinks in a loop until stopped.
/// </summary>
public class TweenBoxItem : MonoBehaviour
{
    private Vector3 oriScale;

    private void Awake()
    {
        oriScale = transform.localScale;
    }

    public void Play()
    {
        Stop();
        transform.DOScale(oriScale * 1.08f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Kills the loop and puts the original scale back.
    /// </summary>
    public void Stop()
    {
        transform.DOKill();
        transform.localScale = oriScale;
    }
}
