/*
 * Runs the free toy wheel. RefreshPB loads the lottery entries and rewrites their weights from the
 * player's toy progress. RefreshTurnTable feeds those entries to the wheel slots and the draw
 * button, and RefreshChangeReward lays out the toy progress items. A click spends a stored draw or
 * plays an ad, and OnDraw then picks a target slot by weight and blocks UI raycasts. The OnLottery
 * coroutine steps a highlight round the wheel until it stops on that slot, and GetReward grants
 * the toy, re-enables input and refreshes weights and slots; Hide kills the six chase-light loops
 * and fires the callback set by InitData.
 */
#region Namespace
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#endregion
public class FreeToyPanel : BasePanel
{
    /// <summary>
    /// Set in Init so other panels can reach the panel, as GetRollChangePanel does to hand over its
    /// callback.
    /// </summary>
    public static FreeToyPanel Instance;
    //滚轮
    public List<FreeToyLotteryItem> freeToyLotteries;
    //转换项
    public List<FreeToyItem> freeToyItems;
    /// <summary>
    /// Filled by RefreshPB; slot i shows entry i and the drawn index is read back from it, so its
    /// order must match freeToyLotteries.
    /// </summary>
    private List<FreeToyLottery> toyLotteryItems;
    public LoopTxt loopTxt;
    //抽奖个数
    public GameObject goBtnNormal, goBtnAd;
    public TextMeshProUGUI goBtnCountTxt;
    //设定种子id
    private int targetIndex;
    private int targetId = 1;
    /// <summary>
    /// Full wheel turns before the highlight stops; OnDraw sets it to 2 before each spin.
    /// </summary>
    private int loopCount = 5;
    /// <summary>
    /// Supplied by InitData, invoked at most once by Hide and then cleared.
    /// </summary>
    private Action callBack;
    //动画
    public GameObject titleGo;
    private UITweenData titleGoData;

    public GameObject contentGo;
    private UITweenData contentGoData;

    public GameObject drawBtn;
    private UITweenData drawBtnData;

    public GameObject tips1;
    private UITweenData tips1Data;
    public List<GameObject> leftLights, rightLights;
    public GameObject handObj;


    /// <summary>
    /// Runs a looping chase light: each tick lights child childIndex of one light, waits interval,
    /// turns it off and moves to the next light, wrapping to 0 past the end.
    /// </summary>
    void ShowLight(string id, int startIndex, List<GameObject> lights, int childIndex, float interval)
    {
        // Killing by id first means a call with a new interval replaces the running loop instead
        // of adding a second; OnDraw and GetReward rely on this to switch between 0.09 and 0.12
        // second steps.
        DOTween.Kill(id, false);
        Sequence seq = DOTween.Sequence();
        // startIndex is captured by both callbacks, so it persists across loops; it wraps before
        // lighting, so the same in-range index is used to turn the light on and then off.
        seq.AppendCallback(() =>
        {
            if (startIndex >= lights.Count)
            {
                startIndex = 0;
            }
            lights[startIndex].transform.GetChild(childIndex).gameObject.SetActive(true);
        });
        seq.AppendInterval(interval);
        seq.AppendCallback(() =>
        {
            lights[startIndex].transform.GetChild(childIndex).gameObject.SetActive(false);
            startIndex++;
        });
        // int.MaxValue loops keep the chase running until it is killed by id.
        seq.SetLoops(int.MaxValue).SetId(id);
    }

    public override void Show()
    {
        base.Show();
        #region 动效重置
        // Clears any highlight left on a slot from an earlier spin.
        for (int i = 0; i < freeToyLotteries.Count; i++)
        {
            freeToyLotteries[i].lightImg.SetActive(false);
        }

        #endregion

        PlayShowAnim();

        loopTxt.AddMessage();

        // RefreshPB must run before RefreshTurnTable because it fills toyLotteryItems, which the
        // wheel slots read.
        RefreshPB();
        RefreshTurnTable();
        RefreshChangeReward();

        // Each side runs three loops starting at lights 2, 1 and 0 on children 0, 1 and 2, so the
        // three child lights chase one light apart.
        ShowLight("FreeToyPanel_left_lightSeq1", 2, leftLights, 0, 0.12f);
        ShowLight("FreeToyPanel_left_lightSeq2", 1, leftLights, 1, 0.12f);
        ShowLight("FreeToyPanel_left_lightSeq3", 0, leftLights, 2, 0.12f);
        ShowLight("FreeToyPanel_right_lightSeq1", 2, rightLights, 0, 0.12f);
        ShowLight("FreeToyPanel_right_lightSeq2", 1, rightLights, 1, 0.12f);
        ShowLight("FreeToyPanel_right_lightSeq3", 0, rightLights, 2, 0.12f);

        handObj.SetActive(true);
    }

