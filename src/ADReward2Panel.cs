/*
 * Runs a pop-up that pauses the game and offers two different random power-ups: the player takes
 * one for free, or watches a rewarded video to get both. Show picks the pair into propType1 and
 * propType2. Every click handler and analytics event reads that pair, so Show must run before any
 * click. Each claim applies the prop through OnGet, fills RewardPanel, and closes this panel from
 * RewardPanel's close callback. Ads are requested on show, on each pick and on hide, and the game
 * resumes on close or hide depending on the free-toy build setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ADReward2Panel: BasePanel
{
    /// <summary>
    /// Assigned in Init; stays null until Init has run.
    /// </summary>
    public static ADReward2Panel Instance;

    public ShowUIModel showUIModel;
    public TextMeshProUGUI tipsTxt;
    public CanvasGroup tipsCG;
    public RawImage modelImg;

    private PropType propType1;
    private PropType propType2;
    public TextMeshProUGUI desc1Txt;
    public TextMeshProUGUI desc2Txt;
    public Image icon1;
    public Image icon2;

    public GameObject allBtn;
    
    /// <summary>
    /// Maps each of the four offered prop types to the description text shown under its icon; Show
    /// indexes it directly, so any type offered must have an entry here.
    /// </summary>
    private Dictionary<PropType, string> descDic;
    public override void Init()
    {
        base.Init();
        Instance = this;
        descDic = new Dictionary<PropType, string>();
        descDic.Add(PropType.Magnet, "吸附周围能量币");
        descDic.Add(PropType.Shield, "抵挡伤害1次");
        descDic.Add(PropType.DoubleEnergy, "获得双倍能量币");
        descDic.Add(PropType.DoubleScore, "获得双倍积分");
    }

    public override void Show()
    {
        base.Show();

        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ADReward2PanelStart, null);
        MonoSingletonBase<HandPanel>.Instance.Show(HandShowType.ADReward2Panel);
        // The game stays paused until a close path or Hide calls Resume.
        MonoSingletonBase<GameController>.Instance.Pause();

        this.modelImg.gameObject.SetActive(true);
        this.showUIModel.gameObject.SetActive(true);
        this.showUIModel.LoadModel(4, PanelType.ShopPanel);

        // The tips group starts invisible and at zero scale. After 0.5 s it fades in over 0.2 s,
        // while the sequence overshoots to 1.15 over 0.35 s and settles to 1 over 0.12 s.
        tipsCG.alpha = 0;
        tipsCG.transform.localScale = Vector2.zero;
        tipsCG.DOFade(1, 0.2f).SetDelay(0.5f);
        var seq = DOTween.Sequence();
        seq.Append(tipsCG.transform.DOScale(Vector2.one * 1.15f, 0.35f)).SetEase(Ease.OutQuad);
        seq.Append(tipsCG.transform.DOScale(Vector2.one, 0.12f));
        seq.SetDelay(0.5f);

        var list = new List<PropType>
        {
            PropType.Magnet,
            PropType.Shield,
            PropType.DoubleEnergy,
            PropType.DoubleScore
        };
        // Random.Range with int arguments excludes the upper bound, so this picks index 0 to 3.
        propType1 = list[Random.Range(0, list.Count)];
        int gameCount = SingletonBase<PlayerData>.Instance.GameCount;
        // Every fifth game overrides the pick with Magnet: a GameCount of 4, 9 or 14 makes
        // gameCount + 1 divisible by 5, while a count of 0 never qualifies.
        if (gameCount > 0 && (gameCount+1) %5 == 0)
        {
            propType1=PropType.Magnet;
        }
        string iconName = SingletonBase<PropTypeData>.Instance.GetIconName((int) propType1);
        this.icon1.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        this.icon1.SetNativeSize();
        this.desc1Txt.text = descDic[propType1];
        // Removing the first pick leaves three candidates, so propType2 always differs from
        // propType1.
        list.Remove(propType1);
        propType2 = list[Random.Range(0, list.Count)];
        this.desc2Txt.text = descDic[propType2];
        string iconName2 = SingletonBase<PropTypeData>.Instance.GetIconName((int) propType2);
        this.icon2.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName2);
        this.icon2.SetNativeSize();
        
        // The persisted show counter is incremented before the event, so the event reports a count
        // that includes this showing.
        SingletonBase<PlayerData>.Instance.playerData.adInfo.AD_IWantAll_Show++;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_IWantAll_Show, "State", 
            "show",
            "count",
            SingletonBase<PlayerData>.Instance.playerData.adInfo.AD_IWantAll_Show.ToString(),
            "type1",
            propType1.ToString(),
            "type2",
            propType2.ToString());
    }

    public override void Resume()
    {
        base.Resume();
    }

    private string GetPropName(PropType propType)
    {
        return SingletonBase<PropTypeData>.Instance.GetName((int)propType);
    }
    
    /// <summary>
    /// Grants only the first offered prop. clickType 1 and 2 only select which label is logged; any
    /// other value skips the event, but the prop is still granted.
    /// </summary>
    public void OnReward1Click(int clickType)
    {
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneRewardSelectOne, null);

        switch (clickType)
        {
            case 1:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.TWOtoONEpanelAward, "Type", GetPropName(propType1), "Click", "按钮");
                break;
            case 2:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.TWOtoONEpanelAward, "Type", GetPropName(propType1), "Click", "奖励栏");
                break;
        }
        OnGet(propType1);
        RewardPanel.Instance.InitData((int) propType1, 1);

        // The panel closes only after RewardPanel closes. The callback resumes the game and calls
        // the base close, so this class's OnCloseClick and its close event are not used here.
        UIManager.Instance.ShowPanel(PanelType.RewardPanel,()=> { MonoSingletonBase<GameController>.Instance.Resume();base.OnCloseClick();});
    }

    /// <summary>
    /// Same flow as OnReward1Click, applied to propType2.
    /// </summary>
    public void OnReward2Click(int clickType)
    {
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneRewardSelectOne, null);
        switch (clickType)
        {
            case 1:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.TWOtoONEpanelAward, "Type", GetPropName(propType2), "Click", "按钮");
                break;
            case 2:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.TWOtoONEpanelAward, "Type", GetPropName(propType2), "Click", "奖励栏");
                break;
        }
        OnGet(propType2);
        RewardPanel.Instance.InitData((int) propType2, 1);

        UIManager.Instance.ShowPanel(PanelType.RewardPanel, () => { MonoSingletonBase<GameController>.Instance.Resume(); base.OnCloseClick(); });
    }

    /// <summary>
    /// Starts the matching effect on the player controller; the shield is started with argument 0
    /// and double energy with false. Types outside the four offered do nothing.
    /// </summary>
    private void OnGet(PropType propType)
    {
        switch (propType)
        {
            case PropType.Magnet:
                PlayerController.Instance.playerPropController.StartMagnet();
                break;
            case PropType.Shield:
                PlayerController.Instance.playerPropController.StartProtectShield(0);
                break;
            case PropType.DoubleEnergy:
                PlayerController.Instance.playerPropController.StartDoubleCoin(false);
                break;
            case PropType.DoubleScore:
                PlayerController.Instance.playerPropController.StartDoubleScore();
                break;
            default:
                break;
        }
        
    }

    /// <summary>
    /// Logs the click, then plays the rewarded video; the callback's success flag decides whether
    /// both props are granted.
    /// </summary>
    public void VideoGetClick()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_IWantAll_Click, "State", "click",
            "type1",propType1.ToString(),
            "type2",propType2.ToString());
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoIWantAll, isSuccess =>
        {
            if (isSuccess)
            {
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_IWantAll_Finish, "State", "finish",
                    "type1",propType1.ToString(),
                    "type2",propType2.ToString());
                // On success both props are applied and shown together, each with a quantity of 1.
                OnGet(propType1);
                OnGet(propType2);
                RewardPanel.Instance.InitData(new int[]{(int)propType1,(int)propType2}, new int[]{1,1});
                UIManager.Instance.ShowPanel(PanelType.RewardPanel, () =>
                {
                    // With the free-toy setting on, GetRollChangePanel is opened when the reward
                    // panel closes, before this panel closes.
                    if (BuildSetting.Instance.isOpenFreeToy)
                    {
                        GetRollChangePanel.Instance.InitData(null, false);
                        UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
                    }

                    base.OnCloseClick();
                });
            }
            else
            {
                // If the video reports failure, nothing is granted; the panel closes and the game
                // resumes.
                base.OnCloseClick();
                MonoSingletonBase<GameController>.Instance.Resume();
            }
        }, false);
    }
    
    /// <summary>
    /// Player-initiated close: besides closing, it resumes the game and logs the close event.
    /// </summary>
    public override void OnCloseClick()
    {
        base.OnCloseClick();
        MonoSingletonBase<GameController>.Instance.Resume();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.TWOtoONEpanel_Close, "State", "close");
    }

    /// <summary>
    /// Requests the end-of-panel ad every time the panel hides, whichever path closed it.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ADReward2PanelEnd, null);
        // With free toy on, Resume is left to the path that closed the panel.
        if (!BuildSetting.Instance.isOpenFreeToy)
        {
            MonoSingletonBase<GameController>.Instance.Resume();
        }
        
    }
}
