/*
 * Drives the in-run heads-up display: it shows score, energy, monster-hit and multiplier counters,
 * power-up countdown bars, a combo counter, and pop-up title and record banners, all animated with
 * DOTween. GameData events call into the panel to refresh the counters. Power-up code calls the
 * public countdown methods to place and fill the bars. LateUpdate polls for a new high score or a
 * finished task and runs the combo timer. Init must run before Show, LateUpdate or any event
 * handler, because they all tween back to rest values held in the UITweenData objects that Init
 * creates.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The panel is a single on-screen HUD; Init stores it in the static Instance so other gameplay
/// code can reach it without a reference.
/// </summary>
public class GameUIPanel : BasePanel {

    /// <summary>
    /// Assigned in Init, so it stays null until the panel has been initialised.
    /// </summary>
    public static GameUIPanel Instance;
    public GameObject BtnPause;
    public TextMeshProUGUI scoreMultipleText;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI energyText;
    public TextMeshProUGUI monsterText;
    public ImageFillAmount sheildFillAmount;
    public ImageFillAmount magnetFillAmount;
    public ImageFillAmount aircraftFillAmount;
    public ImageFillAmount doublecoinFillAmount;
    public ImageFillAmount doublescoreFillAmount;
    public RectTransform propContent;
    public CanvasGroup ScoreCG;
    public Transform ScoreArrow;
    /// <summary>
    /// The UITweenData fields hold the rest positions, scales and angles that the tweens in this
    /// class start from or return to.
    /// </summary>
    private UITweenData arrowTweenData;
    private UITweenData scoreTweenData;

    /// <summary>
    /// Holds the transforms of the countdown bars now on screen. A bar's index in this list decides
    /// its horizontal slot, so removing one shifts the later bars left.
    /// </summary>
    private List<Transform> propCountDownList = new List<Transform>();
    public Transform monsterIcon;
    public Transform energyIcon;
    private UITweenData scoreTextData;
    private UITweenData monsterIconData;
    private UITweenData energyIconData;

    public Image flyImg;
    public UITweenData flyImgData;
    /// <summary>
    /// Last multiplier seen by ScoreMultipleChange. It starts at 0, so the first positive value
    /// always plays the grow animation.
    /// </summary>
    private int preScoreMultiple;
    public CanvasGroup popImgCG;
    public Image popImg;

    /// <summary>
    /// Sprite names looked up in the UI atlas; every third combo hit picks one of them at random.
    /// </summary>
    public List<string> PopImgs = new List<string> { "zi-pa", "zi-pada", "zi-peng", "zi-ha", "zi-hei" };
    private UITweenData popCGData;

    public GameObject recordContent;
    public UITweenData recordContentData;
    public Image playerIcon;
    public TextMeshProUGUI recordTxt;

    public GameObject energyIconEff;
    public GameObject freeRebornItem;
    public TextMeshProUGUI freeRebornTxt;

    [Header("标题动效")]
    public GameObject TitleContent;
    private UITweenData titleData;
    public Image bg_R_R1;
    private UITweenData bg_R_R1_Data;
    public Image bg_Y_L2;
    private UITweenData bg_Y_L2_Data;
    public Image bg_Y_L1;
    private UITweenData bg_Y_L1_Data;
    public Image bg_R_R2;
    private UITweenData bg_R_R2_Data;
    public Image bg_Y_R3;
    private UITweenData bg_Y_R3_Data;
    public CanvasGroup HighScoreGo;
    private UITweenData HightScoreData;
    public CanvasGroup SpeedGo;
    private UITweenData SpeedData;
    public CanvasGroup TreasureGo;
    public Image treasureIcon;
    private UITweenData TreasureData;
    public CanvasGroup TaskGo;
    private UITweenData TaskGoData;
    public TextMeshProUGUI taskTipsTxt;
    public CanvasGroup StartGo;
    private UITweenData StartData;
    public GameObject titleEff;
    private int treasureId;
    /// <summary>
    /// Stops title pop-ups from overlapping. PlayTipsAnim sets it, and the selected title's
    /// fade-out completion clears it.
    /// </summary>
    private bool isPlayingTipsAnim;

    public CanvasGroup doubleHitGo;
    public TextMeshProUGUI doubleHitTxt;
    private UITweenData doubleHitData;
    /// <summary>
    /// Seconds left in the current combo window. HitMonsterChange refills it to doubleHitDur, and
    /// LateUpdate counts it down.
    /// </summary>
    private float curDoubleHitDur;
    /// <summary>
    /// Hits in the current combo. LateUpdate resets it to 0 once the window runs out.
    /// </summary>
    private int doubleHitNum;
    /// <summary>
    /// Counted in frames, not seconds: LateUpdate adds 1 per frame.
    /// </summary>
    private float curCheckTipCD;
    private bool isShowHighScoreTips;
    private bool isTaskFinish;
    private bool isShowTaskTips;

    /// <summary>
    /// The changed count is not used; the refresh reads the current count from GameData.
    /// </summary>
    private void FreeRebornChange(int num) {
        RefreshFreeReborn();
    }

    /// <summary>
    /// Shows the free-revive item only when the count is above zero and writes the count into its
    /// label, for example a count of 2 gives the label text ending in "X2".
    /// </summary>
    private void RefreshFreeReborn() {
        int freeRebornCount = SingletonBase<GameData>.Instance.FreeRebornCount;
        freeRebornItem.gameObject.SetActive(freeRebornCount > 0);
        freeRebornTxt.text = "复活 X" + freeRebornCount;
    }

    /// <summary>
    /// Show calls this after 1.5 seconds and also every second from the start. Each call returns
    /// until the run score reaches 65, and then plays the slide once.
    /// </summary>
    public void PlayRecordAnim() {

        // Below 65 points, or while IsUnlockTreasure is true, the method returns and the repeating
        // invoke keeps polling.
        if (SingletonBase<GameData>.Instance.ScoreCount < 65 || SingletonBase<PlayerGuideData>.Instance.IsUnlockTreasure) {
            return;
        }

        recordTxt.text = SingletonBase<PlayerData>.Instance.ScoreRecord.ToString();
        recordContentData.transform.gameObject.SetActive(true);
        playerIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, SingletonBase<ModelData>.Instance
           .GetPlayerIcon(SingletonBase<PlayerData>.Instance.CurRoleId));
        // The banner starts 400 units right of its rest anchor. It slides in over 0.35 s, holds
        // for 1.5 s, then slides 400 to the right over 0.35 s, about 2.2 s in all.
        recordContentData.rtTrasform.anchoredPosition = new Vector2(recordContentData.GetOriAnchorPos().x + 400, recordContentData.GetOriAnchorPos().y);
        Sequence sequence = DOTween.Sequence();

        sequence.Append(DOTween.To(() => recordContentData.rtTrasform.anchoredPosition, value => recordContentData.rtTrasform.anchoredPosition = value,
         recordContentData.GetOriAnchorPos(), 0.35f));
        sequence.AppendInterval(1.5f);
        sequence.Append(DOTween.To(() => recordContentData.rtTrasform.anchoredPosition, value => recordContentData.rtTrasform.anchoredPosition = value,
         recordContentData.GetOriAnchorPos() + new Vector2(400, 0), 0.35f));

        // CancelInvoke by name removes both the single Invoke and the InvokeRepeating set up in
        // Show, so the banner plays only once per Show.
        CancelInvoke(nameof(PlayRecordAnim));
    }

    /// <summary>
    /// Only this two-argument overload stores treasureId. A call with only the type resolves to the
    /// overload below, and a Treasure pop-up then uses the last stored id.
    /// </summary>
    public void PlayTipsAnim(PopTipsType popTipsType = PopTipsType.HighScore, int treasureId = 1) {
        this.treasureId = treasureId;
        PlayTipsAnim(popTipsType);
    }

    /// <summary>
    /// Plays a title banner: five background strips sweep in from the sides, the selected title
    /// drops from triple size into place, and everything fades out after titleMoveDur.
    /// </summary>
    public void PlayTipsAnim(PopTipsType popTipsType = PopTipsType.HighScore) {
        // While a banner is playing, any further request is dropped rather than queued.
        if (isPlayingTipsAnim) {
            return;
        }
        isPlayingTipsAnim = true;

        float delayTime = 0;
        // A previous run squashed the title to zero height (see the end of this method), so the
        // scale must be restored first or nothing shows.
        titleData.transform.localScale = titleData.GetOriScale();
        bg_Y_L2.color = new Color(255, 255, 255, 0);
        bg_Y_L1.color = new Color(255, 255, 255, 0);
        bg_R_R1.color = new Color(255, 255, 255, 0);
        bg_R_R2.color = new Color(255, 255, 255, 0);
        bg_Y_R3.color = new Color(255, 255, 255, 0);

        // The strips start 1000 units off to the side they enter from. Right-hand strips start at
        // +1000 and left-hand ones at −1000, except bg_R_R2, which starts on the left.
        bg_R_R1.transform.localPosition = new Vector2(bg_R_R1_Data.oriLocalPos.x + 1000, bg_R_R1_Data.oriLocalPos.y);
        bg_R_R2.transform.localPosition = new Vector2(bg_R_R2_Data.oriLocalPos.x - 1000, bg_R_R2_Data.oriLocalPos.y);
        bg_Y_R3.transform.localPosition = new Vector2(bg_Y_R3_Data.oriLocalPos.x + 1000, bg_Y_R3_Data.oriLocalPos.y);
        bg_Y_L1.transform.localPosition = new Vector2(bg_Y_L1_Data.oriLocalPos.x - 1000, bg_Y_L1_Data.oriLocalPos.y);
        bg_Y_L2.transform.localPosition = new Vector2(bg_Y_L2_Data.oriLocalPos.x - 1000, bg_Y_L2_Data.oriLocalPos.y);

        // Each strip runs two back-to-back moves on the same transform. For example, bg_Y_L1
        // overshoots to rest −180 between 0.1 and 0.6 s, then drifts to rest +10 from 0.6 to 2.4
        // s; the second move starts only when the first ends.
        bg_Y_L1.DOFade(1, 0.55f).SetDelay(delayTime);
        bg_Y_L1.transform.DOLocalMoveX(bg_Y_L1_Data.oriLocalPos.x - 180, 0.5f).SetDelay(delayTime + 0.1f);
        bg_Y_L1.transform.DOLocalMoveX(bg_Y_L1_Data.oriLocalPos.x + 10, 1.8f).SetDelay(delayTime + 0.6f);

        bg_R_R1.DOFade(1, 0.55f).SetDelay(delayTime + 0.05f);
        bg_R_R1.transform.DOLocalMoveX(bg_R_R1_Data.oriLocalPos.x + 200, 0.5f).SetDelay(delayTime + 0.16f);
        bg_R_R1.transform.DOLocalMoveX(bg_R_R1_Data.oriLocalPos.x - 20, 1.8f).SetDelay(delayTime + 0.16f + 0.5f);

        // The title and the later strips start 0.2 s in, after the first two strips.
        delayTime += 0.2f;
        HighScoreGo.alpha = 0;
        SpeedGo.alpha = 0;
        TreasureGo.alpha = 0;
        TaskGo.alpha = 0;
        titleEff.gameObject.SetActive(false);
        // Time until the title and strips start fading out. For the title, the fade starts at 0.2
        // + 1.6 = 1.8 s and ends at 2.25 s, which is when isPlayingTipsAnim is cleared.
        float titleMoveDur = 1.6f;
        // All five cases use the same motion: scale from 3x to rest in 0.4 s, fade in over 0.55 s,
        // and rise 80 units in 0.35 s. The Task and Treasure cases first fill in their text or
        // icon.
        switch (popTipsType) {
            case PopTipsType.HighScore:
                AudioManager.Instance.PlaySound(SoundName.NewRecord);
                HightScoreData.transform.localScale = Vector2.one * 3;
                HightScoreData.transform.localPosition = new Vector2(HightScoreData.oriLocalPos.x, HightScoreData.oriLocalPos.y - 80);
                HightScoreData.transform.DOScale(HightScoreData.oriLocalScale, 0.4f).SetEase(Ease.InOutCirc).SetDelay(delayTime);
                HighScoreGo.DOFade(1, 0.55f).SetDelay(delayTime);
                // The rise has no delay, so it finishes at 0.35 s, before the 0.2 s-delayed scale
                // has ended. The title effect switches on when the rise lands.
                HightScoreData.transform.DOLocalMoveY(HightScoreData.oriLocalPos.y, 0.35f).SetEase(Ease.InQuad).OnComplete(() => {
                    titleEff.gameObject.SetActive(true);
                });

                // Only this completion callback clears isPlayingTipsAnim, so the guard lasts until
                // the title is fully faded out.
                HighScoreGo.DOFade(0, 0.45f).SetDelay(delayTime + titleMoveDur).OnComplete(() => {
                    isPlayingTipsAnim = false;
                });
                break;
            case PopTipsType.Speed:
                SpeedData.transform.localScale = Vector2.one * 3;
                SpeedData.transform.localPosition = new Vector2(SpeedData.oriLocalPos.x, SpeedData.oriLocalPos.y - 80);
                SpeedData.transform.DOScale(SpeedData.oriLocalScale, 0.4f).SetEase(Ease.InOutCirc).SetDelay(delayTime);
                SpeedGo.DOFade(1, 0.55f).SetDelay(delayTime);
                SpeedData.transform.DOLocalMoveY(SpeedData.oriLocalPos.y, 0.35f).SetEase(Ease.InQuad).OnComplete(() => {
                    titleEff.gameObject.SetActive(true);
                });
                SpeedGo.DOFade(0, 0.45f).SetDelay(delayTime + titleMoveDur).OnComplete(() => {
                    isPlayingTipsAnim = false;
                });
                break;
            case PopTipsType.Start:
                StartData.transform.localScale = Vector2.one * 3;
                StartData.transform.localPosition = new Vector2(StartData.oriLocalPos.x, StartData.oriLocalPos.y - 80);
                StartData.transform.DOScale(StartData.oriLocalScale, 0.4f).SetEase(Ease.InOutCirc).SetDelay(delayTime);
                StartGo.DOFade(1, 0.55f).SetDelay(delayTime);
                StartData.transform.DOLocalMoveY(StartData.oriLocalPos.y, 0.35f).SetEase(Ease.InQuad).OnComplete(() => {
                    titleEff.gameObject.SetActive(true);
                });
                StartGo.DOFade(0, 0.45f).SetDelay(delayTime + titleMoveDur).OnComplete(() => {
                    isPlayingTipsAnim = false;
                });
                break;

            case PopTipsType.Task:

                // Each "N" in the current task's description is replaced by the task's target
                // count, for example a target of 5 turns every N into 5.
                int targetCount = SingletonBase<TaskData>.Instance.GetTargetCount(SingletonBase<PlayerTaskData>.Instance.TaskId);
                taskTipsTxt.text = SingletonBase<TaskData>.Instance.GetDesc(SingletonBase<PlayerTaskData>.Instance.TaskId)
                    .Replace("N", targetCount.ToString());
                TaskGoData.transform.localScale = Vector2.one * 3;
                TaskGoData.transform.localPosition = new Vector2(TaskGoData.oriLocalPos.x, TaskGoData.oriLocalPos.y - 80);
                TaskGoData.transform.DOScale(TaskGoData.oriLocalScale, 0.4f).SetEase(Ease.InOutCirc).SetDelay(delayTime);
                TaskGo.DOFade(1, 0.55f).SetDelay(delayTime);
                TaskGoData.transform.DOLocalMoveY(TaskGoData.oriLocalPos.y, 0.35f).SetEase(Ease.InQuad).OnComplete(() => {
                    titleEff.gameObject.SetActive(true);
                });
                TaskGo.DOFade(0, 0.45f).SetDelay(delayTime + titleMoveDur).OnComplete(() => {
                    isPlayingTipsAnim = false;
                });
                break;

            // The icon comes from the treasure setting for the stored treasureId.
            case PopTipsType.Treasure:
                treasureIcon.sprite = MonoSingletonBase<AtlasManager>.Instance
                    .GetSprite(AtlasType.UIAtlas, TreasureSetting.Instance.GetTreasureSetting(treasureId).treasureIcon);
                TreasureData.transform.localScale = Vector2.one * 3;
                TreasureData.transform.localPosition = new Vector2(TreasureData.oriLocalPos.x, TreasureData.oriLocalPos.y - 80);
                TreasureData.transform.DOScale(TreasureData.oriLocalScale, 0.4f).SetEase(Ease.InOutCirc).SetDelay(delayTime);
                TreasureGo.DOFade(1, 0.55f).SetDelay(delayTime);
                TreasureData.transform.DOLocalMoveY(TreasureData.oriLocalPos.y, 0.35f).SetEase(Ease.InQuad).OnComplete(() => {
                    titleEff.gameObject.SetActive(true);
                });
                TreasureGo.DOFade(0, 0.45f).SetDelay(delayTime + titleMoveDur).OnComplete(() => {
                    isPlayingTipsAnim = false;
                });
                break;
        }

        // The remaining strips start at 0.28 s and 0.34 s, staggered behind the title.
        delayTime += 0.08f;
        bg_Y_L2.DOFade(1, 0.55f).SetDelay(delayTime);
        bg_Y_L2.transform.DOLocalMoveX(bg_Y_L2_Data.oriLocalPos.x - 200, 0.5f).SetDelay(delayTime);
        bg_Y_L2.transform.DOLocalMoveX(bg_Y_L2_Data.oriLocalPos.x - 20, 1.8f).SetDelay(delayTime + 0.5f);

        bg_R_R2.DOFade(1, 0.55f).SetDelay(delayTime);
        bg_R_R2.transform.DOLocalMoveX(bg_R_R2_Data.oriLocalPos.x - 200, 0.5f).SetDelay(delayTime);
        bg_R_R2.transform.DOLocalMoveX(bg_R_R2_Data.oriLocalPos.x + 30, 1.8f).SetDelay(delayTime + 0.5f);

        delayTime += 0.06f;
        bg_Y_R3.DOFade(1, 0.55f).SetDelay(delayTime);
        bg_Y_R3.transform.DOLocalMoveX(bg_Y_R3_Data.oriLocalPos.x - 30, 0.5f).SetDelay(delayTime);
        bg_Y_R3.transform.DOLocalMoveX(bg_Y_R3_Data.oriLocalPos.x - 170, 1.8f).SetDelay(delayTime + 0.5f);

        // The strips fade out from 1.6 s, 0.2 s before the title does.
        bg_Y_L2.DOFade(0, 0.35f).SetDelay(titleMoveDur);
        bg_Y_L1.DOFade(0, 0.35f).SetDelay(titleMoveDur);
        bg_R_R1.DOFade(0, 0.35f).SetDelay(titleMoveDur);
        bg_R_R2.DOFade(0, 0.35f).SetDelay(titleMoveDur);
        bg_Y_R3.DOFade(0, 0.35f).SetDelay(titleMoveDur);
        // At 1.6 s the title effect is switched off and straight back on, which runs its disable
        // and enable again.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(titleMoveDur);
        sequence.AppendCallback(() => {
            titleEff.gameObject.SetActive(false);
            titleEff.gameObject.SetActive(true);
        });
        // Collapses the title container vertically at 1.6 s. The reset at the top of this method
        // undoes it on the next run.
        titleData.transform.DOScaleY(0, 0.13f).SetDelay(titleMoveDur).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Flies the image across the screen: it enters with an overshoot of (75, 45), snaps to rest,
    /// holds for 0.9 s, then exits 1100 right and 200 up before hiding.
    /// </summary>
    public void ShowFlyImg() {
        // The image enters 1100 left of and 200 below its rest point, in the same local space as
        // its targets.
        flyImgData.transform.localPosition = new Vector2(flyImgData.GetOriPos().x - 1100, flyImgData.GetOriPos().y - 200);
        flyImgData.transform.localScale = flyImgData.GetOriScale();
        flyImg.gameObject.SetActive(true);
        Sequence sequence = DOTween.Sequence();
        // The enter move takes 0.15 s and the snap back takes 0.04 s.
        sequence.Append(flyImgData.transform.DOLocalMove(flyImgData.GetOriPos() + new Vector2(75, 45), 0.15f));
        sequence.Append(flyImgData.transform.DOLocalMove(flyImgData.GetOriPos(), 0.04f));
        sequence.AppendInterval(0.9f);
        sequence.Append(flyImgData.transform.DOLocalMove(new Vector2(flyImgData.GetOriPos().x + 1100, flyImgData.GetOriPos().y + 200), 0.15f)
            .SetEase(Ease.OutQuad)).OnComplete(() => {
                flyImg.gameObject.SetActive(false);
            });
        // With the 0.1 s start delay the whole flight takes 0.1 + 0.15 + 0.04 + 0.9 + 0.15 = 1.34
        // s.
        sequence.SetDelay(0.1f);
    }

    /// <summary>
    /// Starts true, so LateUpdate does not fade the combo counter in or out until HitMonsterChange
    /// first clears it.
    /// </summary>
    private bool doubleHitGoTweening = true;
    /// <summary>
    /// Runs the tip checks and the combo window once per frame after updates.
    /// </summary>
    private void LateUpdate() {

        // With CheckTipsCD at 1 the counter goes 1 (no check), then 2 (check and reset to 0), so
        // the checks run every second frame.
        curCheckTipCD++;
        if (curCheckTipCD > CheckTipsCD) {
            curCheckTipCD = 0;
            SingletonBase<GameData>.Instance.CheckMainLineTask();
            // The high-score tip needs a score above the stored record and at least one game
            // played, and it fires once per Show. It is tested first, so in the same check the
            // task tip is considered only if the high-score condition fails. The task tip fires
            // once per Show, and only for a task that was not already finished when Show ran.
            if (SingletonBase<GameData>.Instance.ScoreCount > SingletonBase<PlayerData>.Instance.ScoreRecord && !isShowHighScoreTips && SingletonBase<PlayerData>
                .Instance.GameCount > 0) {
                isShowHighScoreTips = true;
                PlayTipsAnim(PopTipsType.HighScore);
            } else if (SingletonBase<TaskCheckManager>.Instance.CheckTaskFinish() && !isTaskFinish && !isShowTaskTips && SingletonBase<PlayerData>.Instance.
                GameCount > 0) {
                isShowTaskTips = true;
                PlayTipsAnim(PopTipsType.Task);
            }
        }

        // When the window has run out, the combo resets. If the counter is still visible it
        // bounces (0.88x, 1.38x, back to rest, 0.27 s in all) while fading out over 0.3 s.
        if (curDoubleHitDur <= 0) {
            doubleHitNum = 0;
            if (!doubleHitGoTweening && doubleHitGo.alpha > 0) {
                doubleHitGoTweening = true;
                doubleHitData.transform.localScale = new Vector2(doubleHitData.oriLocalScale.x, doubleHitData.oriLocalScale.y);
                Sequence sequence = DOTween.Sequence();
                sequence.Append(doubleHitData.transform.DOScale(doubleHitData.oriLocalScale * 0.88f, 0.06f));
                sequence.Append(doubleHitData.transform.DOScale(doubleHitData.oriLocalScale * 1.38f, 0.12f));
                sequence.Append(doubleHitData.transform.DOScale(doubleHitData.oriLocalScale, 0.09f));
                sequence.OnComplete(() => {
                    doubleHitGoTweening = false;
                });
                doubleHitGo.DOFade(0, 0.3f);
            }

            return;
        }
        // The counter fades in only from the third hit within a window. One or two hits never show
        // it.
        if (!doubleHitGoTweening && doubleHitGo.alpha < 1 && doubleHitNum > 2) {
            doubleHitTxt.text = "+" + doubleHitNum;
            doubleHitGoTweening = true;
            doubleHitGo.DOFade(1, 0.3f).OnComplete(() => {
                doubleHitGoTweening = false;
            });
        }
        // Uses real frame time, so a window of 3 means three seconds after the last hit.
        curDoubleHitDur -= Time.deltaTime;
    }

    /// <summary>
    /// An ad spot is requested each time the panel closes, after the base hide.
    /// </summary>
    public override void Hide() {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.GameUIPanelEnd);
    }

    /// <summary>
    /// Sets Instance and creates the UITweenData objects the animations rely on. It then subscribes
    /// the counter handlers to GameData and hides all the countdown bars.
    /// </summary>
    public override void Init() {
        base.Init();
        Instance = this;
        // Every later tween returns to the ori values of these objects, so they have to exist
        // before Show or any handler runs.
        popCGData = new UITweenData(popImgCG.transform);
        doubleHitData = new UITweenData(doubleHitGo.transform);
        scoreTweenData = new UITweenData(ScoreCG.transform);
        arrowTweenData = new UITweenData(ScoreArrow.transform);
        monsterIconData = new UITweenData(monsterIcon);
        energyIconData = new UITweenData(energyIcon);
        scoreTextData = new UITweenData(scoreText.transform);
        titleData = new UITweenData(TitleContent.transform);
        flyImgData = new UITweenData(flyImg.transform);
        recordContentData = new UITweenData(recordContent.transform);
        HightScoreData = new UITweenData(HighScoreGo.transform);
        SpeedData = new UITweenData(SpeedGo.transform);
        TreasureData = new UITweenData(TreasureGo.transform);
        TaskGoData = new UITweenData(TaskGo.transform);
        StartData = new UITweenData(StartGo.transform);
        bg_R_R1_Data = new UITweenData(bg_R_R1.transform);
        bg_Y_L2_Data = new UITweenData(bg_Y_L2.transform);
        bg_Y_L1_Data = new UITweenData(bg_Y_L1.transform);
        bg_R_R2_Data = new UITweenData(bg_R_R2.transform);
        bg_Y_R3_Data = new UITweenData(bg_Y_R3.transform);

        // From here on the counters update on GameData events rather than by polling.
        SingletonBase<GameData>.Instance.EnergyChangeEvent += EnergyChange;
        SingletonBase<GameData>.Instance.ScoreChangeEvent += ScoreChange;
        SingletonBase<GameData>.Instance.ScoreMultipleChangeEvent += ScoreMultipleChange;
        SingletonBase<GameData>.Instance.HitMonsterChangeEvent += HitMonsterChange;
        SingletonBase<GameData>.Instance.FreeRebornChangeEvent += FreeRebornChange;

        // Clearing the list and hiding the bars starts every power-up with no slot taken.
        propCountDownList.Clear();
        sheildFillAmount.gameObject.SetActive(false);
        magnetFillAmount.gameObject.SetActive(false);
        aircraftFillAmount.gameObject.SetActive(false);
        doublecoinFillAmount.gameObject.SetActive(false);
        doublescoreFillAmount.gameObject.SetActive(false);
    }

    /// <summary>
    /// During the first-time guide the click does nothing at all. Otherwise the click sound plays,
    /// but the pause panel opens only if the camera is not on its animator follow and the player is
    /// not dead.
    /// </summary>
    public void PauseOnClick() {

        if (SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame) {
            return;
        }

        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        if (MonoSingletonBase<PlayerCamera>.Instance.isUsingAnimatorFollowing) {
            return;
        }
        if (PlayerController.Instance.IsDeadState()) {
            return;
        }
        UIManager.Instance.ShowPanel(PanelType.PausePanel);
    }

    /// <summary>
    /// Takes the ratio directly. The other countdowns below pass time / total time instead.
    /// </summary>
    public void SheildCountDown(float percent) {
        PropCountDown(percent, sheildFillAmount);
    }

    public void StopSheildCountDown() {
        StopPropCountDown(sheildFillAmount);
    }

    /// <summary>
    /// For example, 2 s remaining out of a total of 8 gives a ratio of 0.25, which PropCountDown
    /// turns into a fill of 0.75.
    /// </summary>
    public void MagnetCountDown(float magnetTime) {
        PropCountDown(magnetTime / SingletonBase<GameData>.Instance.totalMagnetTime, magnetFillAmount);
    }

    public void StopMagnetCountDown() {
        StopPropCountDown(magnetFillAmount);
    }

    public void AircraftCountDown(float aircraftTime) {
        PropCountDown(aircraftTime / SingletonBase<GameData>.Instance.totalAircraftTime, aircraftFillAmount);
    }

    public void StopAircraftCountDown() {
        StopPropCountDown(aircraftFillAmount);
    }

    public void DoubleCoinCountDown(float doubleCoinTime) {
        PropCountDown(doubleCoinTime / SingletonBase<GameData>.Instance.totalDoubleCoinTime, doublecoinFillAmount);
    }

    public void StopDoubleCoinCountDown() {
        StopPropCountDown(doublecoinFillAmount);
    }

    public void DoubleScoreCountDown(float doubleScoreTime) {
        PropCountDown(doubleScoreTime / SingletonBase<GameData>.Instance.totalDoubleScoreTime, doublescoreFillAmount);
    }

    public void StopDoubleScoreCountDown() {
        StopPropCountDown(doublescoreFillAmount);
    }

    // 倒计时 比例(0-1) 要显示的Image组件
    private void PropCountDown(float ratio, ImageFillAmount fillAmount) {

        // Shows the bar the first time the countdown is called for it.
        if (!fillAmount.gameObject.activeSelf) {
            fillAmount.gameObject.SetActive(true);
        }

        // Adding only when absent keeps one slot per bar, however often it is called.
        if (!propCountDownList.Contains(fillAmount.transform)) {
            propCountDownList.Add(fillAmount.transform);
        }
        // Each bar takes the slot of its place in the list: the first at x = 120, the second at
        // 340, the third at 560. When an earlier bar is removed, the later ones move up.
        fillAmount.transform.localPosition = new Vector3(120 + propCountDownList.IndexOf(fillAmount.transform) * 220, 0, 0);
        // 填充比例控制
        fillAmount.SetFillAmount(1 - ratio);

        // A ratio of zero or below hides the bar and frees its slot. The fill set just above is
        // then no longer visible.
        if (ratio <= 0) {
            fillAmount.gameObject.SetActive(false);
            propCountDownList.Remove(fillAmount.transform);
        }
    }

    /// <summary>
    /// Resets the fill and hides the bar only if it is showing, then frees its slot if it had one,
    /// so calling it on an idle bar does nothing.
    /// </summary>
    private void StopPropCountDown(ImageFillAmount fillAmount) {
        if (fillAmount.gameObject.activeSelf) {
            fillAmount.SetFillAmount(0);
            fillAmount.gameObject.SetActive(false);
        }

        if (propCountDownList.Contains(fillAmount.transform)) {
            propCountDownList.Remove(fillAmount.transform);
        }
    }

    /// <summary>
    /// Resets the HUD for a new run: ads, record banner polling, pause button, tip flags, title
    /// parts, counters, and the entry animations.
    /// </summary>
    public override void Show() {

        base.Show();

        // The count starts at 0, so the scene ad is requested on the 1st, 4th, 7th and later
        // shows, as long as neither guide flag is set.
        if (sceneAdTime % 3 == 0 && !SingletonBase<PlayerGuideData>.Instance.IsMainPageStart && !SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame) {
            MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneGameUIPanel);
        }
        sceneAdTime++;

        RefreshFreeReborn();

        // The record banner is hidden now and polled from here. PlayRecordAnim cancels both
        // invokes once it plays.
        Invoke(nameof(PlayRecordAnim), 1.5f);
        recordContentData.transform.gameObject.SetActive(false);
        InvokeRepeating(nameof(PlayRecordAnim), 0, 1);

        if (SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame) {
            BtnPause.SetActive(false);
        } else {
            BtnPause.SetActive(true);
        }

        flyImg.gameObject.SetActive(false);
        isShowHighScoreTips = false;
        isShowTaskTips = false;
        // Captures whether the task was already finished at the start, so LateUpdate only
        // celebrates a task finished during this run.
        isTaskFinish = SingletonBase<TaskCheckManager>.Instance.CheckTaskFinish();
        bg_Y_L2.color = new Color(255, 255, 255, 0);
        bg_Y_L1.color = new Color(255, 255, 255, 0);
        bg_R_R1.color = new Color(255, 255, 255, 0);
        bg_R_R2.color = new Color(255, 255, 255, 0);
        bg_Y_R3.color = new Color(255, 255, 255, 0);
        HighScoreGo.alpha = 0;
        SpeedGo.alpha = 0;
        TreasureGo.alpha = 0;
        TaskGo.alpha = 0;
        titleEff.gameObject.SetActive(false);
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.GameUIPanelStart);

        // The multiplier label starts from the player's stored multiple. preScoreMultiple is not
        // reset here.
        scoreMultipleText.text = "x" + SingletonBase<PlayerData>.Instance.ScoreMultiple;
        energyText.text = "0";
        scoreText.text = "0";
        monsterText.text = "0";

        // The prop bar container slides in from a local y of 1200.
        ShowTopBottom();

        // The score group starts 30 below rest and invisible. After 0.1 s it fades in over 0.3 s
        // while rising to 15 above rest in 0.35 s, then settles back over 0.15 s.
        float delayTime = 0.1f;
        ScoreCG.alpha = 0;
        ScoreCG.transform.localPosition = new Vector2(scoreTweenData.oriLocalPos.x, scoreTweenData.oriLocalPos.y - 30);
        ScoreCG.DOFade(1, 0.3f).SetDelay(delayTime);
        Sequence seq = DOTween.Sequence();
        seq.Append(ScoreCG.transform.DOLocalMoveY(scoreTweenData.oriLocalPos.y + 15, 0.35f).SetEase(Ease.InQuad));
        seq.Append(ScoreCG.transform.DOLocalMoveY(scoreTweenData.oriLocalPos.y, 0.15f).SetEase(Ease.InQuad));
        seq.SetDelay(delayTime);

        // The arrow starts rotated −50 degrees on z, swings to +20 over 0.3 s, then settles at its
        // rest angle over 0.13 s, starting 0.2 s in.
        ScoreArrow.transform.localEulerAngles = new Vector3(arrowTweenData.LocalAngles.x, arrowTweenData.LocalAngles.y, arrowTweenData.LocalAngles.z - 50);
        Sequence arrowSeq = DOTween.Sequence();
        arrowSeq.Append(ScoreArrow.transform.DORotate(new Vector3(arrowTweenData.LocalAngles.x, arrowTweenData.LocalAngles.y, arrowTweenData.LocalAngles.z + 20), 0.3f));
        arrowSeq.Append(ScoreArrow.transform.DORotate(new Vector3(arrowTweenData.LocalAngles.x, arrowTweenData.LocalAngles.y, arrowTweenData.LocalAngles.z), 0.13f));
        arrowSeq.SetDelay(delayTime + 0.1f).OnComplete(() => {
        });

        // 0.2 s after showing, the reward panel opens on top, except during the first-time guide.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.2f);
        sequence.AppendCallback(() => {

            if (!SingletonBase<PlayerGuideData>.Instance.IsFirstEnterGame) {
                UIManager.Instance.ShowPanel(PanelType.ADReward2Panel);
            }

        });

        // The pop image is shrunk to zero and the combo counter is hidden and zeroed, so the new
        // run starts with neither on screen.
        popCGData.transform.localScale = Vector2.zero;
        popImgCG.alpha = 0;
        doubleHitGo.alpha = 0;
        doubleHitNum = 0;
    }

    /// <summary>
    /// Length in seconds of the combo window that each monster hit refills.
    /// </summary>
    private float doubleHitDur = 3;
    /// <summary>
    /// Frame count compared against curCheckTipCD; see LateUpdate for how often the checks actually
    /// run.
    /// </summary>
    private float CheckTipsCD = 1;
    /// <summary>
    /// Counts the Show calls on this panel instance, to space out the scene ad.
    /// </summary>
    private int sceneAdTime;

    /// <summary>
    /// DOKill stops any earlier slide first. From() then moves the container from a local y of 1200
    /// back to its current position over 0.3 s.
    /// </summary>
    public void ShowTopBottom() {

        propContent.transform.DOKill();
        propContent.transform.DOLocalMoveY(1200, 0.3f).From();
    }

    /// <summary>
    /// Rounds the score for display. Mathf.RoundToInt sends halves to the even number, so 12.5
    /// shows as 12 and 13.5 as 14.
    /// </summary>
    private void ScoreChange(float num) {
        scoreText.text = Mathf.RoundToInt(num).ToString();
    }

    /// <summary>
    /// Updates the hit count, squashes the icon (1.13 wide, 1.21 tall, then back over 0.26 s),
    /// extends the combo, and on every third hit pops a random image.
    /// </summary>
    private void HitMonsterChange(int hitCount) {
        monsterText.text = hitCount.ToString();

        Sequence seq = DOTween.Sequence();
        seq.Append(monsterIcon.transform.DOScale(new Vector2(monsterIconData.oriLocalScale.x * 1.13f, monsterIconData.oriLocalScale.y * 1.21f), 0.12f));
        seq.Append(monsterIcon.transform.DOScale(monsterIconData.oriLocalScale, 0.14f));

        // Each hit restarts the full three-second window, not adding to what is left.
        curDoubleHitDur = doubleHitDur;
        if (doubleHitNum == 0) {
            doubleHitNum = 1;
        } else {
            doubleHitNum++;
        }
        doubleHitData.transform.localScale = new Vector2(doubleHitData.oriLocalScale.x, doubleHitData.oriLocalScale.y);
        Sequence doubleHitSeq = DOTween.Sequence();
        doubleHitSeq.Append(doubleHitData.transform.DOScale(doubleHitData.oriLocalScale * 0.88f, 0.06f));
        doubleHitSeq.Append(doubleHitData.transform.DOScale(doubleHitData.oriLocalScale * 1.38f, 0.12f));
        doubleHitSeq.Append(doubleHitData.transform.DOScale(doubleHitData.oriLocalScale, 0.09f).OnComplete(() => {
            doubleHitTxt.text = "+" + doubleHitNum;
        }));

        popCGData.transform.localScale = Vector2.zero;
        // Random.Range(0, 1f) above 0.5 puts the pop on the left, about half the time: 558 units
        // left of rest and tilted 40 degrees. Otherwise it sits at rest x with no tilt.
        int leftSide = Random.Range(0, 1f) > 0.5f ? 1 : 0;
        float popX = popCGData.oriLocalPos.x;
        float popTilt = 0;
        if (leftSide != 0) {
            popX -= 558;
            popTilt = 40;
        }
        // Fires at combo counts 3, 6, 9 and so on.
        if (doubleHitNum > 0 && doubleHitNum % 3 == 0) {
            // The integer Random.Range excludes its upper bound, so the jitter is −30 to 29 units
            // on each axis.
            popCGData.transform.localPosition = new Vector2(popX + Random.Range(-30, 30), popCGData.oriLocalPos.y + Random.Range(-30, 30));
            popCGData.transform.eulerAngles = new Vector3(popCGData.transform.eulerAngles.x, popCGData.transform.eulerAngles.y, popTilt);
            popImg.sprite = MonoSingletonBase<AtlasManager>.Instance
               .GetSprite(AtlasType.UIAtlas, PopImgs[UnityEngine.Random.Range(0, PopImgs.Count)]);
            popImg.SetNativeSize();

            popImgCG.alpha = 0;
            popCGData.transform.DOScale(popCGData.oriLocalScale * (1.2F + Random.Range(-0.1f, 0.1f)), 0.26f).SetEase(Ease.InOutBack);
            popImgCG.DOFade(1, 0.05f);
            popImgCG.DOFade(0, 0.1f).SetDelay(0.36f);
        }

        // Clearing this lets LateUpdate fade the counter in (from three hits) or out (when the
        // window ends) on its next pass.
        doubleHitGoTweening = false;
    }

    /// <summary>
    /// Shows the new energy count and bounces the icon with its effect switched on. The effect
    /// switches off when the 0.26 s bounce ends.
    /// </summary>
    private void EnergyChange(int num) {
        energyText.text = num.ToString();

        if (!energyIconEff.gameObject.activeSelf) {
            energyIconEff.gameObject.SetActive(true);
        }

        Sequence seq = DOTween.Sequence();
        seq.Append(energyIcon.transform.DOScale(new Vector2(energyIconData.oriLocalScale.x * 1.13f, energyIconData.oriLocalScale.y * 1.21f), 0.12f));
        // OnComplete is attached to the whole sequence, because Append returns the sequence.
        seq.Append(energyIcon.transform.DOScale(energyIconData.oriLocalScale, 0.14f)).OnComplete(() => {
            energyIconEff.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Only an increase is celebrated. The label grows to 1.8x over 0.3 s, the new text appears at
    /// the peak, and it shrinks back from 0.7 s.
    /// </summary>
    private void ScoreMultipleChange(int num) {
        // The label changes only at the peak, so the old value stays visible during the grow.
        if (preScoreMultiple < num) {
            scoreMultipleText.transform.DOScale(Vector3.one * 1.8f, 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
                scoreMultipleText.text = "x" + num.ToString();
            });
            scoreMultipleText.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InCirc).SetDelay(0.7f);
        } else {
            // An equal or lower multiple is shown at once and the scale is settled back to 1.
            scoreMultipleText.text = "x" + num.ToString();
            scoreMultipleText.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        }

        // Stored after either branch, so the next call compares against this value.
        preScoreMultiple = num;
    }
}