    private void PlayShowAnim()
    {
        #region 动效
        float time = 0f;
        // Content starts squashed and bounces through 1.08, 0.96 and 1.03 of its recorded height
        // before settling, about 0.73 seconds in all including the opening wait.
        contentGoData.transform.localScale = new Vector2(.96f, .83f);
        Vector2 scale1 = new Vector2(contentGoData.GetOriScale().x * (1f), contentGoData.GetOriScale().y * (1.08f));
        Vector2 scale2 = new Vector2(contentGoData.GetOriScale().x * (1f), contentGoData.GetOriScale().y * (0.96f));
        Vector2 scale3 = new Vector2(contentGoData.GetOriScale().x * (1f), contentGoData.GetOriScale().y * (1.03f));
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(.145f);
        seq.Append(contentGoData.transform.DOScale(scale1, .16f));
        seq.Append(contentGoData.transform.DOScale(scale2, .17f).SetEase(Ease.OutCubic));
        seq.Append(contentGoData.transform.DOScale(scale3, .13f));
        seq.Append(contentGoData.transform.DOScale(contentGoData.GetOriScale(), .12f).SetEase(Ease.OutCubic));
        time += .15f;

        titleGoData.transform.localScale = Vector2.zero;
        titleGoData.transform.DOScale(titleGoData.GetOriScale(), 0.38f).SetDelay(time).SetEase(Ease.OutBack);

        // Slots pop in 0.05 seconds apart from 0.15 seconds, so with eight slots the last starts
        // at 0.5 seconds.
        float lotteryDelay = time;
        for (int i = 0; i < freeToyLotteries.Count; i++)
        {
            freeToyLotteries[i].transform.localScale = Vector2.zero;
        }
        for (int i = 0; i < freeToyLotteries.Count; i++)
        {
            freeToyLotteries[i].transform.DOScale(1, 0.28f).SetDelay(lotteryDelay);
            lotteryDelay += .05f;
        }

        drawBtnData.transform.localScale = Vector2.zero;
        drawBtnData.transform.DOScale(Vector2.one, 0.30f).SetDelay(time);
        #endregion
        float itemDelay= time;
        // All items are hidden before any starts its show animation, and each starts 0.055 seconds
        // after the one before.
        for (int i = 0; i < freeToyItems.Count; i++)
        {
            freeToyItems[i].HideItem();
        }

        for (int i = 0; i < freeToyItems.Count; i++)
        {
            freeToyItems[i].ShowAnim(itemDelay);
            itemDelay += .055f;
        }
       
    }
    public override void Init()
    {
        base.Init();
        Instance = this;
        // PlayShowAnim reads GetOriScale from these wrappers, so Init must run before Show.
        titleGoData = new UITweenData(titleGo.transform);
        contentGoData = new UITweenData(contentGo.transform);
        drawBtnData = new UITweenData(drawBtn.transform);
        tips1Data = new UITweenData(tips1.transform);
    }

    public void InitData(Action callBack)
    {
        this.callBack = callBack;
    }

    public override void Hide()
    {
        // The light loops stop with the panel; Show starts them again.
        DOTween.Kill("FreeToyPanel_left_lightSeq1");
        DOTween.Kill("FreeToyPanel_left_lightSeq2");
        DOTween.Kill("FreeToyPanel_left_lightSeq3");
        DOTween.Kill("FreeToyPanel_right_lightSeq1");
        DOTween.Kill("FreeToyPanel_right_lightSeq2");
        DOTween.Kill("FreeToyPanel_right_lightSeq3");
        base.Hide();
        // The callback fires at most once per InitData, since it is cleared right after the call.
        if (callBack != null)
        {
            callBack();
            callBack = null;
        }

        // Gameplay resumes on close in every scene except SkyCity.
        if (SingletonBase<GameData>.Instance.CurRunSceneType != SceneType.SkyCity)
        {
            MonoSingletonBase<GameController>.Instance.Resume();
        }
    }

    //刷新转换项
    public void RefreshChangeReward()
    {
        var freeToys = FreeToySetting.Instance.freeToys;

        // Items past the end of the settings list, or whose setting type is None, are hidden; the
        // others are initialised with their index.
        for (int i = 0; i < freeToyItems.Count; i++)
        {
            if (i >= freeToys.Count||freeToys[i].freeToyType == FreeToyType.None)
            {
                freeToyItems[i].gameObject.SetActive(false);
            }
            else
            {
                freeToyItems[i].gameObject.SetActive(true);
                freeToyItems[i].Init(i);
            }
        }
    }

