/*
 * Places a plane model in one of two ways: a fixed display placement for menu pages with a looping
 * show animation, or in-game following of the player, lerped from GameController's update action.
 * Init caches references once and snapshots the renderer's original shared materials, which
 * SetPlaneLockState later mixes with a rim material. StartShow and StartFollow call Init
 * themselves, so either can be the first call. StartFollow subscribes OnUpdate and StopFollow
 * removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipPlaneModel : MonoBehaviour
{
    public enum ShowType
    {
        MainPage,
        EquipPage,
        Game,
        ScorePanel
    }

    /// <summary>
    /// Offset from the player used while following in game; followSpeed scales the lerp factor.
    /// </summary>
    public Vector3 offsetPos;
    public float followSpeed;
    public Material rimMaterial;

    private Transform playerTran;
    private Transform selfTran;
    private EquipPlaneAnimator animator;

    public Vector3 mainPageOffsetPos;
    public Vector3 equipPageOffsetPos;
    public Vector3 showOffsetRotate = Vector3.zero;
    /// <summary>
    /// Set by StartShow to the page offset and reused by ChangePlayerTransform.
    /// </summary>
    private Vector3 showOffsetPos = Vector3.zero;
    private SkinnedMeshRenderer renderer;
    private List<Material> defaultMaterialList = new List<Material>();

    public ShowType showType;
    private bool isInit = false;

    public void Init()
    {
        // The guard keeps defaultMaterialList filled once; a second pass would append the
        // materials again.
        if (isInit)
            return;

        isInit = true;
        playerTran = PlayerController.Instance.transform;
        selfTran = transform;
        if (animator == null)
        {
            animator = GetComponent<EquipPlaneAnimator>();
        }
        renderer = GetComponentInChildren<SkinnedMeshRenderer>();

        // These originals are captured before any lock state is applied and are what unlocked
        // parts show.
        Material[] materials = renderer.sharedMaterials;
        for(int i =0; i < materials.Length; i++)
        {
            defaultMaterialList.Add(materials[i]);
        }
    }

    public void ChangePlayerTransform(Transform playerTrans)
    {
        playerTran = playerTrans;
        // selfTran is only set in Init, so this needs Init to have run first.
        selfTran.position = playerTran.position + showOffsetPos;
    }

    /// <summary>
    /// 开始跟随
    /// </summary>
    public void StartFollow()
    {
        Init();
        showType = ShowType.Game;
        selfTran.position = playerTran.position + offsetPos;
        selfTran.rotation = Quaternion.identity;
        selfTran.localScale = Vector3.one;
        // Each call adds another subscription, and StopFollow removes one.
        GameController.Instance.updateAction += OnUpdate;
        // Stopping by name matches the coroutine started by name in StartShow.
        StopCoroutine("IEModelShow");
        animator.Idle();
        animator.SetParticleActive(true);
    }

    public void StopFollow()
    {
        GameController.Instance.updateAction -= OnUpdate;
        showType = ShowType.MainPage;
    }

    public void StartShow(ShowType showType = ShowType.MainPage)
    {
        Init();
        this.showType = showType;
        ShowCharacterConfigure configure = null;
        // EquipPage has its own placement; MainPage and every other type use the home placement.
        switch (showType)
        {
            case ShowType.MainPage:
            default:
                configure = PlayerPosData.Instance.homeConfig;
                showOffsetPos = mainPageOffsetPos;
                break;
            case ShowType.EquipPage:
                configure = PlayerPosData.Instance.equipConfig;
                showOffsetPos = equipPageOffsetPos;
                break;
        }

        // The page configuration gives position, Euler rotation and a uniform scale; the offsets
        // are added on top.
        selfTran.position = configure.pos + showOffsetPos;
        selfTran.eulerAngles = configure.rotation + showOffsetRotate;
        selfTran.localScale = Vector3.one * configure.scale;

        StopCoroutine("IEModelShow");
        // A coroutine cannot start on an inactive object, so an inactive model gets no looping
        // show.
        if (gameObject.activeInHierarchy)
            StartCoroutine("IEModelShow");
        animator.SetParticleActive(true);
        animator.Idle();
    }

    public void SetPlaneLockState(int planeId)
    {
        List<int> clipList = PlayerEquipData.Instance.GetPlaneClipList(planeId);
        List<Material> showMaterialList = new List<Material>();
        // The first three material slots stand for clip numbers 1 to 3: slot i keeps its original
        // when clipList contains i+1, otherwise it gets the rim material. Clips {1,3} give
        // [original 0, rim, original 2]. Fewer than three original materials throws here.
        for (int i = 0; i < 3; i++)
        {
            if(clipList.Contains(i+1))
            {
                showMaterialList.Add(defaultMaterialList[i]);
            }
            else
            {
                showMaterialList.Add(rimMaterial);
            }
        }
        // Slots past the third always keep their original materials.
        for (int i = 3; i < defaultMaterialList.Count; i++)
        {
            showMaterialList.Add(defaultMaterialList[i]);
        }
        renderer.sharedMaterials = showMaterialList.ToArray();
    }

    public void StopShow()
    {
        StopCoroutine("IEModelShow");
    }

    private void OnUpdate(float deltaTime)
    {
        // Lerp clamps its factor at 1, so with followSpeed 10 and deltaTime 0.016 the model closes
        // 16% of the gap each update, and any factor of 1 or more snaps it straight to the target.
        selfTran.position = Vector3.Lerp(selfTran.position, playerTran.position + offsetPos, deltaTime * followSpeed);
    }

    /// <summary>
    /// 定时循环播放展示动画
    /// </summary>
    /// <returns></returns>
    private IEnumerator IEModelShow()
    {
        // First show after 6 seconds, then every 10 seconds until the coroutine is stopped.
        yield return new WaitForSeconds(6f);
        while (true)
        {
            animator.Show();
            yield return new WaitForSeconds(10f);
        }
    }

    /// <summary>
    /// 爆炸
    /// </summary>
    public void Dead()
    {
        animator.Dead();
        animator.SetParticleActive(false);
    }
}
