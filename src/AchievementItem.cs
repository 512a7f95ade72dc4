/*
 * Drives one card in the achievement list. It reads the player's count and tier for its
 * achievement type, compares them with the configured target of the current tier, and redraws
 * progress, reward, titles and the claim button. Init binds the card to a config index and
 * subscribes to that type's change event, so progress updates redraw it. Claiming grants the tier
 * reward and achievement experience and advances the tier. The card then slides out and back in,
 * or is handed to AchievementPage to move it or fill its slot. IsFinish and PageChangeRefresh
 * recheck completion without a full redraw.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour
{
    public Image bgImage;
    public Image iconImage;
    public GameObject iconBgImage;
    public GameObject tipText;
    public GameObject btnGet;
    public TextMeshProUGUI countText;
    public TextMeshProUGUI progressText;
    public TextMeshProUGUI titleText1;
    public TextMeshProUGUI titleText2;
    public TextMeshProUGUI descText;
    public TextMeshProUGUI experienceText;
    public ProgressBar progressBar;
    public GameObject bgLight;
    public GameObject saoguangEff;
    
    private bool isFinish;

    /// <summary>
    /// These are cached by the last SetData, IsFinish or PageChangeRefresh; GetOnClick and the
    /// claim callback read them instead of reloading.
    /// </summary>
    private int targetCount;
    private int curCount;
    private int curLevel;
    private int maxLevel;
    private int rewardCount;
    private int experience;
    /// <summary>
    /// Key into the player's achievement record, resolved from index in Init; it also names the
    /// change event the card listens to.
    /// </summary>
    private string achievementType;
    private int index;
    public int Index
    {
        get
        {
            return index;
        }
    }

    public TextMeshProUGUI lockTxt;
    /// <summary>
    /// Slot position handed to AchievementPage after a claim.
    /// </summary>
    public int TransformIndex;
    
    private TrackPoint achRedDot;

    /// <summary>
    /// Pop-in effect: the card starts at 70% scale, overshoots to 1.02 by 1.16, settles through
    /// 0.99 by 0.96 and lands at 1, taking 0.37 seconds after the delay.
    /// </summary>
    public void Tween(float delay)
    {
        transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        var s = DOTween.Sequence();
        s.Append(transform.DOScale(new Vector3(1.02f, 1.16f, 1f), 0.2f).SetEase(Ease.OutSine));
        s.Append(transform.DOScale(new Vector3(0.99f, 0.96f, 1f), 0.14f).SetEase(Ease.OutSine));
        s.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.03f).SetEase(Ease.InSine));
        s.SetDelay(delay);
    }

    public void Init(int index)
    {
        // The dot is registered under both the card's own type and the achievement tab type; this
        // must happen before SetData shows or hides it.
        achRedDot = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("achRedDot").gameObject, TrackPointType.AchRedDot, TrackPointType.AchievementTap);
        this.index = index;
        achievementType = SingletonBase<AchievementData>.Instance.GetAchievementType(index);
        // Each type has its own event name, so only cards for the changed type redraw.
        EventManager.Add($"Achievement_{achievementType}", DataChangeEvent);
        SetData();
    }

    private void DataChangeEvent()
    {
        SetData();
    }

    /// <summary>
    /// Checks whether the card can be claimed, refreshing the cached count, tier and target without
    /// touching the UI; an achievement with every tier claimed returns false.
    /// </summary>
    public bool IsFinish()
    {
        curCount = SingletonBase<PlayerAchievementData>.Instance.GetCount(achievementType);
        curLevel = SingletonBase<PlayerAchievementData>.Instance.GetLevel(achievementType);
        maxLevel = SingletonBase<AchievementData>.Instance.GetMaxLevel(index);
        if (curLevel >= maxLevel)
            return false;
        
        var targetCountArr = SingletonBase<AchievementData>.Instance.GetTargetCountArr(index);
        targetCount = targetCountArr[curLevel];
        return curCount >= targetCount;
    }
    
    private void SetData()
    {
        curCount = SingletonBase<PlayerAchievementData>.Instance.GetCount(achievementType);
        curLevel = SingletonBase<PlayerAchievementData>.Instance.GetLevel(achievementType);
        maxLevel = SingletonBase<AchievementData>.Instance.GetMaxLevel(index);

        // Once every tier is claimed, the card hides itself and returns before indexing the tier
        // arrays.
        if (curLevel >= maxLevel)
        {
            gameObject.SetActive(false);
            return;
        }

        var targetCountArr = SingletonBase<AchievementData>.Instance.GetTargetCountArr(index);
        targetCount = targetCountArr[curLevel];
        // Example: with targets [10, 50], tier 1 and count 30, the target is 50 and isFinish is
        // false; a count of 50 or more makes it true.
        isFinish = curCount >= targetCount;
        bgLight.SetActive(isFinish);
        saoguangEff.SetActive(isFinish);

        // The finished and unfinished states swap the background sprite, the title text shown, the
        // description colour, the lock text, and the claim button against the tip.
        string bgName = isFinish ? "bg-cj-rwl-h" : "bg-cj-rwl";

        bgImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, bgName);

        var rewardCountArr = SingletonBase<AchievementData>.Instance.GetRewardCountArr(index);
        rewardCount = rewardCountArr[curLevel];
        countText.text = $"x{rewardCount}";

        iconBgImage.SetActive(isFinish);
        titleText1.gameObject.SetActive(!isFinish);
        titleText2.gameObject.SetActive(isFinish);
        titleText1.text = SingletonBase<AchievementData>.Instance.GetTitle(index);
        titleText2.text = SingletonBase<AchievementData>.Instance.GetTitle(index);
        if (isFinish)
        {
            // The colour tag is left open, so it tints the whole description.
            descText.text = "<color=#b73c00>" +  SingletonBase<AchievementData>.Instance.GetDesc(index);
        }
        else
        {
            descText.text = "<color=#2569d7>" + SingletonBase<AchievementData>.Instance.GetDesc(index);
        }
        lockTxt.gameObject.SetActive(!isFinish);

        bool isInPage = TaskPage.Instance.CurPageType == TaskPageType.Achievement;
        bool isTab = BottomPage.Instance.PageIndex == (int)HomePageType.TaskPage;
        // The dot shows for a claimable tier unless the player is already on the achievement tab
        // of the task page.
        achRedDot.Show(isFinish && !(isInPage && isTab));
        experience = SingletonBase<AchievementData>.Instance.GetExperience(index);
        experienceText.text = experience.ToString();
        progressText.text = $"{curCount}/{targetCount}";
        // Fraction of the target: 30/50 gives 0.6, and counts past the target give values above 1.
        progressBar.SetProgress(curCount * 1f / targetCount);
        btnGet.SetActive(isFinish);
        tipText.SetActive(!isFinish);

        string iconName = SingletonBase<PropTypeData>.Instance.GetIconName((int)SingletonBase<AchievementData>.Instance.GetRewardType(index));
        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);

        // Clearing the claim guard here lets the button work again once the card has been redrawn
        // after a claim.
        awardTweeing = false;
    }
    
    public void PageChangeRefresh()
    {
        curCount = SingletonBase<PlayerAchievementData>.Instance.GetCount(achievementType);
        var targetCountArr = SingletonBase<AchievementData>.Instance.GetTargetCountArr(index);
        // Uses the tier cached by the last SetData; past the last target there is nothing to
        // claim, so the dot is turned off.
        if (curLevel >= targetCountArr.Length)
        {
            achRedDot.Show(false);
            return;
        }
        targetCount = targetCountArr[curLevel];
        isFinish = curCount >= targetCount;
        bool isInPage = TaskPage.Instance.CurPageType == TaskPageType.Achievement;
        bool isTab = BottomPage.Instance.PageIndex == (int)HomePageType.TaskPage;
        achRedDot.Show(isFinish && !(isInPage && isTab));
    }

    private UITweenData goTweenData;
    private bool awardTweeing;

    public void GetOnClick()
    {
        // Ignores repeat taps until SetData clears the guard.
        if (awardTweeing) return;
        awardTweeing = true;
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.Achievement_GetReward, "ID", index.ToString());

        // Grants the reward count that the last SetData cached for the current tier.
        SingletonBase<PlayerData>.Instance.AddPropNum(SingletonBase<AchievementData>.Instance.GetRewardType(index), rewardCount);

        var scaleSeq = DOTween.Sequence();
        scaleSeq.Append(gameObject.transform.DOScale(new Vector3(0.92f, 0.92f, 1f), 0.12f).SetEase(Ease.OutSine));
        scaleSeq.Append(gameObject.transform.DOScale(Vector3.one, 0.10f).SetEase(Ease.InSine));

        var targetCountArr = SingletonBase<AchievementData>.Instance.GetTargetCountArr(index);
        targetCount = targetCountArr[curLevel];
        // Its GetOriPos gives the home position that the slides below leave from and return to.
        goTweenData = new UITweenData(this.transform);

        //看视频获取次数
        SingletonBase<PlayerData>.Instance.VideoGetAchievementAward += 1;
        // Every second claim resets the counter and shows an ad: going from 0 to 1 shows nothing,
        // and going from 1 to 2 shows one and returns the counter to 0.
        if (SingletonBase<PlayerData>.Instance.VideoGetAchievementAward >= 2)
        {
            SingletonBase<PlayerData>.Instance.VideoGetAchievementAward = 0;
            MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneAchievementPage);
        }

        RewardPanel.Instance.InitData((int)SingletonBase<AchievementData>.Instance.GetRewardType(index), rewardCount);
        UIManager.Instance.ShowPanel(PanelType.RewardPanel, () =>
        {
            // If the count already meets the next tier's target (targets [10, 50] at tier 0 with
            // count 60), the card slides out and back with fresh data; otherwise AchievementPage
            // takes over after the redraw.
            if (curLevel + 1 < targetCountArr.Length && curCount >= targetCountArr[curLevel + 1])
            {
                var seq = DOTween.Sequence();
                seq.Append(goTweenData.transform.DOLocalMoveX(goTweenData.GetOriPos().x + 1200, 0.3f).SetEase(Ease.OutSine));
                seq.AppendInterval(0.1f);
                seq.AppendCallback(() =>
                {
                    SetData();
                    // Jumping to 1200 left of home and sliding right makes the card appear to wrap
                    // around.
                    goTweenData.transform.localPosition = new Vector2(goTweenData.GetOriPos().x - 1200, goTweenData.GetOriPos().y);
                    goTweenData.transform.DOLocalMoveX(goTweenData.GetOriPos().x, 0.3f).SetEase(Ease.InOutBack);
                });
            }
            else
            {
                var seq = DOTween.Sequence();
                seq.Append(goTweenData.transform.DOLocalMoveX(goTweenData.GetOriPos().x + 1200, 0.3f).SetEase(Ease.OutSine));
                seq.AppendInterval(0.1f);
                seq.AppendCallback(() =>
                {
                    SetData();
                    // If a tier remains, the card stays and is moved to the bottom; otherwise
                    // SetData has hidden it and TransformIndex + 1 is passed instead.
                    if (curLevel < targetCountArr.Length)
                    {
                        int slotIndex = TransformIndex;
                        AchievementPage.Instance.MoveItemToBottom(slotIndex);
                        AchievementPage.Instance.ComplementAnim(slotIndex);
                    }
                    else
                    {
                        AchievementPage.Instance.ComplementAnim(TransformIndex + 1);
                    }
                });
            }
        });

        // Achievement experience only accumulates and is not reduced on level-up.
        SingletonBase<PlayerAchievementData>.Instance.Experience = SingletonBase<PlayerAchievementData>.Instance.Experience + experience;
        var expLevel = SingletonBase<PlayerAchievementData>.Instance.Level;
        // Only the current level's threshold is checked, so one claim raises Level by at most one.
        // For example, with a threshold of 100, experience of 90 plus 30 gives 120: the level's
        // reward is granted, queued on the reward panel, and Level moves up.
        if (SingletonBase<PlayerAchievementData>.Instance.Experience >= SingletonBase<AchievementExperienceData>.Instance.GetExperience(expLevel))
        {
            int expReward = (int)SingletonBase<AchievementExperienceData>.Instance.GetRewardType(expLevel);
            int count = SingletonBase<AchievementExperienceData>.Instance.GetRewardCount(expLevel);
            SingletonBase<PlayerData>.Instance.AddPropNum(SingletonBase<AchievementExperienceData>.Instance.GetRewardType(expLevel),
                SingletonBase<AchievementExperienceData>.Instance.GetRewardCount(expLevel));
            RewardPanel.Instance.AddQueueReward(new RewardQueue(expReward, count));
            SingletonBase<PlayerAchievementData>.Instance.Level += 1;
        }
        // Advances this achievement one tier, so the next SetData reads the following target and
        // reward.
        SingletonBase<PlayerAchievementData>.Instance.AddLevel(SingletonBase<AchievementData>.Instance.GetAchievementType(index), 1);

        AchievementPage.Instance.CheckFinishAll();
    }
    
    /// <summary>
    /// In test mode, this adds 50 progress through AchievementCheckManager, which overwrites the
    /// count rather than adding to it for the score types.
    /// </summary>
    public void TipOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        if (BuildSetting.Instance.TestMode)
        {
            SingletonBase<AchievementCheckManager>.Instance.Check(achievementType, 50);
        }
    }
}
