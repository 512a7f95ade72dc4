/*
 * Runs a scene-transfer gate. On pickup it switches the scene and the input mode, clears the old
 * road, and updates counters and analytics. Sky-city gates also award a treasure, while other
 * gates count toward DoorCount. An optional pooled particle in psTran is returned to
 * "ParticlePool" either at pickup or on Recycle, whichever comes first. sceneType, psName and
 * psTran are only read here, so a subclass or caller has to supply them.
 */
using UnityEngine;
using PathologicalGames;

public class GateProp : PropBase 
{
	protected SceneType sceneType;
	protected SpawnPool particlePool;
	protected string psName;
	protected Transform psTran;

	public override void InitData(int id)
	{
		base.InitData(id);
		// The pool is looked up by name on every InitData; pickup and Recycle both despawn into
		// it.
		particlePool = PoolManager.Pools["ParticlePool"];
	}

	public override void GetItem()
    {
        base.GetItem();
        if (SingletonBase<GameData>.Instance.CurRunSceneType == SceneType.SkyCity)
        {
            MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneFinishSky, null, false);
        }
        // The space transition is shown first, and the lane mode and camera are then set for the
        // destination scene.
        MonoSingletonBase<SpaceController>.Instance.Show(sceneType);
        // City5 switches to single-lane input. Other scenes go back to multi-lane input and the run
        // camera.
        if (sceneType == SceneType.City5)
        {
            PlayerController.Instance.playerInputController.SetInputModel(PlayerInputControllor.InputLaneModel.SingleLane);
            MonoSingletonBase<PlayerCamera>.Instance.SetCameraType(PlayerCamera.CameraType.SingleRun);
            BgCamera.Instance.ShowBgPS();
        }
        else
        {
            PlayerController.Instance.playerInputController.SetInputModel(PlayerInputControllor.InputLaneModel.MultiLane);
            MonoSingletonBase<PlayerCamera>.Instance.SetCameraType(PlayerCamera.CameraType.Run);
        }
        // The road is cleared from the gate's z before the gate hides itself and unused pool items
        // are unloaded, so the freed items can actually be released.
        CreateSectionManager.Instance.ClearAllWithoutCurRoad(transform.position.z, sceneType);

        Hide();
        MonoSingletonBase<ResourcesManager>.Instance.UnLoadUnUsePoolItem();

        SingletonBase<GameData>.Instance.EnterTransferGate++;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Gate, new string[]{"Level", sceneType.ToString()});

        if (sceneType == SceneType.SkyCity)
        {
            // Entering the sky city resets DoorCount to 0, while every other gate increments it,
            // so DoorCount counts gates passed since the last sky visit.
            SingletonBase<PlayerData>.Instance.DoorCount = 0;
            SingletonBase<PlayerData>.Instance.SkyCount++;
            SingletonBase<PlayerData>.Instance.SkyGameCount++;
            
            SingletonBase<TaskCheckManager>.Instance.Check(TaskType.EnterSkyCount, 1);
            SingletonBase<AchievementCheckManager>.Instance.Check(AchievementType.EnterSkyCount, 1);
            
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Sky, new string[]{
                "SkyGameCount", SingletonBase<PlayerData>.Instance.SkyGameCount.ToString(),
                "SectionID", CreateSectionManager.Instance.createSectionId.ToString(),
                "Type", SingletonBase<GameData>.Instance.SkyTreasureType.ToString()});

            // 天空城的宝箱：宝箱栏满时弹出看广告直接打开，关闭后继续跑
            int treasureId = (int)SingletonBase<GameData>.Instance.SkyTreasureType;
            // A negative result from AddTreasure triggers the full-slots panel;
            // GameController.Resume is passed in as the callback for when that panel is handed
            // off.
            if (MonoSingletonBase<TreasureMgr>.Instance.AddTreasure(treasureId) < 0)
            {
                MaxTreasurePanel.Instance.InitData(treasureId);
                UIManager.Instance.ShowPanel(PanelType.MaxTreasurePanel, MonoSingletonBase<GameController>.Instance.Resume);
            }
            else
            {
                GameUIPanel.Instance.PlayTipsAnim(PopTipsType.Treasure, treasureId);
            }
        }
        else
        {
            SingletonBase<PlayerData>.Instance.DoorCount++;
        }

        // Setting psTran to null after the despawn means a later Recycle will not despawn the same
        // particle a second time.
        if (psTran != null)
        {
            particlePool.Despawn(psTran);
            psTran.SetParent(particlePool.transform);
            psTran = null;
        }
    }

    public override void Recycle()
    {
        base.Recycle();
        if (psTran != null)
        {
            particlePool.Despawn(psTran);
            psTran.SetParent(particlePool.transform);
            psTran = null;
        }
    }

    /// <summary>
    /// Virtual hook for subclasses to name their door; the base class returns an empty string.
    /// </summary>
    public virtual string GetDoorName()
    {
        return "";
    }
}
