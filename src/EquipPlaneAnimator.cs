/*
 * Wraps the Animator on a child of the plane model, firing idle, show and dead triggers and
 * toggling a list of particle objects. The culling mode is AlwaysAnimate while this component is
 * enabled or after Init, and CullCompletely once it is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipPlaneAnimator : MonoBehaviour
{
    /// <summary>
    /// 是否处于测试模式
    /// </summary>
    public bool testMode;
    [HideInInspector]
    public Animator anim;
    public List<GameObject> particleGOList = new List<GameObject>();

    void OnEnable()
    {
        anim = GetComponentInChildren<Animator>();
        anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
    }

    void OnDisable()
    {
        // Passing true includes inactive children, so the Animator is still found when its object
        // has already been deactivated.
        anim = GetComponentInChildren<Animator>(true);
        anim.cullingMode = AnimatorCullingMode.CullCompletely;
    }

    public void Init()
    {
        anim = GetComponentInChildren<Animator>();
        anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
    }

    public void Idle()
    {
        anim.SetTrigger("idleTrigger");
    }

    public void Show()
    {
        anim.SetTrigger("showTrigger");
    }

    public void Dead()
    {
        anim.SetTrigger("deadTrigger");
    }

    public void SetParticleActive(bool isActive)
    {
        for (int i = 0; i < particleGOList.Count; i++)
        {
            // Null entries in the inspector list are skipped instead of throwing.
            if(particleGOList[i] != null)
            {
                particleGOList[i].SetActive(isActive);
            }
        }
    }
}
