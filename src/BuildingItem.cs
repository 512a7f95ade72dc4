/*
 * Drives one upgrade button placed on a building in the city view. Init stores the city and
 * building slot, and SetData fills in position, level bar, cost icon and count. The prop button
 * pays with props and the video button upgrades after an ad. Every upgrade path raises the level
 * in PlayerData first. SetProgress then animates the bar and, after the tween, calls Init again so
 * the button shows the next level's cost.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingItem : MonoBehaviour
{
    public Image btnImage;
    public Image iconImage;
    public Image progressImage;
    public TextMeshProUGUI countText;
    public MaskProgressBar progressBar;
    public GameObject btnProp;
    public GameObject btnVideo;
    private int cityIndex;
    private int buildingIndex;
    private int buildingId;
    private PropType propType;
    private int costCount;
    private TrackPoint redDot;
    public List<GameObject> maskBg;
    private float percent = 0;

    private void Awake()
    {
        redDot = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("BtnProp/buildingItemRedDot")
            .gameObject, TrackPointType.BuildingItem, TrackPointType.BottomCity);
    }

    public int GetUpgradeCost()
    {
        // Returns a sort key for affordable buildings: lower prop type first, then lower count.
        // Unaffordable ones get int.MaxValue so they sort last. E.g. prop type 2 costing 350 gives
        // 200350. The key keeps type order only while costs stay under 100000.
        if (PlayerData.Instance.HasProp(propType, costCount))
        {
            return ((int)propType) * 100000 + costCount;
        }
        return int.MaxValue;
    }

    public void Refresh()
    {
        SetData();
        BottomPage.Instance.CheckRedDot();
    }

    public void Init(int cityIndex, int buildingIndex)
    {
        this.cityIndex = cityIndex;
        this.buildingIndex = buildingIndex;
        SetData();
    }
    private void SetData()
    {
        BuildingConfig config = CityUpgradeData.Instance.GetBuildingConfig(cityIndex, buildingIndex);
        int curLevel = PlayerData.Instance.GetBuildingLevel(cityIndex, buildingIndex);
        // A maxed building hides itself and its red dot, and returns before any cost lookup.
        if (curLevel >= config.maxLevel)
        {
            gameObject.SetActive(false);
            redDot.Show(false);
            return;
        }

        transform.localPosition = config.btnPos;
        // Picks the bar background by max level, e.g. maxLevel 5 loads "bg-jzsj-5".
        string progressName = "bg-jzsj-N".Replace("N", config.maxLevel.ToString());
        progressImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, progressName);

        int level = PlayerData.Instance.GetBuildingLevel(cityIndex, buildingIndex);
        progressBar.SetProgress((level * 1f / config.maxLevel));
        for (int i = 0; i < maskBg.Count; i++)
        {
            // At most one mask is shown, the one at index maxLevel - 2; e.g. maxLevel 4 shows mask
            // 2, and a maxLevel beyond the list shows none.
            maskBg[i].SetActive((config.maxLevel - 2) == i);
        }

        // Cost is looked up for the current level; a maxed building returned earlier, so this
        // never runs for it.
        buildingId = Util.GetBuildingId(cityIndex, buildingIndex, curLevel);
        propType = BuildingData.Instance.GetCostType(buildingId);
        costCount = BuildingData.Instance.GetCostCount(buildingId);
        iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, PropTypeData.Instance.GetIconName((int)propType));
        iconImage.SetNativeSize();
        countText.text = costCount.ToString();

        if (PlayerData.Instance.HasProp(propType, costCount))
        {
            btnProp.gameObject.SetActive(true);
            btnVideo.gameObject.SetActive(false);
            redDot.Show();
        }
        else
        {
            // Without enough props both buttons show, so the player can still tap the prop button
            // to reach the material panel or watch an ad.
            btnProp.gameObject.SetActive(true);
            btnVideo.gameObject.SetActive(true);
            redDot.Show(false);
        }
    }

    private void SetProgress()
    {
        BuildingManager.Instance.EffStartPos = transform.position;
        UIManager.Instance.SetGraphicRaycasterState(false);
        BuildingConfig config = CityUpgradeData.Instance.GetBuildingConfig(cityIndex, buildingIndex);
        int level = PlayerData.Instance.GetBuildingLevel(cityIndex, buildingIndex);
        // Runs after the level has already been raised, so the bar goes from the old fraction to
        // the new one; e.g. new level 3 of 5 goes from 0.4 to 0.6 over 0.3 s.
        percent = ((level - 1) * 1f / config.maxLevel);
        float target = (level * 1f / config.maxLevel);

        Sequence seq = DOTween.Sequence();
        seq.Append(DOTween.To(() => percent, x => percent = x, target, 0.3f).OnUpdate(OnUpdate));
        // BuildingManager.UpgradeBuilding runs once the bar is full, then after 0.5 s Init
        // rebuilds the button for the new level.
        seq.AppendCallback(ProgressCallback);
        seq.AppendInterval(0.5f);
        seq.AppendCallback(RefreshCallback);
    }

    private void OnUpdate()
    {
        progressBar.SetProgress(percent);
    }

    private void ProgressCallback()
    {
        BuildingManager.Instance.UpgradeBuilding(cityIndex, buildingIndex);
    }

    public string GetBuildingId()
    {
        // One-based id for analytics, e.g. city 0, building 2 gives "1_3".
        return $"{cityIndex + 1}_{buildingIndex + 1}";
    }

    private void RefreshCallback()
    {
        Init(cityIndex, buildingIndex);
    }

    public void PropOnClick()
    {
        HandPanel.Instance.Hide();
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        if (PlayerData.Instance.HasProp(propType, costCount))
        {
            // Props are deducted before the level rises; affordability is checked again here
            // because the prop button stays active when the player is short.
            PlayerData.Instance.ReducePropNum(propType, costCount);
            PlayerData.Instance.UpgradeBuilding(cityIndex, buildingIndex);
            SetProgress();
            CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.BuidingUpgrade_Money, "ID", GetBuildingId());

            CityPage.Instance.Refresh();
            // Every third prop-paid upgrade shows an ad and resets the counter to 0.
            PlayerData.Instance.VideoMatUpgradeBuilding += 1;
            if (PlayerData.Instance.VideoMatUpgradeBuilding >= 3)
            {
                PlayerData.Instance.VideoMatUpgradeBuilding = 0;
                AdManager.Instance.ShowAD(ADSpot.SceneMatUpgradeBuilding);
            }

        }
        else
        {
            // Otherwise the material panel is opened with the cost type and this item.
            CityUpMatPanel.Instance.InitData(propType, this);
            UIManager.Instance.ShowPanel(PanelType.CityUpMatPanel);
        }
    }

    /// <summary>
    /// 升级不扣道具
    /// </summary>
    public void UpGrade()
    {
        PlayerData.Instance.UpgradeBuilding(cityIndex, buildingIndex);
        SetProgress();
        CityPage.Instance.Refresh();
    }

    public void VideoOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.BuidingUpgrade_ADClick, "ID", GetBuildingId());
        AdManager.Instance.ShowAD(ADSpot.VideoCityUpgrade, (isSuccess) =>
        {
            if (isSuccess)
            {
                // After a successful ad, the upgrade depends on build settings: the free-toy panel
                // runs it in its callback, the cash turntable panels get UpGrade as their
                // callback, and otherwise it runs at once.
                if (BuildSetting.Instance.isOpenFreeToy)
                {
                    GetRollChangePanel.Instance.InitData(() =>
                    {
                        PlayerData.Instance.UpgradeBuilding(cityIndex, buildingIndex);

                        SetProgress();
                        CityPage.Instance.Refresh();
                    }, false);

                    UIManager.Instance.ShowPanel(PanelType.GetRollChangePanel);
                }
                else if (BuildSetting.Instance.isOpenCashTurnTable)
                {
                    // The first five rewarded upgrades go to the lucky reward panel and raise
                    // WatchAdCount; after that the turntable panel opens instead.
                    if (PlayerCashTurnTableData.Instance.WatchAdCount < 5)
                    {
                        PlayerCashTurnTableData.Instance.WatchAdCount += 1;
                        UIManager.Instance.ShowPanel(PanelType.CashLuckyRewardPanel, () => UpGrade());
                    }
                    else
                    {
                        UIManager.Instance.ShowPanel(PanelType.GoCashTurnTablePanel, () => UpGrade());
                    }
                }
                else
                {
                    UpGrade();
                }

                // Logged only for successful ads, on every branch.
                CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.BuidingUpgrade_AD, "ID", GetBuildingId());
            }
        });
    }
}
