/*
 * Runs the bottom tab bar of the home screen: page switching, the red dots on the city tab and a
 * timed task tip. Tab clicks go through SetPageIndex, which restyles every BottomItem and records
 * pageIndex, and the red dot checks read pageIndex to stay quiet while the city tab is open.
 * CheckRedDot repeats every 0.3 s after Init. The isShowTips flag links ShowTaskTip, PlayTaskTip
 * and HideTaskTip, so the tip pops in and out only once per showing.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BottomPage : BasePage
{
    public static BottomPage Instance;
    public List<BottomItem> itemList = new List<BottomItem>();
    /// <summary>
    /// Stays -1 until Init sets the main page, so OnEnable before Init shows no tip.
    /// </summary>
    private int pageIndex = -1;
    private RectTransform rectTran;

    public int PageIndex
    {
        get { return pageIndex; }
    }

    public GameObject cityRedDot;
    /// <summary>
    /// Handle for the city-tab dot registered in Awake; CheckRedDot shows or hides it.
    /// </summary>
    private TrackPoint trackPoint;

    //任务提示
    public GameObject taskTipGo;
    public UITweenData taskTipsGoData;
    public GameObject normalTipGo;
    public Image rewardIcon;
    public TextMeshProUGUI rewardDesc;
    public TextMeshProUGUI rewardCount;
    public Slider taskSlider;

    public GameObject getTipGo;
    public TextMeshProUGUI getRewardDesc;
    public TextMeshProUGUI getRewardCount;

    public GameObject doneIcon;
    public UITweenData doneIconData;
    public GameObject saoguangEff;
    /// <summary>
    /// True from the pop-in in PlayTaskTip until HideTaskTip; it guards both against repeats and
    /// keeps CheckUpCity from lighting the city dot while the tip is up.
    /// </summary>
    private bool isShowTips;

    private void Start()
    {
        CheckUpCity();
        CheckRedDot();
    }

    private void Awake()
    {
        // Each lookup uses a fixed child path under this object; only the city dot's handle is
        // kept.
        SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("BtnTask/taskRedDot").gameObject, TrackPointType.BottomTask, TrackPointType.None);
        trackPoint = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("BtnCity/cityRedDot").gameObject, TrackPointType.BottomCity, TrackPointType.None);
        SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("BtnEquip/equipRedDot").gameObject, TrackPointType.BottomEquip, TrackPointType.None);
    }

    public override void Init()
    {
        // Instance is assigned here rather than in Awake, so callers such as BuildingItem.Refresh
        // rely on Init having run.
        Instance = this;
        saoguangEff.SetActive(false);
        doneIconData = new UITweenData(doneIcon.transform);
        taskTipsGoData = new UITweenData(taskTipGo.transform);
        // The tip starts scaled to zero and only becomes visible through PlayTaskTip.
        taskTipsGoData.transform.localScale = Vector2.zero;

        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].Init(i);
        }
        // Set directly without calling SetState, so the items keep their current look until the
        // first real tab change.
        pageIndex = (int)HomePageType.MainPage;
        rectTran = GetComponent<RectTransform>();

        // Polls every 0.3 s starting at once, on top of the calls from Start, CityPageOnClick and
        // BuildingItem.Refresh.
        InvokeRepeating(nameof(CheckRedDot), 0, 0.3f);
    }

    private void SetPageIndex(HomePageType pageType)
    {
        int index = (int)pageType;
        // Re-selecting the current tab does nothing: no bounce, no ad and no layout rebuild.
        if (pageIndex == index)
            return;

        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].SetState(index);
        }
        pageIndex = index;
        // Selected items change size, so the bar's layout is marked for rebuild.
        LayoutRebuilder.MarkLayoutForRebuild(rectTran);

        // Every real tab change tries to show an ad while IsTaskPageGet is false.
        if (!PlayerGuideData.Instance.IsTaskPageGet)
        {
            AdManager.Instance.ShowAD(ADSpot.CPChangeHomePage);
        }

        if (pageIndex != (int)HomePageType.MainPage)
        {
            // Leaving the main page drops the pending five-second hide and hides the tip at once.
            CancelInvoke(nameof(HideTaskTip));
            HideTaskTip();
        }
    }

    private void OnEnable()
    {
        if (pageIndex == (int)HomePageType.MainPage)
        {
            ShowTaskTip();
        }
    }

    /// <summary>
    /// 升城手势红点检查
    /// </summary>
    private void CheckHand()
    {
        if (HandPanel.Instance.GetHandState())
        {
            cityRedDot.SetActive(false);
        }
        else
        {
            if (pageIndex != (int)HomePageType.MainPage)
            {
                if (cityRedDot.activeInHierarchy)
                    cityRedDot.SetActive(false);
                return;
            }

            if (GuidePanel.Instance.CurGuideStep != GuideStep.Null)
            {
                if (cityRedDot.activeInHierarchy)
                    cityRedDot.SetActive(false);
            }
            else
            {
                if (cityRedDot.activeInHierarchy == false)
                    CheckUpCity();
            }
        }
    }

    /// <summary>
    /// 检测升级红点
    /// </summary>
    public void CheckRedDot()
       {
        int curCity = PlayerData.Instance.MaxCityIndex;
        // Runs only when tips are allowed, the city tab is not open and MaxCityIndex is at most 2.
        if (GuidePanel.Instance.CanShowUpCityTips() && pageIndex != (int)HomePageType.CityPage && PlayerData.Instance.MaxCityIndex + 1 < 4)
        {
            // Walks the buildings of the highest city in order and stops at the first one the
            // player can afford. A building whose cost type lookup throws is skipped. With zero
            // buildings the dot keeps its previous state.
            int buildingCount = CityUpgradeData.Instance.GetBuildingCount(curCity);
            for (int i = 0; i < buildingCount; i++)
            {
                int curLevel = PlayerData.Instance.GetBuildingLevel(curCity, i);
                int buildingId = Util.GetBuildingId(curCity, i, curLevel);
                PropType type;
                try
                {
                    type = BuildingData.Instance.GetCostType(buildingId);
                }
                catch (Exception e)
                {
                    continue;
                }

                int count = BuildingData.Instance.GetCostCount(buildingId);
                if (PlayerData.Instance.HasProp(type, count))
                {
                    trackPoint.Show();
                    break;
                }
                else
                {
                    // Hidden after each unaffordable building, so the dot ends shown only when an
                    // affordable building is found.
                    trackPoint.redDot.SetActive(false);
                }
            }
        }
        else
        {
            trackPoint.redDot.SetActive(false);
        }

    }

    public void CheckUpCity()
    {
        int curCity = PlayerData.Instance.MaxCityIndex;
        // Same affordability scan as CheckRedDot, but it drives the cityRedDot object and is
        // blocked while the task tip shows.
        if (GuidePanel.Instance.CanShowUpCityTips() && pageIndex != (int)HomePageType.CityPage && !isShowTips)
        {
            int buildingCount = CityUpgradeData.Instance.GetBuildingCount(curCity);
            for (int i = 0; i < buildingCount; i++)
            {
                int curLevel = PlayerData.Instance.GetBuildingLevel(curCity, i);
                int buildingId = Util.GetBuildingId(curCity, i, curLevel);
                PropType type;
                try
                {
                    type = BuildingData.Instance.GetCostType(buildingId);
                }
                catch (Exception e)
                {
                    continue;
                }

                int count = BuildingData.Instance.GetCostCount(buildingId);
                if (PlayerData.Instance.HasProp(type, count))
                {
                    // Only lights the dot while curCity is below 1; the loop never turns it off.
                    if (cityRedDot.activeInHierarchy == false)
                        cityRedDot.SetActive(curCity < 1);
                    break;
                }
            }
        }
        else
        {
            if (cityRedDot.activeSelf)
                cityRedDot.SetActive(false);
        }
    }

    /// <summary>
    /// 任务按钮事件
    /// </summary>
    public void TaskPageOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        SetPageIndex(HomePageType.TaskPage);
        TaskPage.Instance.PageChangeRefresh();
        HomePanel.Instance.ShowPage(HomePageType.TaskPage);
        MainLinePage.Instance.SetData();
    }
    public void ShowCityPage(bool isShowMaxCity = false)
    {
        CityController.Instance.ShowMaxCity(isShowMaxCity);
        SetPageIndex(HomePageType.CityPage);
        HomePanel.Instance.ShowPage(HomePageType.CityPage);
        // Opening the city tab always clears the city dot.
        cityRedDot.SetActive(false);
    }
    /// <summary>
    /// 升级按钮事件
    /// </summary>
    public void CityPageOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        ShowCityPage(true);
        // Runs after ShowCityPage so the city tab check sees the new tab.
        CheckRedDot();
    }

    public void ShowMainPage()
    {
        SetPageIndex(HomePageType.MainPage);
        HomePanel.Instance.ShowPage(HomePageType.MainPage);
        ShowTaskTip();
    }

    public void ShowTaskTip()
    {
        // Skipped once IsTaskPageGet is set, while a tip is already up, or when all tasks are
        // finished.
        if (PlayerGuideData.Instance.IsTaskPageGet || isShowTips)
            return;

        if (PlayerTaskData.Instance.FinishAll())
            return;

        int taskId = PlayerTaskData.Instance.TaskId;
        int rewardCnt = TaskData.Instance.GetRewardCount(taskId);
        // The normal and ready-to-claim versions are both filled; only one of them is shown below.
        rewardCount.text = $"x{rewardCnt.ToString()}";
        getRewardCount.text = $"x{rewardCnt.ToString()}";
        int targetCount = TaskData.Instance.GetTargetCount(taskId);
        int curTaskCnt = PlayerTaskData.Instance.TaskCount;
        // Progress as a fraction, e.g. 3 of 10 gives 0.3; multiplying by 1f avoids integer
        // division.
        taskSlider.value = curTaskCnt * 1f / targetCount;
        // Every "N" in the description text is replaced by the target count.
        rewardDesc.text = TaskData.Instance.GetDesc(taskId).Replace("N", targetCount.ToString());
        getRewardDesc.text = TaskData.Instance.GetDesc(taskId).Replace("N", targetCount.ToString());
        normalTipGo.SetActive(curTaskCnt < targetCount);
        getTipGo.SetActive(curTaskCnt >= targetCount);

        int propType = TaskData.Instance.GetRewardType(taskId);
        string iconName = PropTypeData.Instance.GetIconName(propType);
        rewardIcon.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconName);

        // The done stamp is reset to zero each time; when the target is met it grows to 1.15 times
        // its original scale after a 0.65 s delay, settles back, and then the sweep effect turns
        // on.
        doneIconData.transform.localScale = Vector2.zero;
        saoguangEff.SetActive(false);
        if (curTaskCnt >= targetCount)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(doneIconData.transform.DOScale(doneIconData.GetOriScale() * 1.15f, 0.21f));
            seq.Append(doneIconData.transform.DOScale(doneIconData.GetOriScale(), 0.1f));
            seq.SetDelay(0.65f).OnComplete(() => { saoguangEff.SetActive(true); });
        }
        
        float dealy = 0;
        taskTipsGoData.transform.localScale = Vector2.zero;
        PlayTaskTip(dealy);
        // The tip pops in at once and HideTaskTip is scheduled 5 s later.
        dealy += 5;
        Invoke(nameof(HideTaskTip), dealy);
    }

    public void PlayTaskTip(float delay)
    {
        if (isShowTips)
            return;

        isShowTips = true;

        Sequence seq = DOTween.Sequence();
        // Overshoots to 1.25 times the original scale in 0.15 s, then settles back in 0.15 s.
        seq.Append(taskTipsGoData.transform.DOScale(taskTipsGoData.oriLocalScale * 1.25f, 0.15f));
        seq.Append(taskTipsGoData.transform.DOScale(taskTipsGoData.oriLocalScale, 0.15f));
        seq.SetDelay(delay);
    }

    public void HideTaskTip()
    {
        if (!isShowTips)
            return;
        isShowTips = false;

        saoguangEff.SetActive(false);
        Sequence seq = DOTween.Sequence();
        seq.Append(taskTipsGoData.transform.DOScale(taskTipsGoData.oriLocalScale * 1.25f, 0.15f));
        // Mirrors the pop-in: a 1.25 overshoot, then a shrink to zero.
        seq.Append(taskTipsGoData.transform.DOScale(Vector2.zero, 0.15f));
    }

    public void OnTaskTipClick()
    {
        // Clicking the tip hides it now and cancels the timed hide so it cannot fire later.
        CancelInvoke(nameof(HideTaskTip));
        HideTaskTip();
    }

    /// <summary>
    /// 主页按钮事件
    /// </summary>
    public void MainPageOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        ShowMainPage();
    }

    /// <summary>
    /// 角色按钮事件
    /// </summary>
    public void RolePageOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        SetPageIndex(HomePageType.RolePage);
        HomePanel.Instance.ShowPage(HomePageType.RolePage);
    }

    public void EquipPageOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        SetPageIndex(HomePageType.EquipPage);
        HomePanel.Instance.ShowPage(HomePageType.EquipPage);
    }
}
