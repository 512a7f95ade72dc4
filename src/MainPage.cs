/*
 * Drives the main home page: the score multiplier and record, the section title, the left and
 * right city buttons, and the task, sign, free-wheel and cash-wheel buttons. Init fills the texts
 * and buttons and subscribes to four PlayerData change events so they stay current. It also
 * registers three red-dot track points. A start click turns off UI raycasts and starts the run,
 * and 0.9 seconds later StartGame swaps HomePanel for GameUIPanel. Left and right clicks change
 * CurCityIndex, move the city and may send the player on to a scene-score task.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;

public class MainPage : BasePage
{
    /// <summary>
    /// Set in Init, so it is null until this page has been initialized.
    /// </summary>
    public static MainPage Instance;

    public TextMeshProUGUI scoreMultipleText;
    public TextMeshProUGUI scoreRecordText;

    public GameObject btnLeft;
    public GameObject btnRight;

    public TextMeshProUGUI titleTxt;

    public GameObject btnTask;
    public GameObject btnSign;
    public GameObject btnStart;
    public GameObject btnFreeToy;   // 免费转转盘按钮
    public GameObject cashTurnTable;    // 现金转盘按钮

    public PacketManager packetManager;

    public override void Init()
    {
        base.Init();
        Instance = this;
        SetData();
        SetButton();
        // Both city-index events share one handler, so a change to either refreshes the task
        // button and the left and right buttons.
        SingletonBase<PlayerData>.Instance.ScoreMultipleChange += ScoreMultipleChangeEvent;
        SingletonBase<PlayerData>.Instance.ScoreRecordChange += ScoreRecordChangeEvent;
        SingletonBase<PlayerData>.Instance.CurCityIndexChange += CityIndexChangeEvent;
        SingletonBase<PlayerData>.Instance.MaxCityIndexChange += CityIndexChangeEvent;

        // The Find paths must match child names under this page. If one does not, Find returns
        // null and reading gameObject throws.
        TrackPoint signTrackPoint = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("BtnSign/signRedDot").gameObject, TrackPointType.SignRedDot, TrackPointType.None);
        TrackPoint questTrackPoint = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("BtnTask/redDot").gameObject, TrackPointType.DailyTaskRedDot, TrackPointType.None);
        TrackPoint freeToyTrackPoint = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("BtnFreeToy/RedDot").gameObject, TrackPointType.MainFreeToy, TrackPointType.None);
        // The free-toy dot starts on when DrawCount is above zero, and the sign dot when the week
        // data allows a sign. The task dot gets no first Show here.
        freeToyTrackPoint.Show(SingletonBase<PlayerFreeToyData>.Instance.DrawCount > 0);
        signTrackPoint.Show(SingletonBase<PlayerSignWeekData>.Instance.signWeekDataParam.CanSign());

        packetManager.Init();
    }

    private void OnDisable()
    {
		// These start and end reports use the fixed name "MainPage". They are separate from
		// HomePanel's Pause and Resume reports, which use the page's GameObject name.
		CollectInfoEvent.PageEnd("MainPage");
    }

    private void OnEnable()
    {
		CollectInfoEvent.PageStart("MainPage");
    }

    public override void Show()
    {
        base.Show();

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Main);
        CheckTaskBtn();

        packetManager.Show();

        // Read on each Show, so a BuildSetting change takes effect the next time the page opens.
        btnFreeToy.SetActive(BuildSetting.Instance.isOpenFreeToy);
        cashTurnTable.SetActive(BuildSetting.Instance.isOpenCashTurnTable);
    }

    private void ScoreMultipleChangeEvent(int multiple)
    {
        // Both score handlers ignore their argument and re-read PlayerData through SetData.
        SetData();
    }

    private void ScoreRecordChangeEvent(int record)
    {
        SetData();
    }

    private void SetData()
    {
        // A ScoreMultiple of 3 shows "x3".
        scoreMultipleText.text = "x" + SingletonBase<PlayerData>.Instance.ScoreMultiple;
        scoreRecordText.text = SingletonBase<PlayerData>.Instance.ScoreRecord.ToString();
    }

    private void SetButton()
    {
        // Left shows from index 1 up; right shows while the current index is below MaxCityIndex.
        // CurCityIndex 1 with MaxCityIndex 2 shows both.
        btnLeft.SetActive(SingletonBase<PlayerData>.Instance.CurCityIndex > 0);
        btnRight.SetActive(SingletonBase<PlayerData>.Instance.CurCityIndex < SingletonBase<PlayerData>.Instance.MaxCityIndex);

        //最后一关不显示“下一关”按钮
        if (SingletonBase<PlayerData>.Instance.CurCityIndex == 3)
        {
            btnRight.SetActive(false);
        }

        // GetSectionName takes a number counted from 1, so city index 0 gives section 1.
        titleTxt.text = SingletonBase<CityInfoData>.Instance.GetSectionName(SingletonBase<PlayerData>.Instance.CurCityIndex + 1);
    }

    private void CityIndexChangeEvent(int index)
    {
        CheckTaskBtn();
        SetButton();
    }

    private void CheckTaskBtn()
    {
        // The task button appears once MaxCityIndex reaches 2, since 2 + 1 >= 3.
        btnTask.SetActive(SingletonBase<PlayerData>.Instance.MaxCityIndex + 1 >= 3);
    }

    public void TaskOnClick()
    {
        MonoSingletonBase<HandPanel>.Instance.Hide();
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        UIManager.Instance.ShowPanel(PanelType.DailyTaskPanel);
    }

    public void SignOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        UIManager.Instance.ShowPanel(PanelType.SignWeekPanel);
    }

    public void RankOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        UIManager.Instance.ShowPanel(PanelType.RankPanel);
    }

    public void StartOnClick()
    {
        MonoSingletonBase<HandPanel>.Instance.Hide();
        AudioManager.Instance.StopMusic();        
        AudioManager.Instance.PlaySound(SoundName.StartGame);
        // Raycasts are turned off so no further click lands during the 0.9 seconds before
        // StartGame runs.
        UIManager.Instance.SetGraphicRaycasterState(false);
        MonoSingletonBase<CharacterShowManager>.Instance.Enter();
        MonoSingletonBase<GameController>.Instance.StartRun();
        // Invoke finds StartGame by its name string, so renaming that method stops the delayed
        // call without a compile error.
        Invoke("StartGame", 0.9f);
    }

    public void StartGame()
    {
        // Hiding HomePanel runs its Hide, which hides the shown page and resets its page index.
        UIManager.Instance.HidePanel(PanelType.HomePanel);
        UIManager.Instance.ShowPanel(PanelType.GameUIPanel);
        MonoSingletonBase<GameController>.Instance.StartGame();
    }

    public void LeftOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        // There is no bounds check here; the button is active only while CurCityIndex > 0, as
        // SetButton decides.
        --SingletonBase<PlayerData>.Instance.CurCityIndex;

        MonoSingletonBase<CityController>.Instance.MoveToPre();
        CheckTaskGo();
    }

    public void RightOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        // Relies in the same way on SetButton hiding btnRight at the last reachable index.
        ++SingletonBase<PlayerData>.Instance.CurCityIndex;

        MonoSingletonBase<CityController>.Instance.MoveToNext();
        CheckTaskGo();
    }
    private void CheckTaskGo()
    {
        int taskId = SingletonBase<PlayerTaskData>.Instance.TaskId;
        // The task type is stored as a string and parsed to the enum by name. A string that names
        // no TaskType makes Enum.Parse throw.
        TaskType taskType = (TaskType)System.Enum.Parse(typeof(TaskType), SingletonBase<TaskData>.Instance.GetTaskType(taskId));
        // Only scene score-collection tasks are driven again after a city change.
        if (taskType == TaskType.SceneColletScore)
        {
            SingletonBase<TaskGoManager>.Instance.Go(taskId);
        }
    }

    public void CityOnClick()
    {
        BottomPage.Instance.ShowCityPage();
    }

    public void OnFreeToyClick() 
    {
		UIManager.Instance.ShowPanel(PanelType.FreeToyPanel);
		// Logs the opening with a fixed "State" value.
		CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_FreeToy, "State", "主界面");
    }

    public void OnCashTurnTableClick() 
    {
		UIManager.Instance.ShowPanel(PanelType.CashTurnTablePanel);
		CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Turntable, "State", "主界面");
    }
}
