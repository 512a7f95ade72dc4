/*
 * Owns the single character model used across the menus and the run. Init spawns the current role
 * from the model pool and poses it. ShowPage re-spawns the model only if the role changed, places
 * it using PlayerPosData, and wires the drag-rotation callbacks on pages that allow rotation. On
 * the role page a local id list mirrors the page's order so ReplaceRole can swap entries. Enter
 * and StartRun reparent the model under the player for running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 角色模型管理：主界面各页按 PlayerPosData 的位置展示当前角色（角色页可预览其它角色），
/// 开跑时把角色挂到 PlayerController 上。模型从 ModelPool 生成，名字取自 ModelData。
/// </summary>
public class CharacterShowManager : MonoSingletonBase<CharacterShowManager>
{
    //UIDrag 拖动时旋转展示中的角色、飞机
    public Action<float> rotateCharacterAction;
    public Action<float> rotatePlaneAction;

    private SpawnPool modelPool;
    private CharacterInstance character;
    private int modelId;

    /// <summary>
    /// 与 RolePage 的角色列表同序：[0] 是展示中的角色，ReplaceRole 与点中的位置交换。
    /// </summary>
    private List<int> roleIdList = new List<int>();

    public override void Init()
    {
        modelPool = PoolManager.Pools["ModelPool"];
        SpawnCharacter(SingletonBase<PlayerData>.Instance.CurRoleId);
        ShowAt(PlayerPosData.Instance.homeConfig);
    }

    private void SpawnCharacter(int roleId)
    {
        if (character != null)
        {
            // The previous model returns to the pool before the new one spawns, so only one
            // character exists at a time.
            modelPool.Despawn(character.transform);
        }
        modelId = roleId;
        Transform model = modelPool.Spawn(SingletonBase<ModelData>.Instance.GetPrefabName(roleId), transform);
        character = model.GetComponent<CharacterInstance>();
        character.tranControl = model.GetComponent<PlayerTransformControl>();
        character.animManager = model.GetComponent<AnimatorManager>();
        character.tranControl.Init();
        // Initialised as a running character rather than a show model, so its Run and roll calls
        // update the player's movement state.
        character.animManager.Init(false);
        character.tranControl.ShowWing(SingletonBase<PlayerEquipData>.Instance.WingId, true);
    }

    //展示的不是这个角色时换成它
    private void ShowRole(int roleId)
    {
        if (modelId != roleId)
        {
            SpawnCharacter(roleId);
        }
    }

    private void ShowAt(ShowCharacterConfigure configure)
    {
        Transform tran = character.transform;
        // Reparented under this manager because AttachToPlayer may have moved the model under the
        // player.
        tran.parent = transform;
        tran.position = configure.pos;
        tran.eulerAngles = configure.rotation;
        tran.localScale = Vector3.one * configure.scale;
        character.gameObject.SetActive(true);
        character.animManager.Idle();
    }

    private void RotateCharacter(float angle)
    {
        character.transform.Rotate(Vector3.up, angle);
    }

    public CharacterInstance GetCharacter()
    {
        return character;
    }

    public void ShowPage(HomePageType pageType)
    {
        // Callbacks are cleared first so a page without rotation inherits none from the previous
        // page.
        rotateCharacterAction = null;
        rotatePlaneAction = null;
        int curRoleId = SingletonBase<PlayerData>.Instance.CurRoleId;
        switch (pageType)
        {
            case HomePageType.MainPage:
                ShowRole(curRoleId);
                ShowAt(PlayerPosData.Instance.homeConfig);
                rotateCharacterAction = RotateCharacter;
                break;
            case HomePageType.RolePage:
                //与 RolePage.Refresh 相同：当前角色在前，其后是 1..5 中的其它角色
                roleIdList.Clear();
                roleIdList.Add(curRoleId);
                // Ids 1 to 5 are hard-coded. For current role 3 the list becomes 3, 1, 2, 4, 5.
                for (int i = 1; i < 6; i++)
                {
                    if (i != curRoleId)
                    {
                        roleIdList.Add(i);
                    }
                }
                ShowRole(curRoleId);
                // Role configs are indexed by model id minus one, so role 3 uses config 2.
                ShowAt(PlayerPosData.Instance.GetRoleConfig(modelId - 1));
                rotateCharacterAction = RotateCharacter;
                break;
            case HomePageType.EquipPage:
                ShowRole(curRoleId);
                ShowAt(PlayerPosData.Instance.equipConfig);
                rotatePlaneAction = MonoSingletonBase<EquipmentMgr>.Instance.RotatePlane;
                break;
            case HomePageType.CityPage:
                ShowRole(curRoleId);
                ShowAt(PlayerPosData.Instance.cityConfig);
                break;
            default:
                // Other pages hide the model without despawning it.
                character.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 角色页点了第 value 个角色：与展示中的交换并展示它。
    /// </summary>
    public void ReplaceRole(int value)
    {
        // Swapping instead of moving keeps each id in the list exactly once. Picking index 2 of 3,
        // 1, 2, 4, 5 gives 2, 1, 3, 4, 5, and picking index 0 changes nothing.
        int id = roleIdList[0];
        roleIdList[0] = roleIdList[value];
        roleIdList[value] = id;
        ShowRole(roleIdList[0]);
        ShowAt(PlayerPosData.Instance.GetRoleConfig(modelId - 1));
        //角色引导：换好角色后指向选择按钮（GuidePanel.ChangeRoleOnClick 随后才隐藏上一步，故下一帧显示）
        if (SingletonBase<PlayerGuideData>.Instance.IsRolePageChange)
        {
            StartCoroutine(IEShowChangeRoleSelect());
        }
    }

    private IEnumerator IEShowChangeRoleSelect()
    {
        yield return null;
        MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.ChangeRoleSelect);
    }

    /// <summary>
    /// 角色页选定（RolePage 已改了 CurRoleId）。
    /// </summary>
    public void Select()
    {
        // The model is re-spawned only if the previewed role differs from the chosen one, and the
        // pose set by the role page is kept.
        ShowRole(SingletonBase<PlayerData>.Instance.CurRoleId);
        character.animManager.Idle();
    }

    /// <summary>
    /// 点开始：当前角色从主界面走上跑道。
    /// </summary>
    public void Enter()
    {
        ShowRole(SingletonBase<PlayerData>.Instance.CurRoleId);
        AttachToPlayer();
        character.animManager.Run();
    }

    /// <summary>
    /// 进入跑酷画面：角色在玩家身上，换上装备的翅膀。
    /// </summary>
    public void StartRun()
    {
        AttachToPlayer();
        // Re-applies the currently equipped wing, which may differ from the one shown when the
        // model was spawned.
        character.tranControl.ShowWing(SingletonBase<PlayerEquipData>.Instance.WingId, true);
        character.animManager.Run();
    }

    private void AttachToPlayer()
    {
        // Drag rotation is switched off while the model belongs to the runner.
        rotateCharacterAction = null;
        rotatePlaneAction = null;
        Transform tran = character.transform;
        tran.parent = PlayerController.Instance.transform;
        // The local transform is reset so the model sits on the player's origin at unit scale,
        // undoing any page scale.
        tran.localPosition = Vector3.zero;
        tran.localRotation = Quaternion.identity;
        tran.localScale = Vector3.one;
        character.gameObject.SetActive(true);
    }
}