    //刷新转盘
    public void RefreshTurnTable()
    {
        // Slot i takes entry i, so toyLotteryItems must hold at least as many entries as there are
        // slots.
        for (int i = 0; i < freeToyLotteries.Count; i++)
        {
            freeToyLotteries[i].Init(toyLotteryItems[i]);
        }

        int drawCount = SingletonBase<PlayerFreeToyData>.Instance.DrawCount;
        goBtnNormal.gameObject.SetActive(drawCount > 0);
        goBtnAd.gameObject.SetActive(drawCount <= 0);
        // The count label is only rewritten while draws remain; with none left, the ad button
        // shows instead.
        if (SingletonBase<PlayerFreeToyData>.Instance.DrawCount > 0)
        {
            goBtnCountTxt.text = $"(剩余{drawCount}次)";
        }
    }

    //设置概率
    public void RefreshPB()
    {
        FreeToySetting.Instance.GetFreeToyLottery(out toyLotteryItems);
        // When any toy is above 80% progress, slot 1 becomes an empty prize, toys above 75% get
        // weight 0 and empty slots get weight 50. Example: a toy at 9 of 10 (0.9) triggers this,
        // while another toy at 7 of 10 (0.7) keeps its weight.
        if (PBFunWeakest()==true)
        {
            toyLotteryItems[1].freeToyType = FreeToyType.None;
            for (int i = 0; i < toyLotteryItems.Count; i++)
            {
                if (GetFreeToyProgree(toyLotteryItems[i].freeToyType) > 0.75f)
                {
                    toyLotteryItems[i].pb = 0f;
                }
                // This test comes after the 75% test, so empty slots always end at weight 50
                // whatever progress reads for None.
                if (toyLotteryItems[i].freeToyType == FreeToyType.None)
                {
                    toyLotteryItems[i].pb = 50f;
                }
            }
        }
        else if (PBFunWeaker()==true)
        {
            toyLotteryItems[1].freeToyType = FreeToyType.None;
            for (int i = 0; i < toyLotteryItems.Count; i++)
            {
                if (toyLotteryItems[i].freeToyType == FreeToyType.None)
                {
                    toyLotteryItems[i].pb = 30f;
                }
            }
        }
    }

    /// <summary>
    /// True as soon as one non-None toy's progress exceeds half; PBFunWeakest below does the same
    /// with 0.8.
    /// </summary>
    public bool PBFunWeaker()
    {
        var freeToys = FreeToySetting.Instance.freeToys;
        for (int i = 0; i < freeToys.Count; i++)
        {
            if (freeToys[i].freeToyType != FreeToyType.None && GetFreeToyProgree(freeToys[i].freeToyType) > .5f)
            {
                return true;
            }
        }
        return false;
    }
    
    public bool PBFunWeakest()
    {
        var freeToys = FreeToySetting.Instance.freeToys;
        for (int i = 0; i < freeToys.Count; i++)
        {
            if (freeToys[i].freeToyType != FreeToyType.None && GetFreeToyProgree(freeToys[i].freeToyType) > .8f)
            {
                return true;
            }
        }
        return false;
    }
    private float GetFreeToyProgree(FreeToyType freeToyType)
    {
        int progressCount = SingletonBase<PlayerFreeToyData>.Instance.GetToyProgressCount(freeToyType);
        int maxCount = FreeToySetting.Instance.GetFreeToyMaxCount(freeToyType);
        // Multiplying by 1f forces float division, so 3 of 4 gives 0.75 rather than 0.
        return progressCount * 1f / maxCount;
    }

