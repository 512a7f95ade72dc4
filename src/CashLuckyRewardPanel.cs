/*
 * Shows a lucky-reward popup that rolls one cash turntable reward when it opens and pays it out
 * when it closes or when the player moves on to the turntable panel. InitData arms an optional
 * game pause and a one-shot close callback for the next Show, and Hide resumes the game and
 * disarms both. Show plays the entry animations, starts three looping light chasers, then calls
 * GetReward, which weights the configured lottery by each reward's progress and stores the pick in
 * cashReward. OnCloseClick and GoBtnClick both pass that stored reward to
 * CashTurnTableMgr.PopReward, so Show must run before either.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CashLuckyRewardPanel : BasePanel
{
    public static CashLuckyRewardPanel Instance;
    /// <summary>
    /// Show and the chase loops address each light's children by index 0, 1 and 2, so every light
    /// needs at least three children.
    /// </summary>
    public List<GameObject> lights;
    public GameObject titleGo;
    UITweenData titleGoData;

    public GameObject contentGo;
    UITweenData contentGoData;

    public GameObject goBtn;
    UITweenData goBtnData;

    public Image rewardIcon;

    /// <summary>
    /// callBack runs at most once, on close. isInitData marks that InitData ran for the current
    /// opening, and Show drops callBack when it did not.
    /// </summary>
    Action callBack;
    bool isInitData;
    bool isNeedPause;

    /// <summary>
    /// The reward rolled by GetReward during Show; both exit paths pay it out.
    /// </summary>
    CashReward cashReward;
    public override void Init()
    {
        base.Init();
        Instance = this;
        //购买按钮
        contentGoData = new UITweenData(contentGo.transform);
        goBtnData = new UITweenData(goBtn.transform);
        titleGoData = new UITweenData(titleGo.transform);
    }
    /// <summary>
    /// Call before Show: the values hold for the next opening only, because Hide clears isInitData
    /// and isNeedPause.
    /// </summary>
    public void InitData(Action callBack, bool needPause = true)
    {
        isNeedPause = needPause;
        this.callBack = callBack;
        isInitData = true;
    }
    public override void Hide()
    {
        base.Hide();
        isInitData = false;
        // The pause asked for in InitData holds for this opening only.
        if (isNeedPause)
        {
            isNeedPause = false;
            MonoSingletonBase<GameController>.Instance.Resume();
        }
    }

    public override void Show()
    {
        base.Show();
        // The event carries the count from before this opening, and the counter is raised
        // afterwards.
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.LuckyAward, new string[] { "count", SingletonBase<PlayerCashTurnTableData>.Instance.AdLuckyAward.ToString() });
        SingletonBase<PlayerCashTurnTableData>.Instance.AdLuckyAward += 1;
        if (isNeedPause)
        {
            MonoSingletonBase<GameController>.Instance.Pause();
        }
        // Without a fresh InitData, a callback left from an earlier opening would otherwise fire
        // on this close.
        if (!isInitData)
        {
            this.callBack = null;
        }

        // Every light and its three chase children start hidden; ShowLight reveals the lights
        // later and the chase loops toggle the children.
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].gameObject.SetActive(false);
            lights[i].transform.GetChild(0).gameObject.SetActive(false);
            lights[i].transform.GetChild(1).gameObject.SetActive(false);
            lights[i].transform.GetChild(2).gameObject.SetActive(false);

        }



        float lastTime = 0;

        // The content starts at an absolute (1.2, 0.65), passes through 0.9/1.15, 1.1/0.92 and
        // 0.96/1.08 of its resting scale, and lands on that scale at about 0.845 s (0.145 + 0.17 +
        // 0.18 + 0.16 + 0.19).
        contentGoData.transform.localScale = new Vector2(1.2f, 0.65f);

        var t = DOTween.Sequence();
        t.AppendInterval(0.145f);
        t.Append(contentGoData.transform.DOScale(new Vector2(contentGoData.GetOriScale().x * 0.9f, contentGoData.GetOriScale().y * 1.15f), 0.17f));
        t.Append(contentGoData.transform.DOScale(new Vector2(contentGoData.GetOriScale().x * 1.1f, contentGoData.GetOriScale().y * 0.92f), 0.18f).SetEase(Ease.OutSine));
        t.Append(contentGoData.transform.DOScale(new Vector2(contentGoData.GetOriScale().x * 0.96f, contentGoData.GetOriScale().y * 1.08f), 0.16f));
        t.Append(contentGoData.transform.DOScale(contentGoData.GetOriScale(), 0.19f).SetEase(Ease.OutSine));

        // The title pops in from zero at 0.35 s over 0.38 s and starts the light reveal when done;
        // the go button fades in from 0.5 s.
        lastTime += 0.35f;
        titleGoData.transform.localScale = Vector2.zero;
        titleGoData.transform.DOScale(titleGoData.GetOriScale(), 0.38f).SetEase(Ease.OutBack).SetDelay(lastTime).OnComplete(() =>
        {
            StartCoroutine(ShowLight());
        });
        lastTime += 0.15f;
        goBtn.GetComponent<CanvasGroup>().alpha = 0;
        goBtn.GetComponent<CanvasGroup>().DOFade(1, 0.35f).SetDelay(lastTime);
        lastTime += 0.25f;

        // Killing by id first keeps a reopening from stacking a second set of endless loops.
        // GoCashTurnTablePanel uses the same ids, so starting either panel's chase stops the
        // other's.
        DOTween.Kill("getrollchangepanel_lightSeq1");
        DOTween.Kill("getrollchangepanel_lightSeq2");
        DOTween.Kill("getrollchangepanel_lightSeq3");

        // Three chasers each light one child (0, 1, 2) of one light for 0.06 s, then step to the
        // next light. Starting at 2, 1 and 0 keeps them one light apart, so with 8 lights the
        // first visits 2, 3 … 7, 0, 1. The wrap check sits in the first callback, so the index is
        // reset before it is used.
        int lightIndex = 2;
        var lightSeq = DOTween.Sequence();
        lightSeq.AppendCallback(() =>
        {
            if (lightIndex >= lights.Count)
            {
                lightIndex = 0;
            }
            lights[lightIndex].transform.GetChild(0).gameObject.SetActive(true);
        });
        lightSeq.AppendInterval(0.06f);
        lightSeq.AppendCallback(() =>
        {
            lights[lightIndex].transform.GetChild(0).gameObject.SetActive(false);
            lightIndex++;
        }).SetId("getrollchangepanel_lightSeq1").SetLoops(int.MaxValue, LoopType.Restart);

        int lightIndex2 = 1;
        var lightSeq2 = DOTween.Sequence();
        lightSeq2.AppendCallback(() =>
        {
            if (lightIndex2 >= lights.Count)
            {
                lightIndex2 = 0;
            }
            lights[lightIndex2].transform.GetChild(1).gameObject.SetActive(true);
        });
        lightSeq2.AppendInterval(0.06f);
        lightSeq2.AppendCallback(() =>
        {
            lights[lightIndex2].transform.GetChild(1).gameObject.SetActive(false);
            lightIndex2++;
        }).SetId("getrollchangepanel_lightSeq2").SetLoops(int.MaxValue, LoopType.Restart);

        int lightIndex3 = 0;
        var lightSeq3 = DOTween.Sequence();
        lightSeq3.AppendCallback(() =>
        {
            if (lightIndex3 >= lights.Count)
            {
                lightIndex3 = 0;
            }
            lights[lightIndex3].transform.GetChild(2).gameObject.SetActive(true);
        });
        lightSeq3.AppendInterval(0.06f);
        lightSeq3.AppendCallback(() =>
        {
            lights[lightIndex3].transform.GetChild(2).gameObject.SetActive(false);
            lightIndex3++;
        }).SetId("getrollchangepanel_lightSeq3").SetLoops(int.MaxValue, LoopType.Restart);
        GetReward();
    }
    private void GetReward()
    {
        // The configured weights are overwritten entry by entry with the adjusted ones, so the
        // indices stay aligned with cashRewardLotterys.
        List<float> probabilityList = CashTurnTableSetting.Instance.cashRewardLottery.Select(x => x.pb).ToList();
        // Weights are cut on a deep copy, which leaves the shared CashTurnTableSetting entries
        // untouched for later rolls.
        var cashRewardLotterys = Util.DeepCloneObject(CashTurnTableSetting.Instance.cashRewardLottery);

        for (int i = 0; i < cashRewardLotterys.Count; i++)
        {
            //是否到Max
            float progress = GetRewardProgress(cashRewardLotterys[i].propType);
            // A weight is 0 at progress 0.8667 or more, keeps two thirds from 0.6, keeps one third
            // from 0.4, and stays whole below 0.4. For example, a weight of 30 becomes 20 at
            // progress 0.7 and 10 at progress 0.5.
            if (progress >= 0.8667f)
            {
                cashRewardLotterys[i].pb = 0;
            }
            else if (progress >= 0.6f)
            {
                cashRewardLotterys[i].pb *= 2 / 3f;
            }
            else if (progress >= 0.4f)
            {
                cashRewardLotterys[i].pb *= 1 / 3f;
            }
            probabilityList[i] = cashRewardLotterys[i].pb;
        }
        // The picked entry only selects a propType; the reward actually shown and stored comes
        // from GetCurLoopCashReward.
        int indexLottery = ProbabilityMgr.GetRand(probabilityList);
        var cashRewardLottery = cashRewardLotterys[indexLottery];

        var lastCashReward = CashTurnTableSetting.Instance.GetCurLoopCashReward(cashRewardLottery.propType);
        rewardIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, lastCashReward.iconName);
        rewardIcon.SetNativeSize();
        // Progress is counted when the reward is rolled at Show, not when it is paid, so the next
        // roll's weights already include it.
        SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(lastCashReward.propType, 1);
        cashReward = lastCashReward;
    }

    /// <summary>
    /// Returns the count over the configured max as a float, so 13 of 15 gives 0.8667. A max of 0
    /// gives infinity for a positive count, which zeroes the weight. It gives NaN for a count of 0,
    /// which matches no threshold and leaves the weight unchanged.
    /// </summary>
    private float GetRewardProgress(PropType propType)
    {
        int nowCount = SingletonBase<PlayerCashTurnTableData>.Instance.GetRewardProgressCount(propType);
        int maxCount = CashTurnTableSetting.Instance.GetCashRewardMaxCount(propType);
        return nowCount * 1f / maxCount;
    }

    /// <summary>
    /// Pops each light from zero through 1.25 and 0.8 to 1, starting the next light 0.048 s later
    /// so the pops overlap in a ripple.
    /// </summary>
    private IEnumerator ShowLight()
    {
        for (int i = 0; i < lights.Count; i++)
        {
            lights[i].transform.localScale = Vector2.zero;
            lights[i].gameObject.SetActive(true);
            var sq = DOTween.Sequence();
            sq.Append(lights[i].transform.DOScale((Vector2.one * 1.25f), 0.13f));
            sq.Append(lights[i].transform.DOScale((Vector2.one * 0.8f), 0.17f));
            sq.Append(lights[i].transform.DOScale((Vector2.one), 0.12f));
            yield return new WaitForSeconds(0.048f);
        }
    }

    public override void OnCloseClick()
    {
        base.OnCloseClick();
        if (callBack != null)
        {
            callBack();
            callBack = null;
        }

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.LuckyAward_Close);
        // Closing pays out one unit of the rolled reward.
        MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(cashReward.propType,1);
    }

    /// <summary>
    /// Pays the same reward as closing, but opens CashTurnTablePanel and does not run callBack.
    /// </summary>
    public void GoBtnClick()
    {
        SetPassHideAction(PanelType.CashTurnTablePanel);
        base.OnCloseClick();
        UIManager.Instance.ShowPanel(PanelType.CashTurnTablePanel, null);
        MonoSingletonBase<CashTurnTableMgr>.Instance.PopReward(cashReward.propType, 1);
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Turntable, new string[] { "State","幸运奖品" });

    }

}
