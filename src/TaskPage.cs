/*
 * Growth screen with main-line and achievement tabs. Init registers both tab red dots under the
 * bottom task dot and initialises the two sub-pages. Show opens the achievement tab only when the
 * main line is unfinished and an achievement is finished, otherwise the main line, then plays the
 * tab entry tween. ShowPage is the single place that switches tabs: it updates visibility, tab
 * sprites, scale and font materials, and starts analytics timing for the new tab. The click
 * handlers and OnDisable end that timing, so every PageStart gets a matching PageEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using VacuumShaders.TheWorldIsCurved;
using TMPro;

public class TaskPage : BasePage
{
    public static TaskPage Instance;

    //UI相关
    public GameObject mainLineGO;//主线区域
    public GameObject achievementGO;//成就区域

    public Image mainLineBtnImage;//主线按钮背景图
    public Image achievementBtnImage;//成就按钮背景图

    public TextMeshProUGUI mainLineTitleText;//主线切换标题文本
    public TextMeshProUGUI achievementTitleText;//成就切换标题文本

    public BasePage mainLinePage;//主线界面
    public BasePage achievementPage;//成就界面

    /// <summary>
    /// Read by the click handlers to ignore taps on the open tab, and by OnDisable to end the right
    /// timing.
    /// </summary>
    private TaskPageType curPageType;//当前打开页面

    private UITweenData mainLineImgData;
    private UITweenData achImgData;

    public Material fontBlueMat;
    public Material fontOrangeMat;

    private TrackPoint achPageRedDot;
    private TrackPoint mainPageRedDot;

    public TaskPageType CurPageType
    {
        get
        {
            return curPageType;
        }
    }

    public override void Init()
    {
        base.Init();
        Instance = this;

        // The second type passed in is the bottom task dot this tab dot is grouped under.
        achPageRedDot = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("Title2/BgImage/achPageRedDot").gameObject, TrackPointType.AchievementTap, TrackPointType.BottomTask);

        mainPageRedDot = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(transform.Find("Title1/BgImage/mainPageRedDot").gameObject, TrackPointType.MainLineTap, TrackPointType.BottomTask);

        mainLineImgData = new UITweenData(mainLineBtnImage.transform);
        achImgData = new UITweenData(achievementBtnImage.transform);

        mainLinePage.Init();
        achievementPage.Init();
    }

    public void SetAchPageRedDot(bool show)
    {
        achPageRedDot.Show(show);
    }

    public override void Show()
    {
        base.Show();

        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Growth);

        achievementGO.GetComponent<AchievementPage>().ShowTween(0.85f);

        // Sends the player to the tab with something to claim when the main line is not yet done.
        if (!MainLinePage.Instance.IsFinish() && AchievementPage.Instance.IsHasFinish())
        {
            ShowPage(TaskPageType.Achievement);
        }
        else
        {
            ShowPage(TaskPageType.MainLine);
        }
        
        ShowTapTween();
    }

    public override void Hide()
    {
        base.Hide();
        mainLineGO.GetComponent<MainLinePage>().PageChangeRefresh();
        achievementGO.GetComponent<AchievementPage>().PageChangeRefresh();
    }

    /// <summary>
    /// Ends the achievement page timing before ShowPage starts the main-line timing, so the
    /// analytics start and end calls stay paired; a tap on the tab already shown does nothing.
    /// </summary>
    public void MainLineOnClick()
    {
        if (curPageType == TaskPageType.MainLine)
        {
            return;
        }
        CollectInfoEvent.PageEnd("AchievementPage");

        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        ShowPage(TaskPageType.MainLine);
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_MainQuest);
    }

    public void AchievementOnClick()
    {
        if (curPageType == TaskPageType.Achievement)
        {
            return;
        }
        CollectInfoEvent.PageEnd("MainLinePage");

        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        ShowPage(TaskPageType.Achievement);
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Achievement);
    }

    public void PageChangeRefresh()
    {
        mainLineGO.GetComponent<MainLinePage>().PageChangeRefresh();
        achievementGO.GetComponent<AchievementPage>().PageChangeRefresh();
    }

    /// <summary>
    /// The selected tab uses the yellow sprite, orange font and full scale; the other uses blue,
    /// blue font and 0.93 scale.
    /// </summary>
    private void ShowPage(TaskPageType pageType)
    {
        curPageType = pageType;

        switch (pageType)
        {
            case TaskPageType.MainLine:
                mainLinePage.Show();
                break;
            case TaskPageType.Achievement:
                achievementPage.Show();
                break;
        }

        mainLineGO.SetActive(curPageType == TaskPageType.MainLine);
        achievementGO.SetActive(curPageType == TaskPageType.Achievement);

        string mainLineSpriteName = curPageType == TaskPageType.MainLine ? "bg-cj-bq-huang" : "bg-cj-bq-lan";
        mainLineBtnImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, mainLineSpriteName);
        string achievementName = curPageType == TaskPageType.Achievement ? "bg-cj-bq-huang" : "bg-cj-bq-lan";
        achievementBtnImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, achievementName);

        // Both sub-pages are refreshed after the switch, not only the shown one.
        PageChangeRefresh();

        // Existing button tweens are cleared first so they do not fight the scale tweens below.
        mainLineBtnImage.transform.GetComponent<UIButtomTween>().ClearTween();
        achievementBtnImage.transform.GetComponent<UIButtomTween>().ClearTween();

        switch (pageType)
        {
            case TaskPageType.MainLine:
                mainLineImgData.transform.DOScale(mainLineImgData.oriLocalScale, 0.1f);
                achImgData.transform.DOScale((achImgData.oriLocalScale * 0.93f), 0.1f);
                // Each switch assigns the shared font materials; nothing here changes them.
                mainLineImgData.transform.Find("TitleText").GetComponent<TextMeshProUGUI>().fontMaterial = fontOrangeMat;
                achImgData.transform.Find("TitleText").GetComponent<TextMeshProUGUI>().fontMaterial = fontBlueMat;
                CollectInfoEvent.PageStart("MainLinePage");
                break;
            case TaskPageType.Achievement:
                mainLineImgData.transform.DOScale((mainLineImgData.oriLocalScale * 0.93f), 0.1f);
                achImgData.transform.DOScale(achImgData.oriLocalScale, 0.1f);
                mainLineImgData.transform.Find("TitleText").GetComponent<TextMeshProUGUI>().fontMaterial = fontBlueMat;
                achImgData.transform.Find("TitleText").GetComponent<TextMeshProUGUI>().fontMaterial = fontOrangeMat;
                achievementGO.GetComponent<AchievementPage>().ShowTween(0);
                CollectInfoEvent.PageStart("AchievementPage");
                break;
        }
    }

    /// <summary>
    /// Closes the timing of the tab open when the page is disabled.
    /// </summary>
    void OnDisable()
    {
        switch (curPageType)
        {
            case TaskPageType.MainLine:
                CollectInfoEvent.PageEnd("MainLinePage");
                break;
            case TaskPageType.Achievement:
                CollectInfoEvent.PageEnd("AchievementPage");
                break;
        }
    }

    /// <summary>
    /// Both tabs start 155 units low and rise in 0.15 s, main line after 0.4 s and achievement
    /// after 0.57 s, each stretching to 1.25 height before settling at the scale ShowPage gave it.
    /// </summary>
    private void ShowTapTween()
    {
        mainLineImgData.transform.localPosition = new Vector2(mainLineImgData.oriLocalPos.x, mainLineImgData.oriLocalPos.y - 155);
        achImgData.transform.localPosition = new Vector2(achImgData.oriLocalPos.x, achImgData.oriLocalPos.y - 155);

        Sequence mainLineMoveSeq = DOTween.Sequence();
        mainLineMoveSeq.Append(mainLineImgData.transform.DOLocalMoveY(mainLineImgData.oriLocalPos.y, 0.15f));
        mainLineMoveSeq.SetDelay(0.4f);

        Sequence mainLineScaleSeq = DOTween.Sequence();
        mainLineScaleSeq.Append(mainLineImgData.transform.DOScaleY(mainLineImgData.oriLocalScale.y * 1.25f, 0.13f));
        mainLineScaleSeq.Append(mainLineImgData.transform.DOScaleY(curPageType == TaskPageType.MainLine ? mainLineImgData.oriLocalScale.y : mainLineImgData.oriLocalScale.y * 0.93f, 0.13f));
        mainLineScaleSeq.SetDelay(0.4f);

        Sequence achMoveSeq = DOTween.Sequence();
        achMoveSeq.Append(achImgData.transform.DOLocalMoveY(achImgData.oriLocalPos.y, 0.15f));
        achMoveSeq.SetDelay(0.57f);

        Sequence achScaleSeq = DOTween.Sequence();
        achScaleSeq.Append(achImgData.transform.DOScaleY(achImgData.oriLocalScale.y * 1.25f, 0.13f));
        achScaleSeq.Append(achImgData.transform.DOScaleY(curPageType== TaskPageType.Achievement ? achImgData.oriLocalScale.y: achImgData.oriLocalScale.y * 0.93f, 0.13f));
        achScaleSeq.SetDelay(0.57f);
    }
}
