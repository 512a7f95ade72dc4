/*
 * Wiggles a red-dot badge on a loop and pauses it during one guide step. Play runs one shake after
 * 0.35 s and starts a 4.5 s timer that loops forever, shaking again after a random 0–2 s delay on
 * each loop. Both tweens carry ids built from the instance id so Stop can kill them. OnEnable
 * plays and OnDisable stops. Each guide step change stops the animation on EnterTaskPage and
 * restarts it on any other step.
 */
using DG.Tweening;
using UnityEngine;

public class TweenRedDot : MonoBehaviour
{
    private UITweenData tweenData;
    /// <summary>
    /// Exists only to give the looping timer a value to drive.
    /// </summary>
    private float timeCount;

    private void Awake()
    {
        // Resets rotation before tweenData is built from the transform.
        transform.eulerAngles = Vector3.zero;
        tweenData = new UITweenData(transform);
    }

    private void Start()
    {
        MonoSingletonBase<GuidePanel>.Instance.onGuideStepChange += Instance_OnGuideStepChange;
    }

    private void OnDestroy()
    {
        MonoSingletonBase<GuidePanel>.Instance.onGuideStepChange -= Instance_OnGuideStepChange;
    }

    private void Instance_OnGuideStepChange(GuideStep guideStep)
    {
        if (guideStep == GuideStep.EnterTaskPage)
        {
            Stop();
        }
        else
        {
            Play();
        }
    }
    
    void Stop()
    {
        // Killing with complete set to false leaves the badge at its current angle instead of
        // jumping to the tween's end.
        DOTween.Kill("TweenAnimation" + GetInstanceID(), false);
        DOTween.Kill("SequenceAnimation" + GetInstanceID(), false);
    }
    
    private void OnDisable()
    {
        Stop();
    }

    void Play()
    {
        // Kills any running tweens first so repeated Play calls from OnEnable and guide changes
        // never stack loops.
        DOTween.Kill("TweenAnimation" + GetInstanceID(), false);
        DOTween.Kill("SequenceAnimation" + GetInstanceID(), false);
        Shake(0.35f);
        DOTween.To(()=> timeCount, a=> timeCount = a, 1f, 4.5f).OnStepComplete(() =>
        {
            Shake(Random.Range(0f, 2f));
        }).SetLoops(-1).SetId("TweenAnimation" + GetInstanceID());
    }

    private void OnEnable()
    {
        Play();
    }

    public void Shake(float delay = 0)
    {
        // Once the task page has been obtained the shake is skipped, while the timer keeps looping
        // and calling back here.
        if (SingletonBase<PlayerGuideData>.Instance.IsTaskPageGet) return;
        var sequence = DOTween.Sequence();
        // Swings to 24, -27, 14, -13 and 0 degrees, about 0.68 s in total.
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, 24), 0.052f).SetEase(Ease.OutQuad));
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, -27), 0.16f).SetEase(Ease.InQuad));
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, 14), 0.19f).SetEase(Ease.OutQuad));
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, -13), 0.17f).SetEase(Ease.InQuad));
        sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, 0), 0.11f).SetEase(Ease.InQuad));
        sequence.SetDelay(delay);
        // Every shake shares one id, so Stop also kills shakes still waiting on their delay.
        sequence.SetId("SequenceAnimation" + GetInstanceID());
    }
}
