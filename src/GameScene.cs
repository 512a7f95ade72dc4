using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start of the "GameScene" scene. Awake builds the scene objects the code looks up: the pools,
/// the section manager, the city view and the equipment manager (from Resources/Scene), the
/// cameras (the UI camera is found by name) and the UI root. Start then runs the start-up behind
/// the loading panel, one step a frame, and opens the first panel: the home screen, or on a fresh
/// save the guided first run.
/// </summary>
public class GameScene : MonoBehaviour
{
    private static readonly string[] sceneObjectNames =
    {
        "ItemPool", "RoadPool", "ParticlePool", "ModelPool", "CreateSectionManager", "CityController", "EquipmentMgr"
    };

    private void Awake()
    {
        // Each pool registers itself in PoolManager.Pools when it wakes; the section manager sets
        // its static Instance.
        for (int i = 0; i < sceneObjectNames.Length; i++)
        {
            Instantiate(Resources.Load<GameObject>("Scene/" + sceneObjectNames[i])).name = sceneObjectNames[i];
        }

        Camera uiCamera = new GameObject("UICamera").AddComponent<Camera>();
        uiCamera.orthographic = true;
        uiCamera.orthographicSize = 5;

        GameObject cityCamera = new GameObject("CityCamera");
        cityCamera.AddComponent<Camera>();
        cityCamera.AddComponent<CityCamera>();

        GameObject playerCamera = new GameObject("PlayerCamera");
        playerCamera.AddComponent<Camera>();
        playerCamera.AddComponent<Animator>();
        playerCamera.AddComponent<PlayerCamera>();

        GameObject bgCamera = new GameObject("BgCamera");
        bgCamera.AddComponent<Camera>();
        bgCamera.AddComponent<BgCamera>();

        GameObject uiRoot = new GameObject("UIRoot");
        uiRoot.AddComponent<GraphicRaycaster>();
        uiRoot.AddComponent<UIManager>();
    }

    private void Start()
    {
        StartCoroutine(IEStart());
    }

    private IEnumerator IEStart()
    {
        LoadingPanel.Instance.Init();
        LoadingPanel.Instance.SetProgress(0);
        yield return null;

        GameController.Instance.Init();
        // DailyTaskCheckManager builds the day's tasks before DailyTaskPanel reads them in its
        // Init; it must run only once.
        SingletonBase<DailyTaskCheckManager>.Instance.Init();
        LoadingPanel.Instance.SetProgress(0.5f);
        yield return null;

        UIManager.Instance.Init();
        // The scene and UI singletons whose Init nothing else calls.
        MonoSingletonBase<GuidePanel>.Instance.Init();
        MonoSingletonBase<HandPanel>.Instance.Init();
        MonoSingletonBase<CityController>.Instance.Init();
        MonoSingletonBase<CityCamera>.Instance.Init();
        MonoSingletonBase<BgManager>.Instance.Init();
        MonoSingletonBase<PSController>.Instance.Init();
        MonoSingletonBase<ScreenController>.Instance.Init();
        MonoSingletonBase<SpaceController>.Instance.Init();
        MonoSingletonBase<EquipmentMgr>.Instance.Init();
        MonoSingletonBase<AdManager>.Instance.Init();
        MonoSingletonBase<CashTurnTableMgr>.Instance.Init();
        LoadingPanel.Instance.SetProgress(1);
        yield return null;

        LoadingPanel.Instance.Hide();
        if (SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame)
        {
            // The first run skips the home screen; GuidePanel.OnFirstEnterScorClick goes home
            // when it ends. Same order as MainPage.StartOnClick and StartGame.
            GameController.Instance.StartRun();
            UIManager.Instance.ShowPanel(PanelType.GameUIPanel);
            GameController.Instance.StartGame();
        }
        else
        {
            UIManager.Instance.ShowPanel(PanelType.HomePanel);
        }
    }
}
