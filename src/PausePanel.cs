/*
 * Pause menu during a run. Show pauses the GameController, resets player input, syncs the music
 * and sound toggles to saved settings and fills the daily-task section. Hide resumes the game and
 * removes the toggle listeners. The task section reads the current task from PlayerDailyTaskData
 * and its rewards from DailyTaskSetting. It is refreshed from Init, from Show and on each
 * TaskInfoChange event subscribed in Init. A toggle change moves a slider knob, updates its label
 * and saves the setting.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PausePanel : BasePanel
{
    public Toggle musicToggle;
    public Toggle soundToggle;

    public Transform musicBtn;
    public Transform soundBtn;

    public TextMeshProUGUI musicText;
    public TextMeshProUGUI soundText;

    public List<RewardItem> rewardList = new List<RewardItem>();
    public ProgressBar progressBar;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI progressText;
    int[] rewardTypeArr;
    int[] rewardCountArr;

    public GameObject topContent;

    public GameObject topContentLock;

    public GameObject dailyTaskGo;
    public GameObject noDailyTaskGo;
    public TextMeshProUGUI tipsTaskTxt;
    public GameObject jingDuEff;
    public override void Init()
    {
        base.Init();

        SetData();
        jingDuEff.SetActive(false);

        SingletonBase<PlayerDailyTaskData>.Instance.TaskInfoChange += TaskInfoChangeEvent;
    }

    void SetData()
    {
        // Clamped to 0–2, so a TaskIndex above 2 after all tasks are done still reads the last
        // task's data.
        int index = Mathf.Clamp(SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex, 0, 2);

        int taskId = SingletonBase<PlayerDailyTaskData>.Instance.GetTaskId(index);

        int taskCount = SingletonBase<PlayerDailyTaskData>.Instance.GetTaskCount(index);
        int targetCount = SingletonBase<PlayerDailyTaskData>.Instance.GetTargetCount(index);

        // For the high-record task type, the description is formatted with the city name for the
        // task's scene index plus one. The target becomes the player's ScoreRecord instead of the
        // task's own target count.
        if (DailyTaskSetting.Instance.GetTaskType(taskId) == DailyTaskType.NewHighRecord)
        {
            descText.text = string.Format
            (
                DailyTaskSetting.Instance.GetDesc(taskId),
                SingletonBase<CityInfoData>.Instance.GetName(
                    SingletonBase<PlayerDailyTaskData>.Instance.GetSceneIndexById(taskId) +
                    1
                )
            );
            targetCount = SingletonBase<PlayerData>.Instance.ScoreRecord;
        }
        else
        {
            // Other descriptions put the target count wherever the letter N appears.
            descText.text = DailyTaskSetting.Instance.GetDesc(taskId).Replace("N", targetCount.ToString());
        }


        // Rewards are looked up with one-based city and task numbers, using the unclamped
        // TaskIndex.
        List<DailyTaskBox> rewardData =
            DailyTaskSetting.Instance.GetDailyTaskReward(SingletonBase<PlayerData>.Instance.MaxCityIndex+1, SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex+1);

        // Reward slots beyond the available reward data are hidden.
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (i < rewardData.Count)
            {
                rewardList[i].gameObject.SetActive(true);
                rewardList[i].Init((int) rewardData[i].PropType, rewardData[i].propCount,PanelType.None);
            }
            else
            {
                rewardList[i].gameObject.SetActive(false);
            }
        }

        // Float division for the bar; for example, 3 of 5 gives 0.6.
        progressBar.SetProgress((taskCount * 1.0f)/targetCount);

        progressText.text = taskCount + "/" + targetCount;
        
        // The progress effect shows only once the bar passes 10%.
        jingDuEff.SetActive(progressBar.GetCurProgress() > 0.1f);
    }

    private void TaskInfoChangeEvent(int taskId)
    {
        SetData();
    }
    
    public override void Show()
    {
        base.Show();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.PausePanelStart, null);
        // The top content appears once MaxCityIndex reaches 3; below that, the lock overlay shows
        // instead.
        topContent.SetActive(SingletonBase<PlayerData>.Instance.MaxCityIndex >= 3);
        topContentLock.SetActive(SingletonBase<PlayerData>.Instance.MaxCityIndex < 3);
        musicToggle.isOn = SingletonBase<PlayerSettingData>.Instance.MusicState;
        soundToggle.isOn = SingletonBase<PlayerSettingData>.Instance.SoundState;

        // A move time of 0 snaps the knobs into place without animation when the panel opens.
        SetPosition(musicBtn, musicText, SingletonBase<PlayerSettingData>.Instance.MusicState,0);
        SetPosition(soundBtn, soundText, SingletonBase<PlayerSettingData>.Instance.SoundState,0);

        // Listeners are added after isOn is set, so restoring the saved state plays no click sound
        // and saves nothing; Hide removes them, so each Show leaves exactly one.
        musicToggle.onValueChanged.AddListener(MusicOnValueChange);
        soundToggle.onValueChanged.AddListener(SoundOnValueChange);

        GameController.Instance.Pause();
        PlayerController.Instance.playerInputController.ResetInput();
        
        dailyTaskGo.SetActive(false);
        noDailyTaskGo.SetActive(false);

        // A TaskIndex past 2 is treated as all three daily tasks being finished.
        bool isAllTaskFinish = SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex > 2;

        // Daily tasks unlock from the third city on; once all three are done, only the message shows.
        if (SingletonBase<PlayerData>.Instance.MaxCityIndex + 1 < 3 || isAllTaskFinish)
        {
            noDailyTaskGo.SetActive(true);
            if (isAllTaskFinish)
            {
                tipsTaskTxt.text = "已完成所有每日任务";
            }
            else
            {
                tipsTaskTxt.text = "收复唐人街后解锁每日任务";
            }
        }
        else
        {
            // Reports the current run's rounded score to the high-record task check before SetData
            // reads progress.
            SingletonBase<DailyTaskCheckManager>.Instance.Check(DailyTaskType.NewHighRecord ,Mathf.RoundToInt(SingletonBase<GameData>.Instance.ScoreCount));
            SetData();
            dailyTaskGo.SetActive(true);
        }
    }

    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.PausePanelEnd, null);
        musicToggle.onValueChanged.RemoveAllListeners();
        soundToggle.onValueChanged.RemoveAllListeners();

        GameController.Instance.Resume();
        PlayerController.Instance.playerInputController.ResetInput();
    }

    void SetPosition(Transform btnTran,TextMeshProUGUI btnText,bool isOn,float moveTime = 0.3f)
    {
        // The knob sits at x = 65 when on and at x = -65 when off.
        float x = isOn ? 65 : -65;
        btnTran.DOLocalMoveX(x, moveTime).SetEase(Ease.OutQuart);
        btnText.text = isOn ? "开" : "关";
    }

    void MusicOnValueChange(bool isOn)
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        SetPosition(musicBtn, musicText, isOn);

        SingletonBase<PlayerSettingData>.Instance.MusicState = isOn;
        // Music volume is set to 100 or 0; the sound toggle only saves its state and changes no
        // volume.
        AudioManager.Instance.MusicVolume = isOn ? 100 : 0;

    }

    void SoundOnValueChange(bool isOn)
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        SetPosition(soundBtn, soundText, isOn);
        
        SingletonBase<PlayerSettingData>.Instance.SoundState = isOn;
    }

    public void CloseOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        OnCloseClick();
    }

    public void ContinueOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        OnCloseClick();
    }

    public void HomeOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        // Returns home: closes the pause panel, swaps the game UI for the score panel, then ends
        // the run through GameController.
        OnCloseClick();

        UIManager.Instance.HidePanel(PanelType.GameUIPanel);
        UIManager.Instance.ShowPanel(PanelType.ScorePanel);
        GameController.Instance.GameEnd();
    }
}
