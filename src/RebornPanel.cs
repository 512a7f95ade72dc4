/*
 * Runs a timed revive prompt after a run fails. Show resets the timer, loads the current role
 * model, shows the score gap to the next rank and works out the jewel price, then a one-second
 * tween sets countDown, which gates Update and all three click handlers. Update counts curTime
 * down from six seconds, drives the ring fill and digit, pulses the ring about once a second, and
 * reveals the jewel button at 3.5 seconds left while fewer than maxRebornTime paid revives have
 * been used. The player revives by video ad or by jewels; if the timer reaches zero, GameEnd
 * closes this panel and opens the score panel.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RebornPanel : BasePanel
{
    [Header("超人模型")]
    public ShowUIModel showUIModel;
    public RawImage modelImg;

    public Image circleImg;
    public TextMeshProUGUI countDownTxt;
    public TextMeshProUGUI descTxt;
    public Button costRebornBtn;
    public TextMeshProUGUI costBtnTxt;
    public GameObject circleImgBg;
    public UITweenData circleImgData;
    /// <summary>
    /// Seconds since the last ring pulse; Update pulses when it reaches 1, so seeding it with 0.3
    /// puts the first Update pulse about 0.7 seconds later.
    /// </summary>
    float circleTweenCD;
    public Image circleBgEff;
    /// <summary>
    /// Once rebornInfo.costRebornTime reaches this count, Update no longer reveals the jewel revive
    /// button.
    /// </summary>
    public const int maxRebornTime = 3;
    /// <summary>
    /// Caps the login-day multiplier of the jewel price and is also the base of its exponential
    /// growth.
    /// </summary>
    public const int maxLoginDay = 5;
    const int cost = 300;
    const int countDownTime = 6;
    float curTime = countDownTime;
    public TextMeshProUGUI jewelText;
    /// <summary>
    /// CheckNewDay runs here, before Show or OnCostRebornClick read loginTime and costRebornTime
    /// for the price.
    /// </summary>
    public override void Init()
    {
        base.Init();
        circleImgData = new UITweenData(circleImgBg.transform);
        SingletonBase<PlayerData>.Instance.playerData.rebornInfo.CheckNewDay();
        SingletonBase<PlayerData>.Instance.JewelChange += JewelChangeEvent;
    }

    void JewelChangeEvent(int num)
    {
        jewelText.text = num.ToString();
    }

    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.RebornPanelEnd);
    }

    public override void Show()
    {
        base.Show();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.RebornPanelStart);
        jewelText.text = SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel).ToString();
        showUIModel.LoadModel(SingletonBase<PlayerData>.Instance.CurRoleId, PanelType.RebornPanel);
        // Makes the pulse effect image invisible until PlayScoreBgTween fades it in.
        circleBgEff.color = new Color(255, 255, 255, 0);
        int totalScoreCount = Mathf.RoundToInt(SingletonBase<GameData>.Instance.ScoreCount);
        int recordScore = Mathf.RoundToInt(SingletonBase<PlayerData>.Instance.ScoreRecord);
        // The rank index uses the larger of this run's score and the saved record, so a weak run
        // still counts toward the best rank reached.
        int maxScore = Mathf.Max(totalScoreCount, recordScore);
        int curDan = SingletonBase<DanData>.Instance.GetDanIndex(maxScore);

        // A rank gap is shown only while the index is below the number of rank ids; otherwise the
        // description is cleared.
        if (curDan < SingletonBase<DanData>.Instance.GetIDList().Count)
        {
            // The gap is measured from this run's score, not from maxScore; for example a
            // next-rank score of 1000 and a run score of 640 show 360.
            int nextDanScore = SingletonBase<DanData>.Instance.GetScore(curDan + 1) - Mathf.RoundToInt(SingletonBase<GameData>.Instance.ScoreCount);
            descTxt.text = string.Format("还有 <color=#FFF6B5>{0}</color> 积分可以到达新段位！", nextDanScore);
        }
        else
        {
            descTxt.text = "";
        }
        // Hidden here so that Update can pop it in once 3.5 seconds or less remain.
        costRebornBtn.gameObject.SetActive(false);
        int loginTime = Mathf.Min(SingletonBase<PlayerData>.Instance.playerData.rebornInfo.loginTime, maxLoginDay);
        // Price is min(loginTime, 5) times round(5 ^ costRebornTime); for example loginTime 7 and
        // one earlier paid revive give 5 * 5 = 25, and loginTime 2 with two give 2 * 25 = 50.
        int cost = Mathf.RoundToInt(Mathf.Pow(maxLoginDay, SingletonBase<PlayerData>.Instance.playerData.rebornInfo.costRebornTime));
        costBtnTxt.text = (loginTime * cost).ToString();
        curTime = countDownTime;
        circleImg.fillAmount = 1;
        circleTweenCD = .3f;
        // One pulse plays now and one is scheduled at 0.9 seconds, before Update starts its own
        // pulses.
        Invoke(nameof(PlayScoreBgTween), .9f);
        PlayScoreBgTween();
        countDownTxt.text = countDownTime.ToString();
        // The tween of timeCount toward 0.2 serves only as a one-second delay; countDown turns
        // true on completion, so the timer and buttons stay inert during that second.
        DOTween.To(() =>
        {
            return timeCount;
        }, (a) =>
        {
            timeCount = a;
        }, .2f, 1f).OnComplete(() =>
        {
            countDown = true;
        });
    }

    bool countDown;

    float timeCount;

    /// <summary>
    /// 看广告复活
    /// </summary>
    public void OnAdRebornClick()
    {
        if (!countDown)
        {
            return;
        }
        // Clearing countDown blocks repeated clicks and freezes Update's countdown while the ad
        // plays.
        countDown = false;
        // The level is reported one-based, as CurCityIndex + 1.
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Reborn_ADClick, new string[2] { "Level", (SingletonBase<PlayerData>.Instance.CurCityIndex + 1).ToString() });
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoReborn, (isSuccess) =>
        {
            if (isSuccess)
            {
                RoadBase curRoad = CreateSectionManager.Instance.GetCurRoad();
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Reborn_AD, new string[4] { "Level", (SingletonBase<PlayerData>.Instance.CurCityIndex + 1).ToString(), "SectionID", curRoad.sectionId.ToString() });
                base.OnCloseClick();
                // When isOpenFreeToy is set, the revive waits until the GetRollChangePanel
                // callback runs.
                if (BuildSetting.Instance.isOpenFreeToy)
                {
                    UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel, () =>
                    {
                        PlayerController.Instance.Reborn();
                    });
                }
                else
                {
                    PlayerController.Instance.Reborn();
                }
            }
            else
            {
                // A failed or skipped ad resumes the countdown from where it stopped and unpauses
                // the game.
                countDown = true;
                SingletonBase<GameData>.Instance.IsPause = false;
            }
        });
    }

    /// <summary>
    /// 宝石复活
    /// </summary>
    public void OnCostRebornClick()
    {
        if (!countDown)
        {
            return;
        }
        countDown = false;
        // Same formula as Show, so the charge matches the label on the button.
        int loginTime = Mathf.Min(SingletonBase<PlayerData>.Instance.playerData.rebornInfo.loginTime, maxLoginDay);
        int cost = Mathf.RoundToInt(Mathf.Pow(maxLoginDay, SingletonBase<PlayerData>.Instance.playerData.rebornInfo.costRebornTime));
        int totalCost = loginTime * cost;
        int jewelCount = SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel);
        // When jewels are short, the outcome is left to TipsPanel through a callback instead of
        // charging here.
        if (totalCost > jewelCount)
        {
            TipsPanel.Instance.callBack += (isSuccess) =>
            {
                if (isSuccess)
                {
                    // The success branch revives and counts a paid revive, raising the next price
                    // fivefold, without deducting jewels in this method.
                    PlayerController.Instance.Reborn();
                    SingletonBase<PlayerData>.Instance.playerData.rebornInfo.costRebornTime += 1;
                    base.OnCloseClick();
                }
                else
                {
                    // If the tip is declined, the countdown restarts from six seconds and a ring
                    // pulse is scheduled 0.7 seconds later.
                    curTime = countDownTime;
                    circleImg.fillAmount = 1;
                    circleTweenCD = .3f;
                    countDownTxt.text = countDownTime.ToString();
                    countDown = true;
                    Invoke(nameof(PlayScoreBgTween), .7f);
                }
            };
            TipsPanel.Instance.InitData(PropType.Jewel);
            UIManager.Instance.ShowPanel(PanelType.TipsPanel);
            AudioManager.Instance.PlaySound(SoundName.ButtonClick);
            return;
        }
        // Jewels are deducted before the counter rises, so this revive is charged at the price
        // just shown.
        SingletonBase<PlayerData>.Instance.ReducePropNum(PropType.Jewel, totalCost);
        SingletonBase<PlayerData>.Instance.playerData.rebornInfo.costRebornTime += 1;
        PlayerController.Instance.Reborn();
        RoadBase curRoad = CreateSectionManager.Instance.GetCurRoad();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Level_Reborn_Money, new string[4] { "Level", (SingletonBase<PlayerData>.Instance.CurCityIndex + 1).ToString(), "SectionID", curRoad.sectionId.ToString() });
        base.OnCloseClick();
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
    }


    private void Update()
    {
        if (!countDown)
        {
            return;
        }
        curTime -= Time.deltaTime;
        circleTweenCD += Time.deltaTime;
        // Reveals the jewel button once, when 3.5 seconds or less remain and the paid-revive cap
        // is not reached; the activeSelf check stops it from replaying each frame.
        if (curTime <= 3.5f &&
            !costRebornBtn.gameObject.activeSelf && SingletonBase<PlayerData>.Instance.playerData.rebornInfo.costRebornTime < maxRebornTime)
        {
            // Pops the button in: from scale 0.5 up to 0.85 over 0.3 seconds, then settles at 0.75
            // over 0.1 seconds.
            costRebornBtn.transform.localScale = Vector2.one * .5f;
            costRebornBtn.gameObject.SetActive(true);
            Sequence seq = DOTween.Sequence();
            seq.Append(costRebornBtn.transform.DOScale(Vector2.one * .85f, .3f));
            seq.Append(costRebornBtn.transform.DOScale(Vector2.one * .75f, .1f));
        }
        if (curTime <= 0)
        {
            countDown = false;
            GameEnd();
        }
        else
        {
            // The cast truncates, so 5.4 seconds left shows 5.
            countDownTxt.text = ((int)curTime).ToString(); ;
            // Fill is the fraction of time left; 3 of 6 seconds gives 0.5.
            circleImg.fillAmount = curTime / (float)countDownTime;
        }
        if (circleTweenCD >= 1)
        {
            circleTweenCD = 0;
            PlayScoreBgTween();
        }
    }

    public void PlayScoreBgTween()
    {
        AudioManager.Instance.PlaySound(SoundName.CountDown);
        Sequence ScoreSequence = DOTween.Sequence();
        // Resetting to the original scale first makes each pulse start from the same size even if
        // an earlier one is still running.
        circleImgData.transform.localScale = circleImgData.oriLocalScale;
        // Scales up to 1.16, down to 0.95, then back to 1 of the original scale over 0.41 seconds,
        // while the effect image fades in for 0.23 seconds and out for 0.13.
        ScoreSequence.Append(circleImgData.transform.DOScale(circleImgData.oriLocalScale * 1.16f, .23f));
        ScoreSequence.Append(circleImgData.transform.DOScale(circleImgData.oriLocalScale * 0.95f, .12f));
        ScoreSequence.Append(circleImgData.transform.DOScale(circleImgData.oriLocalScale, .06f));
        circleBgEff.color = new Color(255, 255, 255, 0);
        Sequence fadeSeq = DOTween.Sequence();
        fadeSeq.Append(circleBgEff.DOFade(1f, .23f));
        fadeSeq.Append(circleBgEff.DOFade(0f, .13f));
    }

    /// <summary>
    /// Closes this panel, swaps the game UI for the score panel and ends the game in that order.
    /// </summary>
    void GameEnd()
    {
        base.OnCloseClick();
        UIManager.Instance.HidePanel(PanelType.GameUIPanel);
        UIManager.Instance.ShowPanel(PanelType.ScorePanel);
        MonoSingletonBase<GameController>.Instance.GameEnd();
    }

    /// <summary>
    /// Each tap skips one second, clamped at zero so the next Update reaches GameEnd.
    /// </summary>
    public void OnReduceCountDownClick()
    {
        if (!countDown)
        {
            return;
        }
        curTime -= 1;
        curTime = Mathf.Max(curTime, 0);
    }
}
