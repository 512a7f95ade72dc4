/*
 * Runs an achievement page. It builds one AchievementItem per achievement data row, keeps a level
 * and experience progress bar and a reward preview in sync with the player's achievement data, and
 * animates everything with DOTween. Init must run first: it creates the items and the tween
 * snapshots, and subscribes SetData to level and experience changes. ShowTween plays the
 * reward-box entrance and then calls SetSort, which hides maxed achievements, lifts claimable ones
 * to the top and renumbers TransformIndex. MoveItemToBottom switches the vertical layout off, and
 * ComplementAnim turns it back on.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPage : BasePage
{
    /// <summary>
    /// Assigned in Init, so it is null until the page has been initialised.
    /// </summary>
    public static AchievementPage Instance;

    public RectTransform itemContent;

    public ProgressBar progressBar;
    public TMPro.TextMeshProUGUI levelText;
    public TMPro.TextMeshProUGUI progressText;
    UITweenData levelTxtData;

    /// <summary>
    /// maxLevel is reused as scratch: SetSort overwrites it per item, and SetData sets it to the
    /// experience table's row count.
    /// </summary>
    private int curLevel;
    private int maxLevel;
    private int curExperienct;
    private int targetExperience;

    public List<GameObject> rewardIcons;
    public GameObject shadowBg;
    public GameObject boxImg;
    public GameObject rewardTip;
    public Image rewardIcon;
    public Image rewardBg;

    public CanvasGroup boxCG;
    public CanvasGroup shadowCG;
    private UITweenData shadowData;
    private UITweenData boxImgData;
    private UITweenData tipData;

    public ScrollRect scrollRect;

    private List<AchievementItem> achievementItems;

    public GameObject finishGo;
    public GameObject jingDuEff;

    private bool isShowPage = false;
    public void ShowTween(float delay = 0f)
    {
        // Nothing animates while the main-line tab is current, and isShowPage stays as it was.
        if (TaskPage.Instance.CurPageType == TaskPageType.MainLine)
        {
            return;
        }
        isShowPage = true;
        {
            // With delay 0, the shadow scales up from zero and fades in over 0.25s. The box drops
            // 260 units with InOutBack. At 0.17s it widens to 115% and flattens to 92% over 0.11s,
            // then settles by 0.37s.
            shadowData.transform.localScale = Vector2.zero;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(shadowData.transform.DOScale(shadowData.oriLocalScale, 0.25f));
            sequence.SetDelay(delay);
            shadowCG.alpha = 0f;
            shadowCG.DOFade(1, 0.25f).SetDelay(delay);

            boxCG.alpha = 0f;
            boxCG.DOFade(1, 0.18f).SetDelay(delay);
            boxImgData.transform.localPosition = new Vector2(boxImgData.oriLocalPos.x, boxImgData.oriLocalPos.y + 260f);
            boxImgData.transform.DOLocalMoveY(boxImgData.oriLocalPos.y, 0.25f).SetEase(DG.Tweening.Ease.InOutBack).SetDelay(delay);
            Sequence boxSquashSeq = DOTween.Sequence();
            boxSquashSeq.Append(boxImgData.transform.DOScale(new Vector2(boxImgData.oriLocalScale.x * 1.15f, boxImgData.oriLocalScale.y * 0.92f), 0.11f));
            boxSquashSeq.Append(boxImgData.transform.DOScale(boxImgData.oriLocalScale, 0.09f));
            boxSquashSeq.SetDelay(delay + 0.17f);
            // The tip starts 0.65s after the box. It grows to 1.25x over 0.15s, and the second
            // tween starts exactly when the first ends, shrinking it back to 1x.
            delay += 0.65f;
            tipData.transform.localScale = Vector2.zero;
            tipData.transform.DOScale(tipData.oriLocalScale * 1.25f, 0.15f).SetDelay(delay);
            tipData.transform.DOScale(tipData.oriLocalScale, 0.15f).SetDelay(0.15f + delay);
        }

        // The bar always refills from 0 here. For example, 30/200 animates 0 to 0.15 over 0.6s. A
        // ratio below 0.01 leaves the bar untouched.
        float startP = 0;
        float target = curExperienct * 1.0f / targetExperience;
        if (Mathf.Abs(startP - target) >= 0.01f)
        {
            DOTween.To(value =>
            {
                progressBar.SetProgress(value);
            }, startP, target, 0.6f);
        }
        SetSort();
    }

    //更改item的PageType
    public void PageChangeRefresh()
    {
        for (int i = 0; i < achievementItems.Count; i++)
        {
            achievementItems[i].PageChangeRefresh();
        }
    }

    //item的补完动画
    public void ComplementAnim(int TransformIndex)
    {
        // Slides every item from TransformIndex onward up one 260-unit row, each starting 0.05s
        // after the previous one. With index 2 of 5 children, items 2, 3 and 4 start at 0.05, 0.10
        // and 0.15s. After the last start delay, the layout is re-enabled and the indices are
        // renumbered.
        int itemAmount = itemContent.childCount;

        if (TransformIndex >= itemAmount)
        {
            return;
        }

        float animDelay = 0f;
        for (int i = TransformIndex; i < itemAmount; i++)
        {
            animDelay = animDelay + 0.05f;
            itemContent.GetChild(i).transform.DOLocalMoveY(itemContent.GetChild(i).transform.localPosition.y + 260.0f, 0.15f).SetEase(Ease.OutQuad).SetDelay(animDelay);
        }
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(animDelay);
        sequence.OnComplete(() =>
        {
            itemContent.GetComponent<VerticalLayoutGroup>().enabled = true;
            RefreshTransformIndex();
        });
    }

    //移动Item到最后一位
    public void MoveItemToBottom(int TransformIndex)
    {
        int itemAmount = itemContent.childCount;

        if (TransformIndex >= itemAmount)
        {
            return;
        }
        // Parks the item one row below the current last child. The layout group is disabled so
        // this manual position is not overwritten when the sibling order changes.
        Transform tmpTrans = itemContent.GetChild(TransformIndex);
        float posx = itemContent.GetChild(itemAmount - 1).localPosition.x;
        float posy = itemContent.GetChild(itemAmount - 1).localPosition.y - 260.0f;
        tmpTrans.transform.localPosition = new Vector2(posx, posy);

        itemContent.GetComponent<VerticalLayoutGroup>().enabled = false;

        tmpTrans.SetAsLastSibling();

    }

    public void SetSort()
    {
        // Maxed achievements are hidden. An unfinished one whose count has reached the target for
        // its current level moves to the first sibling. Each later such item lands above the
        // earlier ones, so claimable items end up at the top in reverse list order.
        for (int i = 0; i < achievementItems.Count; i++)
        {
            string a_type = SingletonBase<AchievementData>.Instance.GetAchievementType(achievementItems[i].Index);
            maxLevel = SingletonBase<AchievementData>.Instance.GetMaxLevel(achievementItems[i].Index);
            if (SingletonBase<PlayerAchievementData>.Instance.GetLevel(a_type) >= maxLevel)
            {
                achievementItems[i].gameObject.SetActive(false);
            }
            else
            {
                achievementItems[i].gameObject.SetActive(true);
                int curCount = SingletonBase<PlayerAchievementData>.Instance.GetCount(a_type);
                // The target array is indexed by the player's current level for this type. For
                // example, level 2 with targets [10,50,100] and count 120 qualifies.
                int targetCount = SingletonBase<AchievementData>.Instance.GetTargetCountArr(achievementItems[i].Index)[SingletonBase<PlayerAchievementData>.Instance.GetLevel(a_type)];
                if (curCount >= targetCount)
                {
                    achievementItems[i].transform.SetAsFirstSibling();
                }
            }
        }

        // Re-enabling the layout makes the new sibling order the on-screen order. The indices are
        // then renumbered, and a normalized position of 1 scrolls to the top.
        itemContent.GetComponent<VerticalLayoutGroup>().enabled = true;

        RefreshTransformIndex();
        scrollRect.verticalNormalizedPosition = 1.0f;

        int itemCount = itemContent.childCount;
        if (this.gameObject.activeInHierarchy)
        {
            float animDelay = 0;
            // childCount includes hidden children, so an inactive item still pushes the next
            // item's delay back by 0.05s.
            for (int i = 0; i < itemCount; i++)
            {
                animDelay = animDelay + 0.05f;
                itemContent.GetChild(i).GetComponent<AchievementItem>().Tween(animDelay);
            }
        }
    }

    //重置item的TransformIndex - 成就
    void RefreshTransformIndex()
    {
        // Keeps each item's TransformIndex equal to its sibling index, so the value handed to
        // MoveItemToBottom or ComplementAnim addresses the right GetChild.
        int itemAmount = itemContent.childCount;
        for (int i = 0; i < itemAmount; i++)
        {
            itemContent.GetChild(i).GetComponent<AchievementItem>().TransformIndex = i;
        }
    }


    public override void Init()
    {
        base.Init();

        Instance = this;
        jingDuEff.SetActive(false);
        levelTxtData = new UITweenData(levelText.transform);

        shadowData = new UITweenData(shadowBg.transform);
        boxImgData = new UITweenData(boxImg.transform);
        tipData = new UITweenData(rewardTip.transform);

        // Clearing the list on a repeated Init stops references to the previous items from piling
        // up beside the new ones.
        if (achievementItems == null)
        {
            achievementItems = new List<AchievementItem>();
        }
        else
        {
            achievementItems.Clear();
        }
        int itemAmount = SingletonBase<AchievementData>.Instance.GetDataRow();
        // Each row is 260 units tall plus 220 of padding. For example, 10 rows give a height of
        // 2820.
        itemContent.sizeDelta = new Vector2(1080, 260 * itemAmount + 220);
        for (int i = 0; i < itemAmount; i++)
        {
            GameObject achievementItem = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("AchievementItem");
            achievementItem.transform.SetParent(itemContent);
            achievementItem.transform.localScale = Vector3.one;
            AchievementItem itemObject = achievementItem.GetComponent<AchievementItem>();
            // Item indices start at 1, matching the achievement data index used in SetSort.
            itemObject.Init(i + 1);
            achievementItems.Add(itemObject);
        }

        SetData();

        // Both events route to SetData, and the handler ignores the event's argument.
        SingletonBase<PlayerAchievementData>.Instance.LevelChange += DataChangeEvent;
        SingletonBase<PlayerAchievementData>.Instance.ExperienceChange += DataChangeEvent;

        lastLevel = SingletonBase<PlayerAchievementData>.Instance.Level;
    }

    private void DataChangeEvent(int data)
    {
        SetData();
    }

    /// <summary>
    /// The level seen at the previous SetData call. It decides whether the bar continues or
    /// restarts and whether the level text pulses.
    /// </summary>
    private int lastLevel = 0;
    private void SetData()
    {
        curLevel = SingletonBase<PlayerAchievementData>.Instance.Level;
        maxLevel = SingletonBase<AchievementExperienceData>.Instance.GetDataRow();
        curExperienct = SingletonBase<PlayerAchievementData>.Instance.Experience;
        targetExperience = SingletonBase<AchievementExperienceData>.Instance.GetExperience(curLevel);

        // The glow effect appears only once the bar is more than 6% full.
        jingDuEff.SetActive(curExperienct * 1.0f / targetExperience > 0.06f);
        float startP = progressBar.GetCurProgress();
        float target = curExperienct * 1f / targetExperience;
        // The bar continues from its current fill only when it rises by at least 0.01 within the
        // same level. For example, 0.40 goes to 0.55. A level-up, a drop or a tiny change restarts
        // it from 0, so reaching level 4 with 20/300 animates 0 to 0.067.
        if (Mathf.Abs(startP - target) >= 0.01f && target > startP && lastLevel == curLevel)
        {
            DOTween.To(value =>
            {
                progressBar.SetProgress(value);
            }, startP, target, 0.6f);
        }
        else
        {
            DOTween.To(value =>
            {
                progressBar.SetProgress(value);
            }, 0, target, 0.6f);
        }

        progressText.text = curExperienct + "/" + targetExperience;
        if (lastLevel != curLevel)
        {
            lastLevel = curLevel;

            // On a level change, the level text swells to 1.22x over 0.23s, then returns over
            // 0.18s.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(levelTxtData.transform.DOScale(levelTxtData.GetOriScale() * 1.22f, 0.23f));
            sequence.Append(levelTxtData.transform.DOScale(levelTxtData.GetOriScale(), 0.18f));
        }
        levelText.text = "成就等级：" + curLevel;

        PropType rewardType = SingletonBase<AchievementExperienceData>.Instance.GetRewardType(curLevel);
        // Reward types other than these four keep whatever background sprite was set before.
        switch (rewardType)
        {
            case PropType.StrengTicket:
            case PropType.AdvTicket:
                rewardBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "bg-cj-bxjld");
                break;
            case PropType.ThdAttrTicket:
            case PropType.BattleCard:
                rewardBg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "bg-cj-bxjld2");
                break;
        }

        CheckFinishAll();

        // Icon i is shown only for the reward type whose numeric value is i+1. If the value is
        // outside the list range, every icon is hidden.
        for (int i = 0; i < rewardIcons.Count; i++)
        {
            rewardIcons[i].SetActive(i == (int)rewardType - 1);
        }
    }

    public void CheckFinishAll()
    {
        // The finish marker shows only when every item reports finished. An empty list counts as
        // finished.
        bool isFinishAll = true;
        for (int i = 0; i < achievementItems.Count; i++)
        {
            if (!achievementItems[i].IsFinish())
            {
                isFinishAll = false;
                break;
            }
        }
        finishGo.SetActive(isFinishAll);
    }

    public bool IsHasFinish()
    {
        // Returns true as soon as any item is finished and false for an empty list. Unlike
        // CheckFinishAll, it changes nothing on screen.
        bool isHasFinish = false;
        for (int i = 0; i < achievementItems.Count; i++)
        {
            if (achievementItems[i].IsFinish())
            {
                isHasFinish = true;
                break;
            }
        }
        return isHasFinish;
    }
}
