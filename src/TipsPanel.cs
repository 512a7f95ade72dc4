/*
 * Panel offering a rewarded video ad when the player lacks energy, crystal or jewel. InitData
 * picks the prop type and is meant to be called before Show. Show requests an ad spot and calls
 * Refresh, which resets the per-day video counters when the stored date is not today. Refresh then
 * fills in the amount, icon and title and shows either the ad offer or the limit-reached view. On
 * success, OnAdClick grants the amount, counts the watch, opens the reward panel with a possible
 * follow-up panel, and redraws this panel and CityPage. On failure it closes the panel. Closing
 * invokes callBack once with false and then clears it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : BasePanel
{
    /// <summary>
    /// Static handle set in Init that holds the most recently initialised instance.
    /// </summary>
    public static TipsPanel Instance;
    public GameObject adGo;
    public TextMeshProUGUI adTipsTxt;
    public TextMeshProUGUI adTitleTxt;
    public Image iconImg;
    public Image shadowImg;
    public GameObject noAdGo;
    public TextMeshProUGUI tipsTxt;
    /// <summary>
    /// Reset to true on each Show, so the ad-show statistic is logged at most once per showing, and
    /// only while watches remain.
    /// </summary>
    private bool firstShow = true;
    private PropType propType;

    public override void Init()
    {
        base.Init();
        Instance = this;
        // Refresh compares today's date against this stamp to decide whether to reset the video
        // counters.
        SingletonBase<PlayerData>.Instance.playerData.adInfo.lastLoginTime = DateTime.Now;
    }
    public Action<bool> callBack;
    /// <summary>
    /// The callback is cleared after one call, so a second close does not invoke it again. Resume
    /// and a failed ad also come through here.
    /// </summary>
    public override void OnCloseClick()
    {
        base.OnCloseClick();
        if (callBack != null)
        {
            callBack(false);
            callBack = null;
        }
    }

    public void InitData(PropType propType)
    {
        this.propType = propType;
    }
    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.TipsPanelEnd, null, false);
    }
    public override void Show()
    {
        base.Show();
        firstShow = true;
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.TipsPanelStart, null, false);
        Refresh();
    }
    private void Refresh()
    {
        DateTime lastLoginTime = SingletonBase<PlayerData>.Instance.playerData.adInfo.lastLoginTime;
        // Only the calendar day is compared. 23:59 yesterday and 00:01 today differ in Day, so all
        // three counters return to 0 and the stamp moves to now.
        if (DateTime.Now.Year != lastLoginTime.Year || DateTime.Now.Month != lastLoginTime.Month || DateTime.Now.Day != lastLoginTime.Day)
        {
            SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetJewel = 0;
            SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetEnergy = 0;
            SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetCrystal = 0;
            SingletonBase<PlayerData>.Instance.playerData.adInfo.lastLoginTime = DateTime.Now;
        }
        int counts = 0;
        // One shared limit, compared separately against each prop's own counter.
        int ad_maxCounts = BuildSetting.Instance.adGetResLimit;
        int addMatNum = 0;
        switch (propType)
        {
            case PropType.Energy:
                // Reward amounts are looked up by the player's MaxCityIndex, so the array needs an
                // entry for every reachable index.
                addMatNum = BuildSetting.Instance.adGetEnergyCouns[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                adTipsTxt.text = "能量币x" + addMatNum;
                iconImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-ybd3");
                counts = SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetEnergy;
                if(firstShow == true && counts<ad_maxCounts)
                {
                    MonoSingletonBase<AdManager>.Instance.AdShowStatistics(CollectInfoEvent.EventType.AD_NoEnoughEnergy_Show);
                    firstShow = false;
                }
                iconImg.transform.localScale = Vector3.one;
                shadowImg.transform.localScale = Vector3.one;
                break;
            case PropType.Crystal:
                addMatNum = BuildSetting.Instance.adGetCrystalCounts[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                adTipsTxt.text = "星石x" + BuildSetting.Instance.adGetCrystalCounts[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                iconImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-jzhbd2");
                counts = SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetCrystal;
                if (firstShow == true && counts < ad_maxCounts)
                {
                    MonoSingletonBase<AdManager>.Instance.AdShowStatistics(CollectInfoEvent.EventType.AD_NoEnoughCrystal_Show);
                    firstShow = false;
                }
                iconImg.transform.localScale = Vector3.one;
                shadowImg.transform.localScale = Vector3.one;
                break;
            case PropType.Jewel:
                addMatNum = BuildSetting.Instance.adGetJewelCounts[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                adTipsTxt.text = "奥特宝石x" + addMatNum;
                 iconImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-zsd");
                counts = SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetJewel;
                if (firstShow == true && counts < ad_maxCounts)
                {
                    MonoSingletonBase<AdManager>.Instance.AdShowStatistics(CollectInfoEvent.EventType.AD_NoEnoughJewel_Show);
                    firstShow = false;
                }
                // The jewel icon and shadow are drawn at 80% scale. The other cases reset both to
                // full scale because the same images are reused for every prop type.
                iconImg.transform.localScale = Vector3.one*0.8f;
                shadowImg.transform.localScale = Vector3.one*0.8f;
                break;
            default:
                break;
        }
        //观看到达上限
        adGo.SetActive(counts < ad_maxCounts);
        // Exactly one of the two views is active. With a limit of 3, counts 0-2 show the offer and
        // 3 or more show the limit view.
        noAdGo.SetActive(counts >= ad_maxCounts);

        adTitleTxt.text = "是否观看广告获得" + SingletonBase<PropTypeData>.Instance.GetName((int)propType) + "?";
        // Native size is set first because the ratio and offset below are read from the icon's
        // rect.
        iconImg.SetNativeSize();
        const int iconWidth = 200;
        // Same shadow layout as the sign-in tiles, but the drop is scaled by 0.96. A 200x150 icon
        // keeps the shadow's width and places it 150*0.3*0.96 = 43.2 units below the icon.
        float ratio = iconImg.rectTransform.rect.width / iconWidth;
        float shadowOffsetY = iconImg.rectTransform.rect.height * 0.3f;
        shadowImg.SetNativeSize();
        shadowImg.rectTransform.sizeDelta = new Vector2(ratio * shadowImg.rectTransform.sizeDelta.x, shadowImg.rectTransform.sizeDelta.y);
        shadowImg.rectTransform.localPosition = new Vector2(iconImg.rectTransform.localPosition.x, iconImg.rectTransform.localPosition.y - shadowOffsetY * 0.96f);
    }
    public void OnAdClick()
    {
        // The total city level is sent as the second field of the click event.
        string level = SingletonBase<PlayerData>.Instance.GetCityTotalLevel().ToString();
        ADSpot adSpot = ADSpot.VideoGetEnergy;
        int addMatNum = 0;
        switch (propType)
        {
            case PropType.Energy:
                adSpot = ADSpot.VideoGetEnergy;
                addMatNum = BuildSetting.Instance.adGetEnergyCouns[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_NoEnoughEnergy_Click, new string[] { "click", level });
                break;
            case PropType.Crystal:
                adSpot = ADSpot.VideoGetCrystal;
                addMatNum = BuildSetting.Instance.adGetCrystalCounts[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_NoEnoughCrystal_Click, new string[] { "click", level });
                break;
            case PropType.Jewel:
                adSpot = ADSpot.VideoGetJewel;
                addMatNum = BuildSetting.Instance.adGetJewelCounts[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_NoEnoughJewel_Click, new string[] { "click", level });
                break;
        }
        // If the spot is not enabled, nothing happens beyond the click event already sent.
        if (MonoSingletonBase<AdManager>.Instance.IsEnable(adSpot))
        {
            MonoSingletonBase<AdManager>.Instance.ShowAD(adSpot, (bool isSuccess) =>
            {
                if (isSuccess)
                {
                    // The reward data is set before the reward panel is shown. The callback passed
                    // to ShowPanel then picks one follow-up: the free-toy panel when enabled,
                    // otherwise the cash turntable flow.
                    RewardPanel.Instance.InitData((int)propType, addMatNum);
                    UIManager.Instance.ShowPanel(PanelType.RewardPanel, () => 
                      
                    {
                        if(BuildSetting.Instance.isOpenFreeToy)
                        {
                            UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
                        }
                        else
                        if (BuildSetting.Instance.isOpenCashTurnTable)
                        {
                            // While WatchAdCount is 0-4, each pass raises it and opens the
                            // lucky-reward panel, which happens five times. From then on the
                            // go-to-turntable panel opens instead.
                            if (SingletonBase<PlayerCashTurnTableData>.Instance.WatchAdCount < 5)
                            {
                                SingletonBase<PlayerCashTurnTableData>.Instance.WatchAdCount++;
                                UIManager.Instance.ShowPanel(PanelType.CashLuckyRewardPanel);
                            }
                            else
                            {
                                UIManager.Instance.ShowPanel(PanelType.GoCashTurnTablePanel);
                            }
                        }
                    });
                    // Refresh runs after the grant and the watch count, so the panel is redrawn
                    // with whatever those calls updated.
                    SingletonBase<PlayerData>.Instance.AddPropNum(propType, addMatNum);
                    SingletonBase<PlayerData>.Instance.AddResAdTimes(propType, 1);
                    Refresh();
                    CityPage.Instance.Refresh();
                }
                else
                {
                    // A failed result closes the panel, which also fires callBack with false.
                    OnCloseClick();
                }
            }, false);
        }
    }

    public override void Resume()
    {
        // Resume closes the panel straight away, which also fires any pending callBack with false.
        base.Resume();
        OnCloseClick();
    }
}
