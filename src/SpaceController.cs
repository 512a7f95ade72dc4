/*
 * Runs the space transition between run scenes. Show locks input, fixes the run speed, and shows
 * the space content with a separately spawned player model, moving the plane, magnet and shield
 * visuals to the Water layer. OnUpdate then slides the particle object backward each frame and
 * calls Hide once it reaches z -35. Hide applies the fog, light, curve, background and music of
 * the scene passed to Show, and restores input, speed, layers and effects. Init must run first to
 * spawn the model.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class SpaceController : MonoSingletonBase<SpaceController>
{
    public GameObject SpaceContent;
    public Transform ParticleTran;
    public ParticleSystem turnDoorPS;

    private SpawnPool modelPool;
    private Transform playerTran;
    private AnimatorManager animManager;
    private PlayerTransformControl tranControl;
    private int modelId;
    private string prefabName;
    private Transform magnetTran;
    private Transform shieldTran;
    public override void Init()
    {
        modelPool = PoolManager.Pools["ModelPool"];
        SpawnPlayer();
    }

    /// <summary>
    /// Spawns the current role's model under SpaceContent and moves it and its children to the
    /// Water layer; modelId records which role was spawned.
    /// </summary>
    private void SpawnPlayer()
    {
        modelId = SingletonBase<PlayerData>.Instance.CurRoleId;
        prefabName = SingletonBase<ModelData>.Instance.GetPrefabName(modelId);
        playerTran = modelPool.Spawn(prefabName);
        playerTran.parent = SpaceContent.transform;
        animManager = playerTran.GetComponent<AnimatorManager>();
        animManager.Init(true);
        tranControl = playerTran.GetComponent<PlayerTransformControl>();
        tranControl.Init();
        Util.ChangeLayer(playerTran, LayerMask.NameToLayer("Water"), true);
    }

    public void StartRun()
    {
        // Respawns only when the role has changed since the last spawn; the old model is put back
        // on the Player layer before it returns to the pool.
        if (modelId != SingletonBase<PlayerData>.Instance.CurRoleId)
        {
            Util.ChangeLayer(playerTran, LayerMask.NameToLayer("Player"), true);
            modelPool.Despawn(playerTran);
            SpawnPlayer();
        }

        int wingId = SingletonBase<PlayerEquipData>.Instance.WingId;
        tranControl.ShowWing(wingId, true);
    }

    public void OnUpdate(float deltaTime)
    {
        if (!SpaceContent.activeInHierarchy)
        {
            return;
        }
        
        // Example: at a move speed of 20 per second, the particle object goes from 0 to -35 in
        // 1.75 seconds, and then Hide runs.
        ParticleTran.localPosition -= new Vector3(0, 0, PlayerMoveData.Instance.playerTurnSpaceMoveSpeed * deltaTime);
        if (ParticleTran.localPosition.z <= -35)
        {
            Hide();
        }
    }

    private bool isSpaceState;
    private SceneType nextSceneType;
    public void Show(SceneType sceneType)
    {
        isSpaceState = true;
        nextSceneType = sceneType;
        MonoSingletonBase<SceneCurveController>.Instance.ChangeToStright(false);
        SingletonBase<GameData>.Instance.CurRunSceneType = sceneType;
        PlayerController.Instance.playerInputController.isCanTouch = false;
        UIManager.Instance.isCanBack = false;
        // The tween tagged ChangeMoveSpeedId is killed first so it cannot overwrite the fixed
        // speed set next.
        DOTween.Kill("ChangeMoveSpeedId");
        PlayerController.Instance.playerMoveController.moveSpeed = PlayerMoveData.Instance.playerTurnRealMoveSpeed;
        // Resetting to zero restarts the distance OnUpdate measures toward -35.
        ParticleTran.localPosition = Vector3.zero;
        SpaceContent.SetActive(true);
        ShowTurnDoorPS();

        animManager.Run();
        PlayerController.Instance.playerLaneController.curLaneType = LaneType.Center;

        //如果时间机翼在使用，变更层次
        if (MonoSingletonBase<EquipmentMgr>.Instance.planeModelTransform != null)
        {
            Util.ChangeLayer(MonoSingletonBase<EquipmentMgr>.Instance.planeModelTransform, LayerMask.NameToLayer("Water"), true);
            MonoSingletonBase<EquipmentMgr>.Instance.ChangeFollowPlayer(playerTran);
        }

        //如果磁铁作用中,播放吸引特效
        if (SingletonBase<GameData>.Instance.IsMagnet)
        {
            // These effects are parented to this object. The references are kept so Hide can undo
            // the layer change and recycle them.
            magnetTran = SceneParticleController.Instance.PlayParticle("citietexiao", Vector3.zero, -1, transform);
            Util.ChangeLayer(magnetTran, LayerMask.NameToLayer("Water"), true);
        }

        //如果护盾作用中，播放护盾特效
        if (SingletonBase<GameData>.Instance.IsProtectShield)
        {
            shieldTran = SceneParticleController.Instance.PlayParticle("tx_hudun_01", Vector3.zero, -1, transform);
            Util.ChangeLayer(shieldTran, LayerMask.NameToLayer("Water"), true);
        }
    }

    public void Hide()
    {
        // isSpaceState makes Hide act only once per Show, even if it is called again.
        if (!isSpaceState)
        {
            return;
        }

        isSpaceState = false;

        MonoSingletonBase<FogController>.Instance.ChangeFog(SingletonBase<QualitySetting>.Instance.CurDeviceQualityLevel, nextSceneType,false);
        MonoSingletonBase<LightController>.Instance.ChangeLight(nextSceneType);
        MonoSingletonBase<SceneCurveController>.Instance.ChangeCurve(nextSceneType, false);
        MonoSingletonBase<BgManager>.Instance.ShowGame(nextSceneType);

        PlayerController.Instance.playerInputController.isCanTouch = true;
        UIManager.Instance.isCanBack = true;
        PlayerController.Instance.playerMoveController.moveSpeed = PlayerMoveData.Instance.GetCurLevelSpeed();
        MonoSingletonBase<PlayerCamera>.Instance.ShowTurnDoorPS();
        SpaceContent.SetActive(false);

        //音乐
        MusicName musicName = (MusicName)(nextSceneType + 1);
        // The music is chosen by offsetting the scene enum by one; for example, a scene whose
        // value is 2 plays the MusicName with value 3. SkyCity overrides this with
        // GameBackground1.
        if (nextSceneType == SceneType.SkyCity)
        { 
            musicName = MusicName.GameBackground1;    
        }
        AudioManager.Instance.PlayMusic(musicName);


        //如果时间机翼在使用，变更层次
        if (MonoSingletonBase<EquipmentMgr>.Instance.planeModelTransform != null)
        {
            Util.ChangeLayer(MonoSingletonBase<EquipmentMgr>.Instance.planeModelTransform, LayerMask.NameToLayer("Player"), true);
            MonoSingletonBase<EquipmentMgr>.Instance.ChangeFollowPlayer(PlayerController.Instance.transform);
        }

        //如果磁铁作用中,之前播放的吸引特效，进行还原操作
        if (magnetTran != null)
        {
            // Restores the Default layer before recycling; clearing the reference keeps a later
            // Hide from recycling the same effect again.
            Util.ChangeLayer(magnetTran, LayerMask.NameToLayer("Default"), true);
            SceneParticleController.Instance.Recycle(magnetTran);
            magnetTran = null;
        }

        //如果护盾作用中，之前播放的护盾特效，进行还原操作
        if (shieldTran != null)
        {
            Util.ChangeLayer(shieldTran, LayerMask.NameToLayer("Default"), true);
            SceneParticleController.Instance.Recycle(shieldTran);
            shieldTran = null;
        }
    }

    public void ShowTurnDoorPS()
    {
        //再播放
        turnDoorPS.Stop();
        

        // Stop, a deactivate and reactivate cycle, then Play restart the effect from the
        // beginning.
        turnDoorPS.gameObject.SetActive(false);
        turnDoorPS.gameObject.SetActive(true);
        turnDoorPS.Play();
    }
}
