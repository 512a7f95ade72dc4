/*
 * Drives the end-of-run results screen: it turns the run's score, monster hits and energy into
 * saved records, rewards and staged counter animations. Init must run before Show, because
 * ShowTween reads the UITweenData objects that Init builds. Show saves the run's results and calls
 * ShowTween, which lays every widget on one growing time offset. ShowTween also works out how many
 * treasure boxes the hit total earns and chains follow-up panels (new dan, new treasure, cash
 * turntable or guide) while input is turned off. The energy multiplier button, the flying icons
 * and the home, free toy and turntable buttons act on the results after the screen is shown.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScorePanel : BasePanel
{
    /// <summary>
    /// Set to this panel in Init and never cleared, so other code reaches the most recently
    /// initialised score screen through it.
    /// </summary>
    public static ScorePanel Instance;

    // score
    public TextMeshProUGUI scoreMultipleText;
    public TextMeshProUGUI scoreRecordText;

    //能量
    public TextMeshProUGUI energyText;
    public TextMeshProUGUI crystalText;

    public Slider treasureSlider;
    public TextMeshProUGUI hitMonsterTxt;

    public ShowUIModel showUIModel;
    public RawImage modelImg;

    public TextMeshProUGUI treasureSliderTxt;

    public Image treasureImg;
    public UITweenData treasureImgData;

    public CanvasGroup titleImgCG;
    UITweenData titleImgTweenData;

    public CanvasGroup ScoreCG;
    public Transform ScoreArrow;

    UITweenData arrowTweenData;
    UITweenData scoreTweenData;

    public CanvasGroup energyCG;
    UITweenData energyTweenData;

    public CanvasGroup hitMonsterCG;
    UITweenData hitMonsterTweenData;

    public CanvasGroup treasureCG;


    public CanvasGroup homeBtnCG;

    public CanvasGroup highScoreCG;
    public UITweenData highScoreData;

    public Image titleImg;
    UITweenData titleImgData;

    /// <summary>
    /// Hit count that fills one box on the treasure slider. It is set in ShowTween before
    /// SetInitTween and SliderTween read it: the TreasureSetting value normally, or the whole
    /// accumulated hit total during the treasure guide.
    /// </summary>
    int tempAddBoxHitNum;


    public GameObject maxTipsBg;
    UITweenData tipData;

    public GameObject jingDuEff;
    public GameObject freeToyBtn;
    //转盘
    public GameObject cashTurnTableBtn;

    public CanvasGroup multRewardBtn;
    public TextMeshProUGUI multRewardTxt;
    public GameObject multRewardBtnLock;

    /// <summary>
    /// Energy earned this run, captured in ShowTween. The multiplier button scales this base.
    /// </summary>
    int curGetEnery = 0;

    private SpawnPool particlePool;

    /// <summary>
    /// Computed at the start of Show, before the score record is overwritten, and reset in Hide.
    /// While true, SliderTween does not open the treasure panel itself.
    /// </summary>
    bool isNewDan;

    /// <summary>
    /// Builds the tween data for every animated widget from its current transform. ShowTween uses
    /// each one's oriLocalPos and oriLocalScale as the resting pose it animates back to.
    /// </summary>
    public override void Init()
    {
        base.Init();
        Instance = this;

        if (particlePool == null)
        {
            particlePool = PoolManager.Pools["ParticlePool"];
        }

        // The free-toy red dot shows only while at least one free draw is available.
        SingletonMonoBehaviour<TrackPointMgr>.Instance
            .RegistTrackPoint(transform.Find("BtnFreeToy/RedDot").gameObject, TrackPointType.ScorePanelFreeToy, TrackPointType.None)
            .Show(SingletonBase<PlayerFreeToyData>.Instance.DrawCount > 0);

        tipData = new UITweenData(maxTipsBg.transform);

        titleImgTweenData = new UITweenData(titleImgCG.transform);

        scoreTweenData = new UITweenData(ScoreCG.transform);
        arrowTweenData = new UITweenData(ScoreArrow.transform);

        energyTweenData = new UITweenData(energyCG.transform);

        hitMonsterTweenData = new UITweenData(hitMonsterCG.transform);

        highScoreData = new UITweenData(highScoreCG.transform);

        titleImgData = new UITweenData(titleImg.transform);

        treasureImgData = new UITweenData(treasureImg.transform);
    }

    private void FirstEnterScorePanel()
    {
        MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.FirstEnterScorePanel);
        UIManager.Instance.SetGraphicRaycasterState(true);
    }

    private void SecondEnterScorePanel()
    {
        MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.SecondEnterScorePanel);
        UIManager.Instance.SetGraphicRaycasterState(true);
    }

    /// <summary>
    /// Compares the rounded run score with the rounded saved record. It returns false unless the
    /// run beats the record, and true only if the two scores fall in different dan indices. Show
    /// must call this before the record is replaced, or both scores would be equal.
    /// </summary>
    public bool IsNewDan()
    {
        int curScore = Mathf.RoundToInt(SingletonBase<GameData>.Instance.ScoreCount);
        int historyScore = Mathf.RoundToInt(SingletonBase<PlayerData>.Instance.ScoreRecord);
        // Equal scores count as no new dan. This also covers a run that only ties the record.
        if (curScore <= historyScore)
        {
            return false;
        }
        int curDanIndex = SingletonBase<DanData>.Instance.GetDanIndex(curScore);
        int historyDanIndex = SingletonBase<DanData>.Instance.GetDanIndex(historyScore);
        return curDanIndex != historyDanIndex;
    }

    /// <summary>
    /// Turns input back on, then picks a turntable panel. For the first five game ends while the
    /// feature is enabled it shows the lucky reward panel and counts it. From the sixth on it shows
    /// the go-to-turntable panel instead. When the feature is off, only the input is restored.
    /// </summary>
    private void HandleCashTurnTable()
    {
        UIManager.Instance.SetGraphicRaycasterState(true);
        if (SingletonBase<PlayerCashTurnTableData>.Instance.GameEndCount < 5)
        {
            if (BuildSetting.Instance.isOpenCashTurnTable)
            {
                UIManager.Instance.ShowPanel(PanelType.CashLuckyRewardPanel, () => { });
                // The counter only advances when the panel is actually shown, so disabled builds
                // never use up the five lucky-reward showings.
                SingletonBase<PlayerCashTurnTableData>.Instance.GameEndCount += 1;
            }
        }
        else
        {
            if (BuildSetting.Instance.isOpenCashTurnTable)
            {
                UIManager.Instance.ShowPanel(PanelType.GoCashTurnTablePanel, () => { });
            }
        }
    }

    /// <summary>
    /// Order matters here. isNewDan and ShowTween both read the old ScoreRecord, and only after
    /// that is the record replaced. Moving the record update above ShowTween would hide the
    /// high-score badge and make every run look like no new dan.
    /// </summary>
    public override void Show()
    {
        base.Show();
        // Both extra buttons stay hidden while the main-page guide is active or the feature is off
        // in the build settings.
        if (SingletonBase<PlayerGuideData>.Instance.IsMainPageStart || !BuildSetting.Instance.isOpenFreeToy)
        {
            freeToyBtn.SetActive(false);
        }
        else
        {
            freeToyBtn.SetActive(true);
        }

        if (SingletonBase<PlayerGuideData>.Instance.IsMainPageStart || !BuildSetting.Instance.isOpenCashTurnTable)
        {
            cashTurnTableBtn.SetActive(false);
        }
        else
        {
            cashTurnTableBtn.SetActive(true);
        }

        isNewDan = IsNewDan();

        SingletonBase<GameData>.Instance.CheckRoleAddition();
        jingDuEff.SetActive(false);

        tipData.transform.localScale = Vector2.zero;

        //结算界面视频广告 间隔60S
        if ((System.DateTime.Now - SingletonBase<PlayerData>.Instance.LastSceneVideoADTime).TotalSeconds > 60)
        {
            // The scene video ad is throttled to once per 60 seconds using the saved timestamp.
            // The ScorePanelStart spot below is requested on every show.
            SingletonBase<PlayerData>.Instance.LastSceneVideoADTime = System.DateTime.Now;
            MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneScorePanel);
        }
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ScorePanelStart);

        // The game counter is incremented first, so the first results screen ever reads 1 and the
        // second reads 2. Each of those sends its one-time guide event.
        SingletonBase<PlayerData>.Instance.GameCount += 1;
        switch (SingletonBase<PlayerData>.Instance.GameCount)
        {
            case 1:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Guide, "Name", "第一次结算");
                break;
            case 2:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Guide, "Name", "第二次结算");
                break;
        }
        // The city index is zero-based, so it is sent as a one-based level: index 0 is reported as
        // "1".
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Settlement, "Level", (SingletonBase<PlayerData>.Instance.CurCityIndex + 1).ToString());

        ShowTween();

        scoreMultipleText.text = "x" + SingletonBase<PlayerData>.Instance.ScoreMultiple;

        // The score text starts at "0". The count-up tween scheduled in ShowTween later overwrites
        // it with the real score.
        scoreRecordText.text = "0";
        //记录历史最高
        if (SingletonBase<GameData>.Instance.ScoreCount > SingletonBase<PlayerData>.Instance.ScoreRecord)
        {
            // The record is stored rounded, the same way IsNewDan and ShowTween round the run
            // score.
            SingletonBase<PlayerData>.Instance.ScoreRecord = Mathf.RoundToInt(SingletonBase<GameData>.Instance.ScoreCount);
            //成就检测
            SingletonBase<AchievementCheckManager>.Instance.Check(AchievementType.HistoryScore, Mathf.RoundToInt(SingletonBase<GameData>.Instance.ScoreCount));
        }
        energyText.text = SingletonBase<GameData>.Instance.EnergyCount.ToString();
        crystalText.text = "0";
        //获得道具
        SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Energy, SingletonBase<GameData>.Instance.EnergyCount);
        if (showUIModel != null)
        {
            showUIModel.LoadModel(SingletonBase<PlayerData>.Instance.CurRoleId, PanelType.ScorePanel);
        }
        titleImgCG.alpha = 0;
        titleImgCG.DOFade(1, 0.6f);
        SingletonBase<GameData>.Instance.CheckTask();
        MainLinePage.Instance.PageChangeRefresh();
        AudioManager.Instance.PlaySound(SoundName.WinMusic);
    }

    private void ShowNewTreasurePanel()
    {
        UIManager.Instance.ShowPanel(PanelType.NewTreasurePanel);
    }

    /// <summary>
    /// Every widget is scheduled by one running offset, time. With no new record, the hit row
    /// starts at 1.2 s, energy at 1.3 s, the treasure bar at 1.7 s, the multiplier button at 1.8 s
    /// and the home button at 3.0 s. A new record inserts a 0.85 s badge step, which pushes these
    /// to 2.05, 2.15, 2.55, 2.65 and 3.85 s.
    /// </summary>
    private void ShowTween()
    {
        Debug.LogWarning("ScorePanel ShowTween");
        float time = 0f;
        float delayTime = 0.35f;
        titleImgCG.alpha = delayTime;
        titleImgCG.transform.localScale = new Vector2(0f, 1f);
        titleImgCG.transform.DOScale(new Vector2(1, 1f), 0.3f).SetEase(Ease.InQuad).SetDelay(delayTime);
        titleImgCG.DOFade(1, 0.28f).SetDelay(delayTime);

        //图片缩放动画
        titleImgData.transform.localScale = Vector2.zero;
        titleImgData.transform.DOScale(titleImgData.oriLocalScale, 0.3f).SetEase(Ease.InOutBack).SetDelay(delayTime);

        // Title and title image run from about 0.35 s to 0.65 s. The score row waits until 0.95 s.
        time += 0.95f;

        ScoreCG.alpha = 0;
        ScoreCG.transform.localPosition = new Vector2(scoreTweenData.oriLocalPos.x, scoreTweenData.oriLocalPos.y - 30);
        ScoreCG.DOFade(1, 0.4f).SetDelay(time);

        // The score is captured now, so the later count-up uses this value even if GameData
        // changes before the tween fires.
        int score = Mathf.RoundToInt(SingletonBase<GameData>.Instance.ScoreCount);

        Sequence scoreSeq = DOTween.Sequence();
        scoreSeq.Append(ScoreCG.transform.DOLocalMoveY(scoreTweenData.oriLocalPos.y + 15, 0.35f).SetEase(Ease.InQuad));
        scoreSeq.Append(ScoreCG.transform.DOLocalMoveY(scoreTweenData.oriLocalPos.y, 0.15f).SetEase(Ease.InQuad));
        // The numeric count-up from 0 to the score begins only after the row's rise and settle
        // (0.35 s plus 0.15 s) have finished.
        scoreSeq.SetDelay(time).OnComplete(() =>
        {
            DOTween.To(value =>
            {
                scoreRecordText.text = ((int)value).ToString();
            }, 0, score, 0.5f);
        });

        highScoreCG.alpha = 0;
        highScoreData.transform.localScale = Vector2.one * 2.5f;
        // ScoreRecord still holds the previous best at this point, because Show updates it after
        // ShowTween returns. The badge shrinks from 2.5x scale to 1 while fading in.
        if (SingletonBase<GameData>.Instance.ScoreCount > SingletonBase<PlayerData>.Instance.ScoreRecord)
        {
            time += 0.5f;
            highScoreCG.transform.DOScale(1, 0.35f).SetEase(Ease.InOutCirc).SetDelay(time);
            highScoreCG.DOFade(1, 0.35f).SetDelay(time);
            time += 0.35f;
        }

        ScoreArrow.transform.localScale = new Vector2(arrowTweenData.oriLocalScale.x, arrowTweenData.oriLocalScale.y);

        Sequence arrowSeq = DOTween.Sequence();
        arrowSeq.Append(ScoreArrow.transform.DOScale(arrowTweenData.oriLocalScale * 1.28f, 0.3f).SetEase(Ease.InOutBack));
        arrowSeq.Append(ScoreArrow.transform.DOScale(arrowTweenData.oriLocalScale, 0.21f).SetEase(Ease.InOutBack));
        // The arrow pulse starts 0.1 s after the score block, or after the high-score badge when
        // there is one.
        arrowSeq.SetDelay(time + 0.1f);

        time += 0.25f;

        hitMonsterCG.alpha = 0;
        hitMonsterCG.transform.localPosition = new Vector2(hitMonsterTweenData.oriLocalPos.x, hitMonsterTweenData.oriLocalPos.y - 30);
        hitMonsterTxt.text = "0";
        hitMonsterCG.DOFade(1, 0.4f).SetDelay(time);

        Sequence hitMonsterSeq = DOTween.Sequence();
        int hitMonsterCount = SingletonBase<GameData>.Instance.HitMonster;
        // The count-up is attached with OnStepComplete, so it starts when the sequence completes,
        // after both moves, not at the end of the first rise.
        hitMonsterSeq.Append(hitMonsterCG.transform.DOLocalMoveY(hitMonsterTweenData.oriLocalPos.y + 15, 0.35f).SetEase(Ease.InQuad)).OnStepComplete(() =>
        {
            DOTween.To(value =>
            {
                hitMonsterTxt.text = ((int)value).ToString();
            }, 0, hitMonsterCount, 0.5f);
        });
        hitMonsterSeq.Append(hitMonsterCG.transform.DOLocalMoveY(hitMonsterTweenData.oriLocalPos.y, 0.15f).SetEase(Ease.InQuad));
        hitMonsterSeq.SetDelay(time);

        time += 0.1f;

        energyCG.alpha = 0;
        energyCG.transform.localPosition = new Vector2(energyTweenData.oriLocalPos.x, energyTweenData.oriLocalPos.y - 30);
        energyText.text = "0";
        energyCG.DOFade(1, 0.4f).SetDelay(time);

        Sequence energySeq = DOTween.Sequence();
        int engryCount = SingletonBase<GameData>.Instance.EnergyCount;
        energySeq.Append(energyCG.transform.DOLocalMoveY(energyTweenData.oriLocalPos.y + 15, 0.35f).SetEase(Ease.InQuad)).OnStepComplete(() =>
        {
            DOTween.To(value =>
            {
                energyText.text = ((int)value).ToString();
            }, 0, engryCount, 0.5f);
        });
        energySeq.Append(energyCG.transform.DOLocalMoveY(energyTweenData.oriLocalPos.y, 0.15f).SetEase(Ease.InQuad));
        energySeq.SetDelay(time);

        time += 0.4f;

        // Treasure boxes come from accumulated hits. The saved remainder plus this run's hits is
        // divided by the box threshold. For example, with a threshold of 50, a saved 30 and 45 new
        // hits, monsterHit is 75, one box is earned and 25 is saved back.
        int treasureHitNum = TreasureSetting.Instance.hitMonster;

        int curHitMonster = SingletonBase<GameData>.Instance.HitMonster;

        int hisHitMonster = SingletonBase<PlayerData>.Instance.GetHitMonsterNum();

        int monsterHit = SingletonBase<PlayerData>.Instance.GetHitMonsterNum() + curHitMonster;
        if (SingletonBase<PlayerGuideData>.Instance.IsEnterTreasure)
        {
            //强制给第一个宝箱
            tempAddBoxHitNum = monsterHit;
            // During the treasure guide exactly one box is granted here, and the slider's box size
            // becomes the whole hit total, so the bar fills completely. The regular loop below is
            // skipped in this case.
            MonoSingletonBase<TreasureMgr>.Instance.AddTreasure(1);
        }
        else
        {
            tempAddBoxHitNum = TreasureSetting.Instance.hitMonster;
        }

        // This count uses the real threshold even in the guide case. It decides which panel chain
        // runs and whether the box-shake animation plays.
        int addTreasureCount = monsterHit / treasureHitNum;

        // Only the remainder is kept as progress toward the next box, so hits beyond whole boxes
        // carry over to later runs.
        SingletonBase<PlayerData>.Instance.HitMonster = monsterHit % treasureHitNum;
        if (!SingletonBase<PlayerGuideData>.Instance.IsEnterTreasure)
        {
            for (int i = 0; i < addTreasureCount; i++)
            {
                //限制宝箱上限
                int addTreasureNum = MonoSingletonBase<TreasureMgr>.Instance.AddTreasure(1);
                // A negative result from AddTreasure means the box cap is reached. The max-tips
                // popup pops to 1.25x and settles, and any remaining boxes are dropped.
                if (addTreasureNum < 0)
                {
                    tipData.transform.localScale = Vector2.zero;
                    tipData.transform.DOScale(tipData.oriLocalScale * 1.25f, 0.15f).SetDelay(time + 0.2f);

                    tipData.transform.DOScale(tipData.oriLocalScale, 0.15f).SetDelay(0.35f + time);
                    break;
                }

                //每日任务检测
                SingletonBase<DailyTaskCheckManager>.Instance.Check(DailyTaskType.ColletTreasure, 1);
            }
        }
        // Input stays off while the new dan panel, then the treasure panel, then the turntable are
        // opened in a chain. isNewDan keeps SliderTween from opening the treasure panel as well
        // until this screen hides.
        if (isNewDan && !SingletonBase<PlayerGuideData>.Instance.IsMainPageStart)
        {
            //禁止交互
            UIManager.Instance.SetGraphicRaycasterState(false);
            // After 2.2 s the chain opens the new dan panel. When it closes, the treasure panel
            // opens if boxes were earned, then the turntable. The active check skips the chain if
            // the screen was left during the wait.
            Sequence newDanSequence = DOTween.Sequence();
            newDanSequence.AppendInterval(2.2f);
            newDanSequence.AppendCallback(() =>
            {
                if (gameObject.activeInHierarchy)
                {
                    UIManager.Instance.ShowPanel(PanelType.NewDanPanel, () =>
                    {
                        if (addTreasureCount > 0)
                        {
                            UIManager.Instance.ShowPanel(PanelType.NewTreasurePanel, () =>
                            {
                                ShowCashTurnTablePanel();
                            });
                        }
                        else
                        {
                            ShowCashTurnTablePanel();
                        }

                    });
                }
            });
        }
        else if (!isNewDan && addTreasureCount < 1 && !SingletonBase<PlayerGuideData>.Instance.IsMainPageStart)
        {
            //禁止交互
            UIManager.Instance.SetGraphicRaycasterState(false);
            // Runs when there is no new dan and no box, so no panel follows the slider.
            // HandleCashTurnTable turns input back on after 2 s.
            Invoke("HandleCashTurnTable", 2f);
        }

        // Covers the main-page guide after the first game. Input is blocked, and when no box was
        // earned the second guide step opens after 3 s and restores input.
        if (!SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame && SingletonBase<PlayerGuideData>.Instance.IsMainPageStart)
        {
            //禁止交互
            UIManager.Instance.SetGraphicRaycasterState(false);
            if (addTreasureCount < 1)
            {
                Invoke("SecondEnterScorePanel", 3f);
            }
        }

        // The slider first shows the saved progress before this run (hisHitMonster out of the box
        // size). The treasure row's fade-in completion then animates it toward the new total.
        SetInitTween(hisHitMonster);
        treasureCG.alpha = 0;
        treasureCG.DOFade(1, 0.4f).SetDelay(time).OnComplete(() =>
        {
            if (!jingDuEff.activeSelf)
            {
                // The progress effect switches on once the bar passes 13 percent. It is only ever
                // turned on here, and Show switches it off.
                jingDuEff.SetActive(treasureSlider.value > 0.13f);

            }
            SliderTween(monsterHit, hisHitMonster);
        });

        multRewardBtn.gameObject.SetActive(true);
        curGetEnery = SingletonBase<GameData>.Instance.EnergyCount;
        time += 0.1f;

        //按钮多倍奖励
        multRewardBtn.alpha = 0;
        // The label shows the multiplier from GetMultRewardTimes for this run's energy, for
        // example 5 for 200 energy.
        multRewardTxt.text = GetMultRewardTimes(curGetEnery) + "倍奖励";
        multRewardBtn.DOFade(1, 0.3f).SetDelay(time);
        //结算宝箱
        if (addTreasureCount > 0)
        {
            //位置缩放重置
            treasureImgData.transform.localPosition = new Vector2(treasureImgData.oriLocalPos.x, treasureImgData.oriLocalPos.y);
            treasureImgData.transform.localScale = new Vector2(treasureImgData.oriLocalScale.x, treasureImgData.oriLocalScale.y);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(treasureImg.transform.DOScale(Vector2.one * 1.1f, 0.3f).SetEase(Ease.InOutBack));
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, 13), 0.26f)).SetEase(Ease.OutQuad);
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, -13), 0.38f)).SetEase(Ease.InOutQuad);
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.18f));
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, 13), 0.26f)).SetEase(Ease.OutQuad);
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, -13), 0.38f)).SetEase(Ease.InOutQuad);
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.18f));
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, 13), 0.28f)).SetEase(Ease.OutQuad);
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, -13), 0.4f)).SetEase(Ease.InOutQuad);
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, 13), 0.28f)).SetEase(Ease.OutQuad);
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, -13), 0.4f)).SetEase(Ease.InOutQuad);
            sequence.Append(treasureImg.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f)).SetEase(Ease.InOutBack);
            sequence.Append(treasureImg.transform.DOScale(treasureImgData.GetOriScale(), 0.25f).SetEase(Ease.InOutBack));
            // The shake starts 0.6 s before the current offset, overlapping the treasure bar fill.
            // It grows the box, rocks it between +13 and -13 degrees four times, then scales it
            // back.
            sequence.SetDelay(time - 0.6f);
        }
        // The home button cannot be clicked until its fade-in finishes, which stops players from
        // leaving mid-animation.
        homeBtnCG.blocksRaycasts = false;
        time += 1.2f;
        homeBtnCG.alpha = 0;
        homeBtnCG.DOFade(1, 0.4f).SetDelay(time).OnComplete(() =>
        {
            homeBtnCG.blocksRaycasts = true;
        });
    }

    /// <summary>
    /// The turntable step at the end of the dan and treasure chains. It does nothing during the
    /// main-page guide or when the feature is off.
    /// </summary>
    private void ShowCashTurnTablePanel()
    {
        if (!SingletonBase<PlayerGuideData>.Instance.IsMainPageStart && BuildSetting.Instance.isOpenCashTurnTable)
        {
            HandleCashTurnTable();
        }
    }

    /// <summary>
    /// Low energy earns a larger multiplier. Below 300 gives 5, 300 through 500 inclusive gives 3,
    /// and above 500 gives 2. Zero or negative values also give 5.
    /// </summary>
    int GetMultRewardTimes(int enery)
    {
        if (enery < 300)
        {
            return 5;
        }
        else if (enery >= 300 && enery <= 500)
        {
            return 3;
        }
        return 2;
    }

    /// <summary>
    /// Set while a multiplier video ad is pending, so repeated taps cannot request a second ad.
    /// </summary>
    bool isClickMult = false;
    int tempAddCount = 0;
    bool treasureTweenFinish = false;

    public void OnMultBtnClick()
    {
        if (isClickMult)
        {
            return;
        }
        isClickMult = true;
        int times = GetMultRewardTimes(curGetEnery);
        int count = curGetEnery * times;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_MultipleAward_Click, "Count", times.ToString());
        //看视频
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoScoreMultReward, (isSuccess) =>
        {
            // The guard is released on both success and failure, so a failed ad can be retried. A
            // successful one hides the button until the next ShowTween turns it back on.
            isClickMult = false;
            if (isSuccess)
            {
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_MultipleAward_Finish, "Count", times.ToString());
                PlayFlyItemAnim(PropType.Energy, multRewardBtn.transform.position, energyText.transform.position, 8);
                DOTween.To(value =>
                {
                    energyText.text = ((int)value).ToString();
                }, curGetEnery, count, 0.5f).SetDelay(0.3f);
                // Show already granted the base energy once, so only (times - 1) multiples are
                // added. For example, 200 energy at x5 adds 800, for 1000 in total, which matches
                // the counter's target.
                SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Energy, curGetEnery * (times - 1));
                multRewardBtn.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Spawns count icons from the particle pool near startPos. Each grows to 0.8 scale over 0.2 to
    /// 0.25 s, then flies to endPos in 0.32 s. Starts are staggered by 0.1 s, so with the default 8
    /// icons the last one starts 0.7 s after the first.
    /// </summary>
    public void PlayFlyItemAnim(PropType proType, Vector3 startPos, Vector3 endPos, int count = 8)
    {
        float moveRange = 50;//装换范围
        float delayTime = 0;

        for (int i = 0; i < count; i++)
        {
            FlyItem flyItem = particlePool.Spawn("FlyItem").GetComponent<FlyItem>();
            flyItem.SetIcon(proType);

            flyItem.transform.SetParent(this.transform.parent);
            // Each icon starts at a random offset of up to 50 units on x and y, so the icons do
            // not stack on one point.
            Vector3 startPosTemp = startPos + new Vector3(Random.Range(-moveRange, moveRange), Random.Range(-moveRange, moveRange), 0);
            flyItem.transform.position = startPosTemp;
            flyItem.transform.localScale = Vector3.zero;

            Sequence sequence = DOTween.Sequence();
            sequence.Append(flyItem.transform.DOScale(0.8f, Random.Range(0.2f, 0.25f)));
            sequence.Append(flyItem.transform.DOMove(endPos, 0.32f).SetEase(Ease.OutQuad));

            // Finished icons go back to the pool and under the pool's transform, so the next spawn
            // reuses them.
            sequence.OnComplete(() =>
            {
                particlePool.Despawn(flyItem.transform);
                flyItem.transform.SetParent(particlePool.transform);
            }).SetDelay(delayTime);
            delayTime += 0.1f;
        }

    }

    /// <summary>
    /// Shows the starting progress as initValue out of the box size and sets the bar to that
    /// fraction. It relies on tempAddBoxHitNum having been set earlier in ShowTween.
    /// </summary>
    void SetInitTween(int initValue = -1)
    {
        int treasureHitNum = tempAddBoxHitNum;
        treasureSliderTxt.text = initValue + "/" + treasureHitNum;
        treasureSlider.value = initValue * 1f / treasureHitNum * 1f;
        treasureTweenFinish = false;
    }

    /// <summary>
    /// Animates the bar from initValue to addCount, capped at one full box. For example, with a
    /// saved 30, a total of 75 and a box size of 50, it runs from 30 to 50. On completion the total
    /// minus the box size is 25, which is not negative, so the treasure panel opens. With a total
    /// of 40 the bar stops at 40 and nothing opens.
    /// </summary>
    void SliderTween(int addCount, int initValue = -1)
    {
        int treasureHitNum = tempAddBoxHitNum;
        int tempAddCount = System.Math.Min(addCount, treasureHitNum);
        float time = 0.6f;

        int from = 0;

        // A zero or the default -1 both start the bar from empty.
        if (initValue > 0)
        {
            treasureSliderTxt.text = initValue + "/" + treasureHitNum;
            treasureSlider.value = initValue * 1f / treasureHitNum * 1f;
            from = initValue;
        }
        else
        {
            treasureSliderTxt.text = "0" + "/" + treasureHitNum;
            treasureSlider.value = 0;
        }
        DOTween.To(value =>
        {
            treasureSliderTxt.text = ((int)value).ToString() + "/" + treasureHitNum;
            treasureSlider.value = value / treasureHitNum;
        }, from, tempAddCount, time).OnUpdate(() =>
        {
            if (!jingDuEff.activeSelf)
            {
                jingDuEff.SetActive(treasureSlider.value > 0.13f);
            }
        }).OnComplete(() =>
        {
            // A non-negative difference means the total reached at least one full box. In the
            // guide case the box size equals the total, so the difference is exactly zero and the
            // panel still opens.
            addCount -= treasureHitNum;
            tempAddCount = addCount;
            // The panel opens only while this screen is still active and no dan chain is running.
            // When a new dan was reached, that chain opens the treasure panel itself.
            if (addCount >= 0 && gameObject.activeInHierarchy && !isNewDan)
            {
                UIManager.Instance.ShowPanel(PanelType.NewTreasurePanel, () =>
                {
                    ShowCashTurnTablePanel();
                });
            }
        });
    }

    public override void Resume()
    {
        base.Resume();
    }

    /// <summary>
    /// Clears the run's GameData before swapping to the home panel, so the next run starts from
    /// fresh counters.
    /// </summary>
    public void HomeOnClick()
    {
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ScorePanelEnd);
        SingletonBase<GameData>.Instance.Reset();
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        UIManager.Instance.HidePanel(PanelType.ScorePanel);
        UIManager.Instance.ShowPanel(PanelType.HomePanel);
    }

    public void OnFreeToyClick()
    {
        //开启 免费玩具界面
        UIManager.Instance.ShowPanel(PanelType.FreeToyPanel);
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ScorePanelEnd);
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_FreeToy, "State", "结算界面");
    }
    //转盘
    public void OnBtnCashTurnTable()
    {
        //开启 转盘界面
        UIManager.Instance.ShowPanel(PanelType.CashTurnTablePanel);
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ScorePanelEnd);
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Turntable, "State", "结算界面");
    }


    /// <summary>
    /// Clearing isNewDan keeps a late SliderTween completion from being held back by a previous
    /// run's state. The role model loaded in Show is unloaded here.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        isNewDan = false;
        if (showUIModel != null)
        {
            showUIModel.UnLoadModel();
        }
    }

}
