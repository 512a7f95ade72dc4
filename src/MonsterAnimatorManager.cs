/*
 * Drives a monster's child Animator through named triggers and blend parameters. Init must run
 * before any other call: it caches the Animator, forces it to always animate, and attaches the
 * event forwarder.
 */
using UnityEngine;

public class MonsterAnimatorManager : MonoBehaviour
{
    private Animator animator;
    public void Init()
    {
        animator = GetComponentInChildren<Animator>();
        animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        animator.gameObject.AddComponent<MonsterAnimatorEventManager>().Init();
    }


    public void Destroy()
    {
        animator.SetTrigger("DestroyTrigger");
    }

    public void Scare()
    {
        // The integer Random.Range excludes its upper bound, giving 0, 1 or 2, and the same value
        // is written to both the scare and the attack blend.
        var blend = Random.Range(0, 3);
        animator.SetFloat("ScareBlend", blend);
        animator.SetFloat("AttackBlend", blend);
        animator.SetTrigger("ScareTrigger");
    }

    public void Hit(int hitBlend)
    {
        // The integer blend is set as a float parameter; Idle, by contrast, uses an integer
        // parameter.
        animator.SetFloat("HitBlend", hitBlend);
        animator.SetTrigger("HitTrigger");
    }

    public void Idle(int actionBlend)
    {
        animator.SetInteger("ActionBlend", actionBlend);
        animator.SetTrigger("IdleTrigger");
    }

    public void Action()
    {
        animator.SetTrigger("ActionTrigger");
    }
}
