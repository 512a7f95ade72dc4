/*
 * Wraps an item's Animator with named triggers and a speed control. The Animator always animates
 * while enabled, and culling is switched to complete while disabled.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ItemAnimatorManager : MonoBehaviour {

    private Animator anim;

    void Awake() {
        anim = GetComponent<Animator>();
        anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
    }

    /// <summary>
    /// The Animator is fetched again on each enable and disable, so these methods never rely on the
    /// Awake cache alone.
    /// </summary>
    void OnEnable() {
        anim = GetComponent<Animator>();
        anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
    }
    void OnDisable() {
        anim = GetComponent<Animator>();
        anim.cullingMode = AnimatorCullingMode.CullCompletely;
    }

    public void Idle()
    {
        anim.SetTrigger("IdleTrigger");
    }

    public void FallDown()
    {
        anim.SetTrigger("FallDownTrigger");
    }

    public void Move()
    {
        anim.SetTrigger("MoveTrigger");
    }

    public void SetSpeed(float speed)
    {
        anim.speed = speed;
    }
}
