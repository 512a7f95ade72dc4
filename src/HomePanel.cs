/*
 * Runs the home screen: a top bar, a bottom bar and a list of pages picked by HomePageType. Init
 * must run first, since it sets Instance, initializes every page and caches the two RectTransforms
 * that the bar tweens use. Show opens the MainPage entry, sets the scene curve, fog, light and
 * music, slides the bars in and may open one guide step. ShowPage hides the old page, shows the
 * new one and passes the type to four scene controllers. Pause, Resume and Hide act on the page
 * that pageIndex names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SOD;

public class HomePanel : BasePanel
{
    public static HomePanel Instance;

    public BasePage topPage;
    public BasePage bottomPage;

    /// <summary>
    /// Indexed by the integer value of HomePageType, so the list order must match the enum.
    /// ShowPage casts the type to an index and GetCurHomePageType casts it back.
    /// </summary>
    public List<BasePage> pageList;

    /// <summary>
    /// Index into pageList of the shown page, or -1 when none has been shown since Init or the last
    /// Hide.
    /// </summary>
    private int pageIndex = -1;

    /// <summary>
    /// Cached by Init so that ShowTopBottom and HideTopBottom need no component lookup on each
    /// call.
    /// </summary>
    private RectTransform topRect;

    private RectTransform bottomRect;

    public override void Init()
    {
        base.Init();
        Instance = this;
        topPage.Init();
        bottomPage.Init();
        for (int i = 0; i < pageList.Count; i++)
        {
            pageList[i].Init();
        }
        topRect = topPage.transform.GetComponent<RectTransform>();
        bottomRect = bottomPage.transform.GetComponent<RectTransform>();
    }

    public override void Show()
    {
        base.Show();
        // After a Hide, pageIndex is -1, so the MainPage entry is shown again even if it was the
        // last page shown.
        ShowPage(HomePageType.MainPage);
        MonoSingletonBase<SceneCurveController>.Instance.SetHomeCurve();
        MonoSingletonBase<FogController>.Instance.ChangeFog(DeviceQualityLevel.Null, SceneType.Normal, false);
        MonoSingletonBase<LightController>.Instance.ChangeLight(SceneType.Normal);
        ShowTopBottom();
        AudioManager.Instance.PlayMusic(MusicName.UIBackground);

        // Only the first matching guide step opens, in this order. The last three also need city
        // progress: RoleUpEnterRolePage needs MaxCityIndex + 1 >= 3, so a MaxCityIndex of 2 or
        // more.
        if (SingletonBase<PlayerGuideData>.Instance.IsEnterTreasure) { MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.EnterTreasure); }
        else if (SingletonBase<PlayerGuideData>.Instance.IsCityPageUpgrade) { MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.EnterCityPage); }
        else if (SingletonBase<PlayerGuideData>.Instance.IsTaskPageGet) { MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.EnterTaskPage); }
        else if (SingletonBase<PlayerGuideData>.Instance.IsEquipUpgrade && SingletonBase<PlayerData>.Instance.GetCityTotalLevel() >= 3) { MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.EnterEquipPage); }
        else if (SingletonBase<PlayerGuideData>.Instance.IsRolePageChange && SingletonBase<PlayerData>.Instance.MaxCityIndex > 0) { MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.EnterRolePage); }
        else if (SingletonBase<PlayerGuideData>.Instance.IsRoleUpgrade && SingletonBase<PlayerData>.Instance.MaxCityIndex + 1 >= 3) { MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.RoleUpEnterRolePage); }
        MonoSingletonBase<OfflineRewardMgr>.Instance.Init();
        EquipPage.Instance.Refresh();
    }

    public override void Pause()
    {
        base.Pause();
        // Reports the end of the shown page under its GameObject name, and Resume reports the
        // start of the same page.
        CollectInfoEvent.PageEnd(pageList[pageIndex].name);
    }

    public override void Resume()
    {
        base.Resume();
        CollectInfoEvent.PageStart(pageList[pageIndex].name);
    }

    public override void Hide()
    {
        base.Hide();
        // The shown page is hidden, and the reset makes the next ShowPage call show the page even
        // if it is the same type as before.
        pageList[pageIndex].Hide();
        pageIndex = -1;
    }

    public void ShowPage(HomePageType pageType)
    {
        // The enum value is the list index: a type with value 2 shows pageList[2].
        int index = (int)pageType;
        // Showing the current type again does nothing, so the four controllers are not told twice.
        if (pageIndex == index)
            return;
        if (pageIndex != -1)
            pageList[pageIndex].Hide();
        pageList[index].Show();
        pageIndex = index;
        MonoSingletonBase<CharacterShowManager>.Instance.ShowPage(pageType);
        MonoSingletonBase<CityController>.Instance.ShowPage(pageType);
        MonoSingletonBase<CityCamera>.Instance.ShowPage(pageType);
        MonoSingletonBase<PSController>.Instance.ShowPage(pageType);
    }

    public void ShowTopBottom()
    {
        // With false, running tweens stop where they are rather than jumping to their end values.
        // The new tween therefore starts from the current position, and a Show can cut into a Hide
        // still in progress.
        topPage.transform.DOKill(false);
        bottomPage.transform.DOKill(false);
        topRect.DOAnchorPosY(0, 0.5f);
        bottomRect.DOAnchorPosY(92.5f, 0.5f);
    }

    public void HideTopBottom()
    {
        topPage.transform.DOKill(false);
        bottomPage.transform.DOKill(false);
        // Moves the bars out to 200 and -200; ShowTopBottom brings them back to 0 and 92.5.
        topRect.DOAnchorPosY(200, 0.5f);
        bottomRect.DOAnchorPosY(-200, 0.5f);
    }

    public HomePageType GetCurHomePageType()
    {
        // The result is a real page type only while a page is shown, since pageIndex is -1
        // otherwise.
        return (HomePageType)pageIndex;
    }
}
