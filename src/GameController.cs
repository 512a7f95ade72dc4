/*
 * Drives the session. Awake keeps the screen awake and caps the frame rate, and Init loads data
 * tables and managers. While a run is live and neither paused nor dead, Update ticks game time,
 * game data, the space controller, registered hooks, the player and section creation, in that
 * order. StartGame switches visuals from the city view to the run, StartRun resets state and
 * begins a level, and GameEnd switches back and clears the run. App pause and resume pause the run
 * and save data, and later resumes sample the frame rate to decide whether to lower the
 * resolution.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 游戏主控制器
/// </summary>
public class GameController : MonoSingletonBase<GameController>
{
    /// <summary>
    /// Runs once on load; the 45 fps cap set here is set again on every resume in
    /// OnApplicationPause.
    /// </summary>
    private void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 45;
    }

    /// <summary>
    /// Per-frame hooks; Init clears them, and Update invokes them with the scaled step after the
    /// space controller and before the player.
    /// </summary>
    public System.Action<float> updateAction;
    private PlayerInputControllor playerInputController;

    /// <summary>
    /// Data tables load first, then the scene, quality and drop managers, then the player, camera
    /// and section managers; the input controller is cached only after PlayerController.Init has
    /// run.
    /// </summary>
    public override void Init()
    {
        updateAction = null;
        MonoSingletonBase<ADInterface>.Instance.Init();

        SingletonBase<RandomPropData>.Instance.JustInit();
        SingletonBase<RewardData>.Instance.JustInit();
        SingletonBase<ItemData>.Instance.JustInit();
        SingletonBase<GroupData>.Instance.JustInit();
        SingletonBase<ItemGroupData>.Instance.JustInit();
        SingletonBase<RoadGroupData>.Instance.JustInit();
        SingletonBase<SectionData>.Instance.JustInit();

        MonoSingletonBase<SceneCurveController>.Instance.Init();
        SingletonBase<QualitySetting>.Instance.Init();
        SingletonBase<DropItemManager>.Instance.Init();                

        PlayerController.Instance.Init();
        MonoSingletonBase<PlayerCamera>.Instance.Init();
        CreateSectionManager.Instance.Init();

        MonoSingletonBase<CharacterShowManager>.Instance.Init();
        MonoSingletonBase<SignWeekMgr>.Instance.Init();
        MonoSingletonBase<ShopMgr>.Instance.Init();
        
        MonoSingletonBase<TurnTableMgr>.Instance.Init();

        playerInputController = PlayerController.Instance.playerInputController;

        //防止双指触摸进入强制暂停
        Input.multiTouchEnabled = false;
    }


    /// <summary>
    /// Every 0.5 s of real time, the frames counted over the elapsed time become one sample in an
    /// eight-slot ring; IsStandFPS compares their mean with 26.
    /// </summary>
    private float f_UpdateInterval = 0.5f;
    private float f_LastInterval;
    private int i_Frames = 0;
    private float f_Fps;
    const int fpsArrayLen = 8;
    private float[] fpsArray = new float[fpsArrayLen];
    private int fpsIndex = 0;
    private bool isFistPause = true;
    const int standardFPS = 26;

    private void Update()
    {        
        // Runs before the early returns, so frames are sampled in menus, pauses and death as well.
        FPSUpdate();
        if (SingletonBase<GameData>.Instance.IsDead || SingletonBase<GameData>.Instance.IsPause)
        {
            return;
        }

        if (!SingletonBase<GameData>.Instance.IsRunning)
        {
            return;
        }

        // GameTime clamps and scales smoothDeltaTime, and every later call reads its DeltaTime, so
        // all systems share one step.
        SingletonBase<GameTime>.Instance.OnUpdate(Time.smoothDeltaTime);
        SingletonBase<GameData>.Instance.OnUpdate(SingletonBase<GameTime>.Instance.DeltaTime);

        MonoSingletonBase<SpaceController>.Instance.OnUpdate(SingletonBase<GameTime>.Instance.DeltaTime);

        if (updateAction != null)
        {
            updateAction(SingletonBase<GameTime>.Instance.DeltaTime);
        }

        PlayerController.Instance.OnUpdate(SingletonBase<GameTime>.Instance.DeltaTime);

        // Once the player is dead, sections stop being created, but the player still updates.
        if (!PlayerController.Instance.IsDeadState())
        {
            CreateSectionManager.Instance.OnUpdate(SingletonBase<GameTime>.Instance.DeltaTime);
        }
    }

    /// <summary>
    /// Turns scene visuals to the current city and swaps the city view for the player camera;
    /// IsEnter stays false until StartRun, and music uses the city index plus one.
    /// </summary>
    public void StartGame()
    {
        SceneType cityIndex = (SceneType)SingletonBase<PlayerData>.Instance.CurCityIndex;
        MonoSingletonBase<FogController>.Instance.ChangeFog(SingletonBase<QualitySetting>.Instance.CurDeviceQualityLevel, cityIndex, false);
        MonoSingletonBase<LightController>.Instance.ChangeLight(cityIndex);
        MonoSingletonBase<SceneCurveController>.Instance.ChangeCurve(cityIndex, false);
        MonoSingletonBase<BgManager>.Instance.ShowGame((SceneType)SingletonBase<PlayerData>.Instance.CurCityIndex);
        MonoSingletonBase<CityController>.Instance.Hide();
        MonoSingletonBase<PSController>.Instance.Hide();

        MonoSingletonBase<CityCamera>.Instance.Hide();
        MonoSingletonBase<PlayerCamera>.Instance.Show();
        PlayerController.Instance.ShowSpeedLine();       

        MonoSingletonBase<CharacterShowManager>.Instance.StartRun();
        
        SingletonBase<GameData>.Instance.IsEnter = false;
        SingletonBase<GameData>.Instance.StartGame();
        UIManager.Instance.SetGraphicRaycasterState(true);
        AudioManager.Instance.PlayMusic((MusicName)(SingletonBase<PlayerData>.Instance.CurCityIndex + 1));

    }

    /// <summary>
    /// Clears pause and death and sets IsRunning so Update ticks again. City5 takes single-lane
    /// input and keeps its camera type; other cities take multi-lane input and the Run camera. On a
    /// first game, touch and back are turned off and guided input is turned on.
    /// </summary>
    public void StartRun()
    {
        SingletonBase<GameData>.Instance.IsEnter = true;
        SingletonBase<GameTime>.Instance.TimeScale = 1;
        SingletonBase<GameData>.Instance.IsPause = false;
        SingletonBase<GameData>.Instance.IsDead = false;
        SingletonBase<GameData>.Instance.IsRunning = true;
        SceneType scene = (SceneType)SingletonBase<PlayerData>.Instance.CurCityIndex;
        SingletonBase<TurnDoorManager>.Instance.Init();
        SingletonBase<GameData>.Instance.Init();
        SingletonBase<GameTime>.Instance.Init();

        MonoSingletonBase<SpaceController>.Instance.StartRun();

        MonoSingletonBase<ScreenController>.Instance.StartRun();

        PlayerController.Instance.StartRun();
        MonoSingletonBase<PlayerCamera>.Instance.StartRun();

        CreateSectionManager.Instance.StartRun(scene);

        if (scene == SceneType.City5)
        {
            playerInputController.SetInputModel(PlayerInputControllor.InputLaneModel.SingleLane);
        }
        else
        {
            playerInputController.SetInputModel(PlayerInputControllor.InputLaneModel.MultiLane);
            MonoSingletonBase<PlayerCamera>.Instance.SetCameraType(PlayerCamera.CameraType.Run);
        }

        if (SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame)
        {
            UIManager.Instance.isCanBack = false;
            playerInputController.isCanTouch = false;
            playerInputController.isGuidePlayerInput = true;
        }

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Start, new string[]
        {
                "Count",Util.GetGameCountFormat(SingletonBase<PlayerData>.Instance.GameCount),
                "CityLv",SingletonBase<PlayerData>.Instance.GetCityTotalLevel().ToString()
        });
    }

    /// <summary>
    /// Setting IsRunning false stops Update's run ticking; sections are cleared before unused
    /// resources are unloaded last.
    /// </summary>
    public void GameEnd()
    {
        MonoSingletonBase<SpaceController>.Instance.Hide();
        AudioManager.Instance.StopMusic();
        MonoSingletonBase<BgManager>.Instance.ShowUI();
        MonoSingletonBase<CityController>.Instance.Show();
        MonoSingletonBase<PSController>.Instance.Show();
        MonoSingletonBase<CityCamera>.Instance.Show();
        MonoSingletonBase<PlayerCamera>.Instance.Hide();
        SingletonBase<GameData>.Instance.IsRunning = false;
        MonoSingletonBase<PlayerCamera>.Instance.SetFarClipPlane(DeviceQualityLevel.Null);
        PlayerController.Instance.playerParticle.ClearParticle();
        PlayerController.Instance.playerPropController.EndRun();
        CreateSectionManager.Instance.ClearAll();
        BgCamera.Instance.HideBgPS();
        MonoSingletonBase<SceneCurveController>.Instance.ChangeToStright();
        PlayerController.Instance.SetAnimSpeed(1);
        MonoSingletonBase<ResourcesManager>.Instance.UnLoadUnUseResources();

    }

    /// <summary>
    /// TimeScale 0 raises both time-scale events. Resume only clears IsPause, so GameTime then
    /// eases the scale back up, e.g. from 0 to about 0.02 on a 0.02 s step.
    /// </summary>
    public void Pause()
    {
        SingletonBase<GameTime>.Instance.TimeScale = 0;
        SingletonBase<GameData>.Instance.IsPause = true;
    }

    public void Resume()
    {
        SingletonBase<GameData>.Instance.IsPause = false;
    }

    /// <summary>
    /// Going to background sets targetFrameRate to 0, pauses only a live run on the game panel
    /// outside the first-time guide, and always saves. Returning restores 45, resumes under the
    /// same test, checks the frame rate from the second return on, and unpauses audio unless the
    /// player is dead.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Application.targetFrameRate = 0;
            if (SingletonBase<GameData>.Instance.IsRunning && !SingletonBase<GameData>.Instance.IsDead
                && UIManager.Instance.CurPanelType == PanelType.GameUIPanel && !SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame)
            {
                Pause();
            }
            SingletonBase<PlayerData>.Instance.SaveData();
        }
        else
        {
            Application.targetFrameRate = 45;

            if (SingletonBase<GameData>.Instance.IsRunning && !SingletonBase<GameData>.Instance.IsDead
                && UIManager.Instance.CurPanelType == PanelType.GameUIPanel && !SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame)
            {
                Resume();
            }
            if (isFistPause)
            {
                isFistPause = false;
            }
            else
            {
                CheckFPS();
            }

            if (!SingletonBase<GameData>.Instance.IsDead)
            {
                AudioManager.Instance.UnPauseAll();
            }
        }

    }

    /// <summary>
    /// Clears PlayerData events before the final save.
    /// </summary>
    void OnApplicationQuit()
    {
        SingletonBase<PlayerData>.Instance.ClearEvent();
        SingletonBase<PlayerData>.Instance.SaveData();
    }

    /// <summary>
    /// Only shrinks: if either side is already at or below 720×1280 nothing changes, e.g. 1080×2340
    /// becomes 720×1280 but 720×1600 is kept.
    /// </summary>
    public void SetDesignContentScale()
    {
        int width = Screen.width;
        int height = Screen.height;

        int defaultWidth = 720;
        int defaultHeight = 1280;

        if (width <= defaultWidth || height <= defaultHeight)
        {
            return;
        }

        Screen.SetResolution(defaultWidth, defaultHeight, true);
        Debug.Log("SetDesignContentScale " + defaultWidth + " " + defaultHeight+" "+width+" "+height);
    }

    private void FPSUpdate()
    {
        i_Frames++;
        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
            // For example, 24 frames over 0.52 s gives about 46 fps.
            f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;

            fpsArray[fpsIndex] = f_Fps;
            fpsIndex = (++(fpsIndex)) % fpsArrayLen;
        }
    }

    /// <summary>
    /// Sums all eight slots, including any still at 0; samples summing to 200 give a mean of 25,
    /// which fails.
    /// </summary>
    private bool IsStandFPS()
    {
        float ave = 0;

        for (int i = 0; i < fpsArray.Length; i++)
        {
            ave += fpsArray[i];
        }

        if ((ave / fpsArray.Length) < standardFPS)
        {
            return false;
        }
        return true;
    }

    public void CheckFPS()
    {
        // A coroutine started by its string name can only be stopped by that name. Restarting
        // keeps repeated resumes from stacking checks. The sample window starts again, so the
        // time spent in background is not taken for a slow frame rate.
        i_Frames = 0;
        f_LastInterval = Time.realtimeSinceStartup;
        StopCoroutine("IECheckFPS");
        StartCoroutine("IECheckFPS");
    }

    /// <summary>
    /// Waits four seconds of Unity's scaled time, about eight 0.5 s samples. It then lowers the
    /// resolution if the mean is under 26, and sends hardware info once, tracked by the
    /// isSendHardwareInfo PlayerPrefs key.
    /// </summary>
    private IEnumerator IECheckFPS()
    {
        yield return new WaitForSeconds(4);
        if (!IsStandFPS())
        {
            SetDesignContentScale();

            if (PlayerPrefs.GetInt("isSendHardwareInfo", 0) == 0)
            {
                CollectInfoEvent.SendHardwareInfo();
                PlayerPrefs.SetInt("isSendHardwareInfo", 1);
            }
        }
        else
        {
            Debug.Log("Do not need change resolution");
        }
    }

    public void ShowAdSkillPanel()
    {
    }
}