    public void OnLotteryBtnClick()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.WheelPlay_Local_Click);
        handObj.SetActive(false);

        // With no stored draws the spin is paid for by a rewarded ad: only a successful ad starts
        // it, and a failure brings the hand hint back.
        if (SingletonBase<PlayerFreeToyData>.Instance.DrawCount <= 0)
        {
            MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoFreeToy, (isSuccess) =>
            {
                if (isSuccess == true)
                {
                    OnDraw();
                    CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.WheelPlay_Local_Finish);
                }
                else
                {
                    handObj.SetActive(true);
                }
            },false);
        }
        else
        {
            // The draw is spent before spinning, and RefreshTurnTable updates the button and the
            // remaining count at once.
            SingletonBase<PlayerFreeToyData>.Instance.DrawCount--;
            RefreshTurnTable();
            OnDraw();
        }
    }

    private void OnDraw()
    {
        // Restarting the chase lights with 0.09 second steps speeds them up during the spin;
        // GetReward sets them back to 0.12.
        ShowLight("FreeToyPanel_left_lightSeq1", 2, leftLights, 0, 0.09f);
        ShowLight("FreeToyPanel_left_lightSeq2", 1, leftLights, 1, 0.09f);
        ShowLight("FreeToyPanel_left_lightSeq3", 0, leftLights, 2, 0.09f);
        ShowLight("FreeToyPanel_right_lightSeq1", 2, rightLights, 0, 0.09f);
        ShowLight("FreeToyPanel_right_lightSeq2", 1, rightLights, 1, 0.09f);
        ShowLight("FreeToyPanel_right_lightSeq3", 0, rightLights, 2, 0.09f);

        SingletonBase<PlayerFreeToyData>.Instance.WheelPlay_Accumulate++;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.WheelPlay_Accumulate);

        for (int i = 0; i < freeToyLotteries.Count; i++)
        {
            freeToyLotteries[i].lightImg.SetActive(false);
        }

        // The weight list keeps toyLotteryItems order, so the index GetRand returns points back at
        // the chosen entry.
        List<float> toyLotteryItemsPbList = toyLotteryItems.Select(x => x.pb).ToList();
        targetIndex = ProbabilityMgr.GetRand(toyLotteryItemsPbList);

        targetId = targetIndex + 1;
        // Two full turns plus targetId steps; see OnLottery.
        loopCount = 2;

        Debug.LogWarning("抽到了id:" + targetId);
        // UI raycasts stay off for the whole spin, so no button can be pressed until GetReward
        // turns them back on.
        UIManager.Instance.SetGraphicRaycasterState(false);
        StartCoroutine(OnLottery());
    }

    void GetReward()
    {
        handObj.SetActive(true);
        UIManager.Instance.SetGraphicRaycasterState(true);
        ShowLight("FreeToyPanel_left_lightSeq1", 2, leftLights, 0, 0.12f);
        ShowLight("FreeToyPanel_left_lightSeq2", 1, leftLights, 1, 0.12f);
        ShowLight("FreeToyPanel_left_lightSeq3", 0, leftLights, 2, 0.12f);
        ShowLight("FreeToyPanel_right_lightSeq1", 2, rightLights, 0, 0.12f);
        ShowLight("FreeToyPanel_right_lightSeq2", 1, rightLights, 1, 0.12f);
        ShowLight("FreeToyPanel_right_lightSeq3", 0, rightLights, 2, 0.12f);
        // targetIndex was set by OnDraw before the coroutine started.
        var setting = toyLotteryItems[targetIndex];
        if (setting.freeToyType != FreeToyType.None)
        {
            // Only a real toy adds progress and opens the reward panel; an empty prize opens the
            // empty tips panel instead.
            SingletonBase<PlayerFreeToyData>.Instance.AddToyProgressCount(setting.freeToyType, setting.count);
            var freeToySetting = FreeToySetting.Instance.GetFreeToy(setting.freeToyType);

            RewardPanel.Instance.Init(setting.icon, freeToySetting.bgName, freeToySetting.name, setting.count, null);
            UIManager.Instance.ShowPanel(PanelType.RewardPanel, null);

            for (int i = 0; i < freeToyItems.Count; i++)
            {
                freeToyItems[i].Refresh();
            }

            // Progress has changed, so the weights are recomputed before RefreshTurnTable below
            // rebuilds the slots from them.
            RefreshPB();
        }
        else
        {
            UIManager.Instance.ShowPanel(PanelType.FreeToyEmptyTipsPanel, null);
        }

        RefreshTurnTable();
    }

    IEnumerator OnLottery()
    {
        // Example: loopCount 2 and targetIndex 3 give targetId 4 and 2*8+4 = 20 steps. Step i
        // lights slot i mod 8, so the last step, 19, lights slot 3, the drawn one, after about one
        // second.
        int totalJumpCount = loopCount * 8 + targetId;

        int curIndex = 0;
        int lastIndex = 0;

        for (int i = 0; i < totalJumpCount; i++)
        {
            // On the first step lastIndex and curIndex are both 0, so slot 0 is turned off and
            // straight back on.
            freeToyLotteries[lastIndex].lightImg.SetActive(false);
            freeToyLotteries[curIndex].lightImg.SetActive(true);

            yield return new WaitForSeconds(0.05f);

            lastIndex = curIndex;
            curIndex += 1;
            // The wheel is taken to have 8 slots here, whatever freeToyLotteries.Count is.
            if (curIndex >= 8)
            {
                curIndex = 0;
            }
        }

        // The highlight is left on the target slot while the reward is granted.
        GetReward();
        yield return new WaitForSeconds(0.05f * totalJumpCount);
    }
}
