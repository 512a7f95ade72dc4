/*
 * Shows a prompt that offers a rewarded video ad for energy or crystal, and also runs the ad flow
 * that upgrades a building. InitData must run before Show so that propType and buildingItem are
 * set. Show then plays the start ad spot and calls Refresh, which zeroes the daily ad counters on
 * a new calendar date and fills the title, amount and icon from BuildSetting indexed by the
 * player's MaxCityIndex. OnAdClick plays the matching video and, on success, grants the amount,
 * counts the ad view and opens the reward panel. Closing through OnCloseClick reports false to
 * callBack and clears it.
 */
using DG.Tweening;
using TortaRia;
using MathGame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class CityUpMatPanel : BasePanel
{
    /// <summary>
    /// Assigned in Init, so it stays null until the panel has been initialized.
    /// </summary>
    public static CityUpMatPanel Instance;

    // 获取的物品数量
    public TextMeshProUGUI tipsTxt;
    public TextMeshProUGUI titleTxt;
    public Image iconImg;

    /// <summary>
    /// OnCloseClick invokes it with false and then clears it. The close paths that call
    /// base.OnCloseClick directly (OnEnterGameClick and the building upgrade ad) leave it
    /// untouched.
    /// </summary>
    public System.Action<bool> callBack;

    public GameObject adGo;
    public GameObject noAdGo;

    public Image shadowImg;

    private PropType propType;

    /// <summary>
    /// Set true on every Show and cleared once the show statistic is sent, so repeated Refresh
    /// calls within one showing log it at most once.
    /// </summary>
    private bool firstShow=true;

    public BuildingItem buildingItem;

    public override void Init()
    {
        base.Init();
        Instance = this;
        // Stamps lastLoginTime at init, so the date check in Refresh compares against this moment
        // and resets counters only after the calendar date moves past it.
        SingletonBase<PlayerData>.Instance.playerData.adInfo.lastLoginTime = System.DateTime.Now;
    }
    
    public override void OnCloseClick()
    {
        base.OnCloseClick();
        if (callBack != null)
        {
            callBack(false);
            callBack = null;
        }
    }

    public void InitData(PropType propType,BuildingItem buildingItem)
    {
        this.propType = propType;
        this.buildingItem = buildingItem;
    }
    
    public override void Hide()
    {
        base.Hide();

        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.TipsPanelEnd);
    }

    public override void Show()
    {
        base.Show();
        firstShow = true;
        MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.TipsPanelStart);
        Refresh();
    }

    private void Refresh()
    {
        System.DateTime lastlogintime = SingletonBase<PlayerData>.Instance.playerData.adInfo.lastLoginTime;
        // Year, month and day are compared separately, so any change of date, forward or backward,
        // zeroes all three video counters and restamps the time.
        if (System.DateTime.Now.Year != lastlogintime.Year ||
            System.DateTime.Now.Month != lastlogintime.Month ||
            System.DateTime.Now.Day != lastlogintime.Day)
        {
            SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetJewel = 0;
            SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetEnergy= 0;
            SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetCrystal= 0;
            SingletonBase<PlayerData>.Instance.playerData.adInfo.lastLoginTime = System.DateTime.Now;
        }
        int addMatNum = 0;
        int limitNum = BuildSetting.Instance.adGetResLimit;
        switch (propType)
        {
            
            case PropType.Energy:
                 // The amount comes from a per-city table indexed by MaxCityIndex; for example,
                 // MaxCityIndex 2 reads the third entry.
                 addMatNum = BuildSetting.Instance.adGetEnergyCouns[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                 tipsTxt.text = "能量币x" + addMatNum;
                 iconImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-ybd3");
                 int adEnergyTime=SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetEnergy;
                 // Logs the show statistic only on the first Refresh of a showing and only while
                 // today's energy ad count is below adGetResLimit. At the limit, firstShow stays
                 // true.
                 if (firstShow&&adEnergyTime<limitNum)
                 {
                     MonoSingletonBase<AdManager>.Instance.AdShowStatistics(CollectInfoEvent.EventType.AD_NoEnoughEnergy_Show);
                     firstShow = false;
                 }
                 iconImg.transform.localScale=Vector3.one;
                break;
            case PropType.Crystal:
                 addMatNum= BuildSetting.Instance.adGetCrystalCounts[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                 tipsTxt.text = "星石x" + addMatNum;
                 iconImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, "icon-jzhbd2");
                 int adCrystalTime=SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetCrystal;
                 if (firstShow&&adCrystalTime<limitNum)
                 {
                     MonoSingletonBase<AdManager>.Instance.AdShowStatistics(CollectInfoEvent.EventType.AD_NoEnoughCrystal_Show);
                     firstShow = false;
                 }
                 iconImg.transform.localScale=Vector3.one;
                break;
        }
        adGo.SetActive(false);
        noAdGo.SetActive(false);
        titleTxt.text = "是否观看广告获得" + SingletonBase<PropTypeData>.Instance.GetName((int)propType) + "?";
        iconImg.SetNativeSize();
        // The shadow follows the icon's native size. A 130-wide icon gives 130/260 = 0.5, halving
        // the shadow's native width, and a 200-high icon places the shadow 200 * 0.3 * 1.15 = 69
        // units below the icon. Both SetNativeSize calls must run before these reads so the rects
        // hold sprite sizes.
        float shadowScaleX = iconImg.rectTransform.rect.width / 260f;
        float shadowPosOffsetY = iconImg.rectTransform.rect.height * 0.3f;
        shadowImg.SetNativeSize();
        shadowImg.rectTransform.sizeDelta = new Vector2(shadowScaleX * shadowImg.rectTransform.sizeDelta.x,
            shadowImg.rectTransform.sizeDelta.y);
        shadowImg.rectTransform.localPosition = new Vector2(iconImg.rectTransform.localPosition.x,
            iconImg.rectTransform.localPosition.y - shadowPosOffsetY * 1.15f);
    }
    public void OnAdClick()
    {
        string lv = SingletonBase<PlayerData>.Instance.GetCityTotalLevel().ToString();
        // Starts as the energy spot, so a propType other than Energy or Crystal plays the energy
        // video with an amount of 0.
        ADSpot adSpot = ADSpot.VideoCityGetEnergy;
        int addMatNum = 0;
        switch (propType)
        {
            case PropType.Energy:
                addMatNum = BuildSetting.Instance.adGetEnergyCouns[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_NoEnoughEnergy_Click, "click", lv);
                adSpot = ADSpot.VideoCityGetEnergy;
                break;
            case PropType.Crystal:
                addMatNum = BuildSetting.Instance.adGetCrystalCounts[SingletonBase<PlayerData>.Instance.MaxCityIndex];
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.AD_NoEnoughCrystal_Click, "click", lv);
                adSpot=ADSpot.VideoCityGetCrystal;
                break;
        }

        // If the spot is not enabled, the click does nothing: no ad, no close and no callback.
        if (!MonoSingletonBase<AdManager>.Instance.IsEnable(adSpot))
        {

            return;
        }
        
        MonoSingletonBase<AdManager>.Instance.ShowAD(adSpot, (isSuccess) =>
        {
            if (isSuccess)
            {
                // Props and the ad counter are added right after the reward panel is requested,
                // not when it closes. The panel's callback then opens GetRollChangePanel when
                // isOpenFreeToy is set and closes this panel, which calls callBack with false.
                RewardPanel.Instance.InitData((int) propType, addMatNum);
                UIManager.Instance.ShowPanel(PanelType.RewardPanel,()=>
                {
                    if (BuildSetting.Instance.isOpenFreeToy)
                    {
                        UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
                    }
                    OnCloseClick();
				});
                SingletonBase<PlayerData>.Instance.AddPropNum(propType, addMatNum);
                SingletonBase<PlayerData>.Instance.AddResAdTimes(propType, 1);
                // Updates the shown amount. It resends the show statistic only if firstShow is
                // still true.
                Refresh();
                CityPage.Instance.Refresh();

            }
            else
            {
                // A failed video closes the panel through OnCloseClick, reporting false to
                // callBack.
                OnCloseClick();
            }
        });
    }

    public override void Resume()
    {
        base.Resume();
    }
    public void OnEnterGameClick()
    {
        // Calls the base close directly, so callBack is neither invoked nor cleared, then switches
        // to the main page and starts a game.
        base.OnCloseClick();
        BottomPage.Instance.MainPageOnClick();
        MainPage.Instance.StartOnClick();
    }

    public void OnAdUpBuildingClick () {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        CollectInfoEvent.SendEvent (CollectInfoEvent.EventType.BuidingUpgrade_ADClick, "ID", buildingItem.GetBuildingId());
        // On success the panel closes without touching callBack, and the building is upgraded only
        // when isOpenFreeToy is false.
        MonoSingletonBase<AdManager>.Instance.ShowAD (ADSpot.VideoCityUpgrade, (isSuccess) => {
            if (isSuccess) {
                base.OnCloseClick ();
                if (!BuildSetting.Instance.isOpenFreeToy) {
                    if (BuildSetting.Instance.isOpenCashTurnTable) {
                        // The first five successful upgrade videos (WatchAdCount 0 to 4) bump the
                        // count and open CashLuckyRewardPanel. From a count of 5 on,
                        // GoCashTurnTablePanel opens instead. In both branches the upgrade runs in
                        // that panel's callback.
                        if (SingletonBase<PlayerCashTurnTableData>.Instance.WatchAdCount < 5) {
                            SingletonBase<PlayerCashTurnTableData>.Instance.WatchAdCount += 1;
                            UIManager.Instance.ShowPanel (PanelType.CashLuckyRewardPanel, () => {
                                buildingItem.UpGrade ();
                            });
                        } else {
                            UIManager.Instance.ShowPanel (PanelType.GoCashTurnTablePanel, () => {
                                buildingItem.UpGrade ();
                            });
                        }
                    } else {
                        buildingItem.UpGrade ();
                    }
                }

                // Sent on every successful video, whichever upgrade branch ran.
                CollectInfoEvent.SendEvent (CollectInfoEvent.EventType.BuidingUpgrade_AD, "ID", buildingItem.GetBuildingId());
            }
        });
    }
}
