/*
 * Offers a three-way reward choice during a run: a random power-up, a currency bundle sized by
 * city progress, and a rarer reward. Show pauses the game, picks the three types, sets their icons
 * and texts and logs an analytics show event. Each claim handler, either directly or after a
 * successful video ad, routes into OnGet. OnGet applies any in-run effect, adds inventory and
 * opens RewardPanel, whose close callback either opens GetRollChangePanel or resumes the game.
 * OnGet also records the claimed type and count so that Hide can start an aircraft flight once
 * this panel is gone.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ADReward3Panel:BasePanel
{
    /// <summary>
    /// Static handle to this panel, assigned in Init, so other code can reach it without a lookup.
    /// </summary>
    public static ADReward3Panel Instance;

    /// <summary>
    /// 顶部飞行器展示
    /// </summary>
    public ShowUIModel showUIModel;

    public TextMeshProUGUI tipsTxt;
    public CanvasGroup tipsCG;
    public RawImage modelImg;

    //奖励1类型
    PropType propType1;
    public TextMeshProUGUI desc1Txt;
    public Image icon1;

    //奖励2类型
    public Image icon2Bg;
    PropType propType2;
    int propCount2;
    public TextMeshProUGUI desc2Txt;
    public Image icon2;

    //奖励3类型
    PropType propType3;
    int propCount3;
    public TextMeshProUGUI desc3Txt;
    public Image icon3;

    public GameObject reward3Btn;

    /// <summary>
    /// Text for the first reward slot; these entries are plain text with no count placeholder.
    /// </summary>
    Dictionary<PropType, string> descDic;
    /// <summary>
    /// Currency texts for the second slot; each holds a {0} placeholder filled with propCount2.
    /// </summary>
    Dictionary<PropType, string> descDic2;
    /// <summary>
    /// Rare-reward texts for the third slot; the FreeReborn entry has no placeholder and is used
    /// without string.Format.
    /// </summary>
    Dictionary<PropType, string> descDic3;

    /// <summary>
    /// Set by OnGet and read by Hide, which uses it to start a deferred flight for Aircraft.
    /// </summary>
    PropType delayPropType;
    /// <summary>
    /// Count passed to the last OnGet; Hide reads it to choose a flight of 2 or 1 for Aircraft.
    /// </summary>
    int getCount;
    public override void Init()
    {
        base.Init();
        Instance = this;
        descDic = new Dictionary<PropType, string>();
        descDic.Add(PropType.Magnet, "吸附周围能量币");
        descDic.Add(PropType.Shield, "抵挡伤害1次");
        descDic.Add(PropType.DoubleEnergy, "获得双倍能量币");
        descDic.Add(PropType.DoubleScore, "获得双倍积分");
        descDic.Add(PropType.Aircraft, "急速飞行1次");

        descDic2 = new Dictionary<PropType, string>();
        descDic2.Add(PropType.Energy, "能量币x{0}");
        descDic2.Add(PropType.Crystal, "星石x{0}");
        descDic2.Add(PropType.Jewel, "奥特宝石x{0}");

        descDic3 = new Dictionary<PropType, string>();
        descDic3.Add(PropType.FreeReborn, "免费复活1次");
        descDic3.Add(PropType.Equip_Clip, "装备碎片x{0}");
        descDic3.Add(PropType.Capsule, "奥特胶囊x{0}");
    }
    public override void Show()
    {
        base.Show();

        // Start ad spot and hand guide come first, then the game is paused; the matching Resume
        // comes from a claim flow, OnCloseClick or Hide.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ADReward3PanelStart);
        MonoSingletonBase<HandPanel>.Instance.Show(HandShowType.ADReward3Panel);

        MonoSingletonBase<GameController>.Instance.Pause();

        // Both the raw image and the model view are enabled before LoadModel so the top preview is
        // visible.
        modelImg.gameObject.SetActive(true);
        showUIModel.gameObject.SetActive(true);
        showUIModel.LoadModel(4, PanelType.ShopPanel);

        // Tips begin hidden and at zero scale; after a 0.5s delay they fade in over 0.2s while the
        // sequence below overshoots to 1.15 in 0.35s and settles to 1 in 0.12s, finishing about
        // 0.97s after Show.
        tipsCG.alpha = 0;
        tipsCG.transform.localScale = Vector2.zero;
        tipsCG.DOFade(1, 0.2f).SetDelay(0.5f);

        Sequence sequence = DOTween.Sequence();
        // Append returns the sequence, so this SetEase is set on the sequence rather than on the
        // single scale tween.
        sequence.Append(tipsCG.transform.DOScale(Vector2.one * 1.15f, 0.35f)).SetEase(Ease.OutQuad);
        sequence.Append(tipsCG.transform.DOScale(Vector2.one, 0.12f));
        sequence.SetDelay(0.5f);

        List<PropType> tempList = new List<PropType>() { PropType.Magnet, PropType.Shield, PropType.DoubleEnergy, PropType.DoubleScore, PropType.Aircraft };

        // Aircraft is offered only in the Jungle scene, so other scenes pick from four power-ups.
        if (SingletonBase<GameData>.Instance.CurRunSceneType != SceneType.Jungle)
        {
            tempList.Remove(PropType.Aircraft);
        }
        // Random.Range with int bounds excludes the upper bound, giving a uniform index from 0 to
        // Count-1.
        propType1 = tempList[UnityEngine.Random.Range(0, tempList.Count)];

        int gameCount = SingletonBase<PlayerData>.Instance.GameCount;
        // Every fifth game forces Magnet: GameCount 4 gives 5 % 5 == 0, as do 9 and 14. GameCount
        // 0 never qualifies.
        if (gameCount > 0 && ((gameCount + 1) % 5 == 0))
        {
            propType1 = PropType.Magnet;
        }
  
        string iconName = SingletonBase<PropTypeData>.Instance.GetIconName((int)propType1);
        icon1.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        icon1.SetNativeSize();
        desc1Txt.text = descDic[propType1];

        tempList.Remove(propType1);

        List<PropType> tempList2 = new List<PropType>() { PropType.Energy, PropType.Crystal, PropType.Jewel };

        // With MaxCityIndex 0 the level is 1, which is below 2, so Jewel is withheld until the
        // second city.
        if (SingletonBase<PlayerData>.Instance.MaxCityIndex + 1 < 2)
        {
            tempList2.Remove(PropType.Jewel);
        }

        propType2 = tempList2[UnityEngine.Random.Range(0, tempList2.Count)];

        string iconName2 = SingletonBase<PropTypeData>.Instance.GetIconName((int)propType2);
        icon2.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName2);
        icon2.SetNativeSize();
        // Only the first element of the configured count array is used, looked up by level
        // MaxCityIndex+1 and the chosen currency.
        propCount2 = ADReward3Config.Instance.GetAwardCounts(SingletonBase<PlayerData>.Instance.MaxCityIndex + 1, propType2)[0];

        desc2Txt.text = string.Format(descDic2[propType2], propCount2);
        string bgIconName = "bg-daoju-lan";
        // Energy keeps the default background sprite; Crystal and Jewel swap to the other one.
        switch(propType2)
        {
            case PropType.Crystal:
            case PropType.Jewel:
                bgIconName = "bg-daoju-huang"; break;
        }
        icon2Bg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, bgIconName);


        // FreeReborn is always a candidate, so the list is never empty. Equip_Clip needs both
        // equipment and a clip unlocked; Capsule needs role upgrade unlocked.
        List<PropType> tempList3 = new List<PropType>() { PropType.FreeReborn };

        if (SingletonBase<PlayerData>.Instance.IsEquipUnLock() && SingletonBase<PlayerEquipData>.Instance.HasClipUnLock())
        {
            tempList3.Add(PropType.Equip_Clip);
        }

        if (SingletonBase<PlayerData>.Instance.IsRoleUpgradeUnLock())
        {
            tempList3.Add(PropType.Capsule);
        }

        propType3 = tempList3[UnityEngine.Random.Range(0, tempList3.Count)];

        string iconName3 = SingletonBase<PropTypeData>.Instance.GetIconName((int)propType3);
        icon3.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName3);
        icon3.SetNativeSize();

        // Free revive is fixed at one and uses its text as is; the other rare types take their
        // count from the rare-award table for the current level.
        if(propType3 == PropType.FreeReborn)
        {
            propCount3 = 1;
            desc3Txt.text = descDic3[propType3];
        }
        else
        {
            propCount3 = ADReward3Config.Instance.GetRareAwardCounts(SingletonBase<PlayerData>.Instance.MaxCityIndex + 1, propType3)[0];
            desc3Txt.text = string.Format(descDic3[propType3], propCount3);
        }

        // The counter is incremented before it is sent, so the reported count already includes
        // this showing.
        SingletonBase<PlayerData>.Instance.playerData.adInfo.AD_THREEtoONEpanel_Show++;
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_THREEtoONEpanel_Show,
            "State", "show",
            "count", SingletonBase<PlayerData>.Instance.playerData.adInfo.AD_THREEtoONEpanel_Show.ToString());       
    }

    string GetPropName(PropType propType)
    {
        return SingletonBase<PropTypeData>.Instance.GetName((int)propType);
    }

    /// <summary>
    /// 按钮1
    /// </summary>
    /// <param name="clickType">1表示点击按钮，2表示点击奖励栏</param>
    public void OnReward1Click(int clickType)
    {
        // Free claim of slot 1 with count 1. clickType 1 logs a button tap and 2 logs a tap on the
        // reward bar; any other value logs nothing but still grants the reward.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneRewardSelectOne);
        switch (clickType)
        {
            case 1:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.THREEtoONEpanelAward, "Type", GetPropName(propType1), "Click", "按钮");
                break;

            case 2:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.THREEtoONEpanelAward, "Type", GetPropName(propType1), "Click", "奖励栏");
                break;
        }
        OnGet(propType1, 1);
        // This calls BasePanel's close, not the override, so the override's Resume and close event
        // are skipped; resuming comes from the RewardPanel callback in OnGet or from Hide.
        base.OnCloseClick();
    }

    /// <summary>
    /// 按钮1广告
    /// </summary>
    public void OnVideoGet1Click()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_THREEtoONEpanel_Click, "State", "click", "type", GetPropName(propType1));
        // A successful video grants slot 1 with count 2, which OnGet reads as the doubled version.
        // On failure nothing is granted, so the game is resumed here directly.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoDoubleTime, (bool isSuccess) =>
        {
            if (isSuccess)
            {
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_THREEtoONEpanel_Finish, "State", "finish", "type", GetPropName(propType1));
                OnGet(propType1, 2, true, true);
            }
            else
            {
                MonoSingletonBase<GameController>.Instance.Resume();
            }
            base.OnCloseClick();
        });
    }

    /// <summary>
    /// 按钮2
    /// </summary>
    /// <param name="clickType">1表示点击按钮，2表示点击奖励栏</param>
    public void OnReward2Click(int clickType)
    {
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneRewardSelectOne);
        switch (clickType)
        {
            case 1:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.THREEtoONEpanelAward, "Type", GetPropName(propType2), "Click", "按钮");
                break;

            case 2:
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.THREEtoONEpanelAward, "Type", GetPropName(propType2), "Click", "奖励栏");
                break;
        }
        OnGet(propType2, propCount2);
        base.OnCloseClick();
    }

    /// <summary>
    /// 按钮2广告
    /// </summary>
    public void OnVideoGet2Click()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_THREEtoONEpanel_Click, "State", "click", "type", GetPropName(propType2));
        // A successful video doubles the stored currency amount before granting, e.g. 50 becomes
        // 100. The field itself is changed, and Show resets it.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoDoubleCoin, (bool isSuccess) =>
        {
            if (isSuccess)
            {
                propCount2 *= 2;
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_THREEtoONEpanel_Finish, "State", "finish", "type", GetPropName(propType2));
                OnGet(propType2, propCount2, true, true);
            }
            else
            {
                MonoSingletonBase<GameController>.Instance.Resume();
            }
            base.OnCloseClick();
        });
    }

    /// <summary>
    /// 按钮3广告
    /// </summary>
    public void OnVideoReward3Click()
    {
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_THREEtoONEpanel_Click, "State", "click", "type", GetPropName(propType3));
        // The rare reward can only be claimed through a video; success grants propCount3, failure
        // just resumes.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.VideoRareReward, (bool isSuccess) =>
        {
            if (isSuccess)
            {
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_THREEtoONEpanel_Finish, "State", "finish", "type", GetPropName(propType3));
                OnGet(propType3, propCount3, true, true);
            }
            else
            {
                MonoSingletonBase<GameController>.Instance.Resume();
            }
            base.OnCloseClick();
        });
    }

    void DelayInvokeADFly()
    {
        PlayerController.Instance.playerMoveController.StartFly(PlayerMoveController.FlyType.ADDoubleTimeFly, 1);
    }

    void DelayIncokeNormalFly()
    {
        PlayerController.Instance.playerMoveController.StartFly(PlayerMoveController.FlyType.NormalFly, 1);
    }

    /// <summary>
    /// count defaults to 0. isAdSuccess and isNeedPause decide, once RewardPanel closes, whether
    /// GetRollChangePanel follows. The first switch applies in-run effects, and the second grants
    /// inventory and opens RewardPanel.
    /// </summary>
    void OnGet(PropType propType, int count = 0, bool isAdSuccess = false, bool isNeedPause = false)
    {
        delayPropType = propType;
        getCount = count;
        switch (propType)
        {
            case PropType.Magnet:
                PlayerController.Instance.playerPropController.StartMagnet(count);
                break;

            case PropType.Shield:
                // Count 2 (video claim) passes double the configured shield time; a free claim
                // passes 0 instead.
                if (count == 2)
                {
                    PlayerController.Instance.playerPropController.StartProtectShield(SingletonBase<GameData>.Instance.protectShieldTime * 2);
                }
                else
                {
                    PlayerController.Instance.playerPropController.StartProtectShield(0);
                }
                
                break;

            // The second argument is 2 for the video claim and 1 for the free one; Magnet and
            // DoubleScore pass count straight through.
            case PropType.DoubleEnergy:
                if (count == 2)
                    PlayerController.Instance.playerPropController.StartDoubleCoin(false, 2);
                else
                    PlayerController.Instance.playerPropController.StartDoubleCoin(false, 1);
                break;

            case PropType.DoubleScore:
                PlayerController.Instance.playerPropController.StartDoubleScore(count);
                break;

            // Free revive only bumps the run's revive counter; it has no inventory entry.
            case PropType.FreeReborn:
                SingletonBase<GameData>.Instance.FreeRebornCount += 1;
                break;
        }

        switch(propType)
        {
            case PropType.Energy:
            case PropType.Crystal:
            case PropType.Capsule:
            case PropType.Jewel:
                // Currencies and capsules go into inventory with their real count, and RewardPanel
                // shows that same count.
                SingletonBase<PlayerData>.Instance.AddPropNum(propType, count);          
                RewardPanel.Instance.InitData((int)propType, count);
                // When RewardPanel closes, an ad-earned reward opens GetRollChangePanel if the
                // build flag allows it; otherwise the game resumes. Either way this panel is then
                // closed through BasePanel.
                UIManager.Instance.ShowPanel(PanelType.RewardPanel, delegate
                {
                    if (isAdSuccess && BuildSetting.Instance.isOpenFreeToy)
                    {
                        GetRollChangePanel.Instance.InitData(null, isNeedPause);
                        UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel, null);
                    }
                    else
                    {
                        MonoSingletonBase<GameController>.Instance.Resume();
                    }
                    base.OnCloseClick();
                });
                break;

            case PropType.Magnet:
            case PropType.Shield:
            case PropType.Aircraft:
            case PropType.DoubleEnergy:
            case PropType.DoubleScore:
            case PropType.FreeReborn:
                // Power-ups and revive display a count of 1 even when the video doubled their
                // effect. Aircraft has no effect here; Hide starts its flight later.
                RewardPanel.Instance.InitData((int)propType, 1);
                UIManager.Instance.ShowPanel(PanelType.RewardPanel, delegate
                {
                    if (isAdSuccess && BuildSetting.Instance.isOpenFreeToy)
                    {
                        GetRollChangePanel.Instance.InitData(null, isNeedPause);
                        UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel, null);
                    }
                    else
                    {
                        MonoSingletonBase<GameController>.Instance.Resume();
                    }
                    base.OnCloseClick();
                });
                break;

            case PropType.Equip_Clip:
                // Starts from the drawable clip ids, which are numeric strings that double as
                // PropType values, and drops those already held. A plane clip matches when its
                // index string equals plane number (i+1) followed by the clip entry, e.g. plane 0
                // with entry 3 gives "13".
                List<string> canClips = SingletonBase<EquipClipData>.Instance.CanDrawIds();
                List<MachineInfo> planes = SingletonBase<PlayerEquipData>.Instance.equipData.planeList;
                for (int i = 0; i < planes.Count; i++)
                {
                    for (int j = 0; j < planes[i].clipList.Count; j++)
                    {
                        for (int k = 0; k < canClips.Count; k++)
                        {
                            int clipId = int.Parse(canClips[k]);
                            if (SingletonBase<EquipClipData>.Instance.GetIndex(clipId)
                                == string.Format("{0}{1}", i + 1, planes[i].clipList[j]) && clipId <= (int)PropType.Clip16)
                            {
                                canClips.Remove(canClips[k]);
                            }
                        }
                    }
                }
                // The same filtering for wings, limited to ids above Clip16; plane matching above
                // is limited to ids up to Clip16.
                var wings = SingletonBase<PlayerEquipData>.Instance.equipData.wingList;
                for (int i = 0; i < wings.Count; i++)
                {
                    for (int j = 0; j < wings[i].clipList.Count; j++)
                    {
                        for (int k = 0; k < canClips.Count; k++)
                        {
                            int clipId = int.Parse(canClips[k]);
                            if (SingletonBase<EquipClipData>.Instance.GetIndex(clipId)
                                   == string.Format("{0}{1}", i + 1, wings[i].clipList[j]) && clipId > (int)PropType.Clip16)
                            {
                                canClips.Remove(canClips[k]);
                            }
                        }
                    }
                }
                // If every clip is already held, nothing is granted and no RewardPanel opens; the
                // caller's close still runs.
                if (canClips.Count >= 1)
                {
                    // One remaining clip is picked uniformly and granted singly; its id is cast
                    // straight to PropType.
                    PropType drawClip = (PropType)int.Parse(canClips[UnityEngine.Random.Range(0, canClips.Count)]);
                    SingletonBase<PlayerData>.Instance.AddPropNum(drawClip, 1);
                    RewardPanel.Instance.InitData((int)drawClip, 1);
                    UIManager.Instance.ShowPanel(PanelType.RewardPanel, delegate
                    {
                        if (isAdSuccess && BuildSetting.Instance.isOpenFreeToy)
                        {
                            GetRollChangePanel.Instance.InitData(null, isNeedPause);
                            UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel, null);
                        }
                        else
                        {
                            GetRollChangePanel.Instance.InitData(null, isNeedPause);
                            UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel, null);
                        }
                        base.OnCloseClick();
                    });
                }
                break;
        }
    }
    public override void Resume()
    {
        base.Resume();
    }

    /// <summary>
    /// Used for closing without a reward: resumes the game and logs the close event.
    /// </summary>
    public override void OnCloseClick()
    {
        base.OnCloseClick();
        MonoSingletonBase<GameController>.Instance.Resume();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.THREEtoONEpanel_Close, "State", "close");
    }

    public override void Hide()
    {
        base.Hide();
        // The end ad spot runs on every hide. Resume here is skipped when the free-toy flag is on.
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.ADReward3PanelEnd);
        if(!BuildSetting.Instance.isOpenFreeToy)
        {
            MonoSingletonBase<GameController>.Instance.Resume();
        }

        // Aircraft is deferred to Hide so the flight starts after this panel is gone: count 2 from
        // the video claim gives StartFly(...,2), a free claim gives 1.
        switch (delayPropType)
        {
            case PropType.Aircraft:
                if (getCount == 2)
                    PlayerController.Instance.playerMoveController.StartFly(PlayerMoveController.FlyType.NormalFly, 2);
                else
                    PlayerController.Instance.playerMoveController.StartFly(PlayerMoveController.FlyType.NormalFly, 1);
                break;
        }
        // Taken once: a later opening closed without a reward starts no flight.
        delayPropType = default(PropType);
    }
}
