/*
 * Displays the current daily task, its reward and the three-chest progress strip, reading
 * everything from PlayerDailyTaskData. SetData rebuilds the whole view; it runs on Init, on every
 * Show after the new-day check, and whenever the data raises TaskInfoChange. Claiming opens the
 * reward panel and grants items at once, while Resume plays the chest animations and advances
 * TaskIndex. A paid refresh rerolls the current task for jewels, and the price doubles with each
 * use.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TortaRia.CSV;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class DailyTaskPanel : BasePanel
{
    public GameObject btnRefresh;
    public GameObject btnGet;
    public GameObject btnGo;
    public GameObject btnFinish;
    public GameObject btnLock;
    public ProgressBar boxProgressBar;
    public ProgressBar taskProgressBar;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI progressText;

    public List<DailyTaskBoxItem> boxList = new List<DailyTaskBoxItem>();
    public List<RewardItem> rewardList = new List<RewardItem>();
    private int[] rewardTypeArr;
    private int[] rewardCountArr;
    private bool isFinish;

    public TextMeshProUGUI refreshCountTxt;

    public Slider progressSlider;

    public GameObject finishGo;

    public GameObject getRedDotGo;
    TrackPoint getRedDot;

    static List<int> boxIds=new List<int>();
    public ShowUIModel showUIModel;

    public GameObject sliderEff;
    public GameObject txtSliderEff;

    public override void Init()
    {
        base.Init();
        getRedDot = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(getRedDotGo, TrackPointType.DailyTaskGetBtn, TrackPointType.DailyTaskRedDot);
        SetData();
        sliderEff.SetActive(false);
        txtSliderEff.SetActive(false);
        // Subscribed in Init and not removed in Hide, so task changes rerun SetData.
        SingletonBase<PlayerDailyTaskData>.Instance.TaskInfoChange += TaskInfoChangeEvent;

    }

    public override void Show()
    {
        base.Show();
        SingletonBase<DailyTaskCheckManager>.Instance.CheckNewDay();
        showUIModel.LoadModel(5,PanelType.ShopPanel);

        SetData();
    }

    public override void Hide()
    {
        base.Hide();
    }

    void SetData()
    {
        // A TaskIndex of 3 means all three tasks are claimed. The index is then clamped to 2 for
        // reading the last task.
        isFinish = SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex > 2;
        int curIndex = Mathf.Clamp(SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex, 0, 2);
        int curId = SingletonBase<PlayerDailyTaskData>.Instance.GetTaskId(curIndex);
        int curValue = SingletonBase<PlayerDailyTaskData>.Instance.GetTaskCount(curIndex);
        int targetCount = SingletonBase<PlayerDailyTaskData>.Instance.GetTargetCount(curIndex);
        // For high-record tasks, the description is formatted with the city name (stored scene
        // index plus one), and the target becomes the player's best score instead of the stored
        // target count.
        if (DailyTaskSetting.Instance.GetTaskType(curId) == DailyTaskType.NewHighRecord)
        {
            descText.text = string.Format(DailyTaskSetting.Instance.GetDesc(curId),
                SingletonBase<CityInfoData>.Instance.GetName(
                    SingletonBase<PlayerDailyTaskData>.Instance.GetSceneIndexById(curId) + 1));
            targetCount = SingletonBase<PlayerData>.Instance.ScoreRecord;
        }
        else
        {
            // Other descriptions carry a literal N placeholder, which is replaced by the target
            // count.
            descText.text = DailyTaskSetting.Instance.GetDesc(curId).Replace("N", targetCount.ToString());
        }

        // The price is 5 * 2^(RefreshCount - 1). No refreshes gives 2.5, which RoundToInt rounds
        // to the even 2; after that come 5, 10 and 20. RefreshOnClick uses the same formula.
        refreshCountTxt.text = Mathf
            .RoundToInt(5 * Mathf.Pow(2, SingletonBase<PlayerDailyTaskData>.Instance.RefreshCount - 1)).ToString();
        
        progressSlider.value = (curValue * 1.0f / targetCount);
        txtSliderEff.SetActive(progressSlider.value > 0.1f&&!isFinish);

        
        float startValue = boxProgressBar.GetCurProgress();
        // Chest progress is the index over 2: 0, 0.5 or 1. When the bar is off by at least 0.01,
        // it animates over 0.7 seconds after a 0.8-second delay with the slider effect on;
        // otherwise it snaps to the value.
        float endValue = curIndex * 1.0f / 2;
        if (curIndex<3&&Mathf.Abs(startValue-endValue)>=0.01f)
        {
            DOTween.To(v => boxProgressBar.SetProgress(v), startValue, endValue, 0.7f).OnStart(()=>
                {
                    sliderEff.SetActive(true);
                }).OnComplete(()=>
                {
                    sliderEff.SetActive(false);
                })
                .SetDelay(0.8f);   
        }
        else
        {
            boxProgressBar.SetProgress(curIndex * 1.0f / 2);
        }
        
        for (int i = 0; i < boxList.Count; i++)
        {
            // Chests below TaskIndex are marked finished.
            boxList[i].Init(i < SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex);
        }

        // Rewards are looked up with 1-based city and task numbers, so after the last task
        // TaskIndex + 1 is 4.
        List<DailyTaskBox> taskRewards = DailyTaskSetting.Instance.GetDailyTaskReward(SingletonBase<PlayerData>.Instance.MaxCityIndex + 1,
            SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex + 1);

        // Reward slots beyond the configured count are hidden.
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (i < taskRewards.Count)
            {
                rewardList[i].gameObject.SetActive(true);
                rewardList[i].Init((int)taskRewards[i].PropType, taskRewards[i].propCount, PanelType.None);
            }
            else
            {
                rewardList[i].gameObject.SetActive(false);
            }
        }

        List<PropType> propTypes = taskRewards.Select(n => n.PropType).ToList();
        List<int> propCounts = taskRewards.Select(n => n.propCount).ToList();
        // The arrays are cached here so that GetOnClick grants exactly what is shown.
        rewardTypeArr = propTypes.ConvertAll(s => (int)s).ToArray();
        rewardCountArr = propCounts.ToArray();

        progressText.text = curValue + "/" + targetCount;
        // The claim button and its red dot appear only while a task remains and its count has
        // reached the target. The refresh and go buttons are always hidden.
        btnGet.SetActive(!isFinish&&!(curValue<targetCount));
        getRedDot.Show(!isFinish&&!(curValue<targetCount));
        btnFinish.SetActive(isFinish);
        btnLock.SetActive(isFinish == false);
        btnRefresh.SetActive(false);
        btnGo.SetActive(false);
        // Once all tasks are finished, only finishGo stays visible.
        if (isFinish)
        {
            finishGo.SetActive(true);
            btnGet.SetActive(false);
            btnFinish.SetActive(false);
            btnLock.SetActive(false);
            btnRefresh.SetActive(false);
            btnGo.SetActive(false);
        }
        else
        {
            finishGo.SetActive(false);
        }
    }

    void TaskInfoChangeEvent(int taskId)
    {
        SetData();
    }

    public void CloseOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        base.OnCloseClick();
    }

    public override void Resume()
    {
        base.Resume();
        // Plays the landing animation on the chest at the current TaskIndex, advances TaskIndex,
        // makes the next chest hop if one exists and reports one completion to the task checks.
        // boxList is indexed with the unclamped TaskIndex, which must be below boxList.Count.
        boxList[SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex].PlayUpAnim();
        SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex++;
        if (SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex < boxList.Count)
        {
            boxList[SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex].PlayNextAnim();
        }
        SingletonBase<TaskCheckManager>.Instance.Check(TaskType.FinishAllDailyTask,1);
    }

    public void GetOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        int curIndex = Mathf.Clamp(SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex, 0, 2);
        int curId = SingletonBase<PlayerDailyTaskData>.Instance.GetTaskId(curIndex);
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.DailyQuest_GetReward,
            new string[]{ "ID", curId.ToString() });
        // Items are added right away. TaskIndex is not advanced here; Resume advances it.
        RewardPanel.Instance.InitData(rewardTypeArr, rewardCountArr);
        UIManager.Instance.ShowPanel(PanelType.RewardPanel);
        for (int i = 0; i < rewardTypeArr.Length; i++)
        {
            SingletonBase<PlayerData>.Instance.AddPropNum((PropType)rewardTypeArr[i], rewardCountArr[i]);
        }
    }

    public void GoOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        base.OnCloseClick();
    }

    public void RefreshOnClick()
    {
        int jewelNum = SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel);
        int needCount = Mathf.RoundToInt(5 * Mathf.Pow(2, SingletonBase<PlayerDailyTaskData>.Instance.RefreshCount - 1));
        // If the player is short on jewels, the jewel tips panel opens and nothing is charged.
        if (needCount > jewelNum)
        {
            TipsPanel.Instance.InitData(PropType.Jewel);
            UIManager.Instance.ShowPanel(PanelType.TipsPanel);
            return;
        }

        SingletonBase<PlayerData>.Instance.ReducePropNum(PropType.Jewel,needCount);
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        // RefreshTask rerolls before the count is incremented, and the higher count doubles the
        // next price.
        SingletonBase<DailyTaskCheckManager>.Instance.RefreshTask();
        SingletonBase<PlayerDailyTaskData>.Instance.RefreshCount++;
    }

}
