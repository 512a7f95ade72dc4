/*
 * Drives the city screen: Init creates a fixed pool of five BuildingItem views. SetCityIndex then
 * decides whether that pool is shown for the selected city. ScaleShow and ScaleHide grow or shrink
 * the active items while sliding the city name in or out. ScoreMultipleTween plays a timed DOTween
 * chain that reveals the new score multiple, and when it finishes it slides the city name back in
 * only if ScaleHide has not set upTweening since the last ScaleShow. Show, Hide and SetCityIndex
 * start and stop the Fire and SceneDestroy sounds.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CityPage : BasePage
{
    /// <summary>
    /// Assigned in Init, so it stays null until the page has been initialised.
    /// </summary>
    public static CityPage Instance;

    //建筑列表
    private List<BuildingItem> buildingItemList = new List<BuildingItem>();

    //得分倍数
    public TextMeshProUGUI scoreMultipleText;

    //升级者奖励
    public TextMeshProUGUI scoreRecordText;

    public GameObject btnDrag;
    public Transform btnContainer;
    public GameObject upEff;
    /// <summary>
    /// Filled in Start with the multiple label's world position; ShowUpEff flies its effect toward
    /// this point.
    /// </summary>
    public Vector3 upEffEndPos;
    public GameObject upEndEff;
    public CanvasGroup ScoreCG;
    public Transform ScoreArrow;
    private UITweenData scoreMultTxtData;
    private UITweenData arrowTweenData;
    private UITweenData scoreTweenData;

    public CanvasGroup cityNameCG;
    public UITweenData cityNameCGData;
    public TextMeshProUGUI cityName;
    public GameObject btnSkip;
    public GameObject yanhuaEff;

    /// <summary>
    /// Set by the PlayerData max-city-index event and cleared when the ScoreMultipleTween chain
    /// completes.
    /// </summary>
    bool maxCityUp = false;
    private int curCity;
    /// <summary>
    /// True between ScaleHide and the next ScaleShow; while it is set, the end of
    /// ScoreMultipleTween leaves the city name off-screen.
    /// </summary>
    bool upTweening;

    public void PlayYanHuaEff()
    {
        SceneParticleController.Instance.PlayParticle("tx_yanhua_01", new Vector3(0,-42,117), 2f);
    }
    
    void Start()
    {
        upEffEndPos = scoreMultipleText.transform.position;
    }

    /// <summary>
    /// Flies upEff along a curved Catmull-Rom path from startPos to upEffEndPos, then shows
    /// upEndEff for one second. Duration grows with distance but never drops below 0.38s: 1100
    /// units gives 1100/2200 = 0.5s, while 500 units gives 0.227s, which is raised to 0.38s.
    /// </summary>
    public void ShowUpEff(Vector2 startPos)
    {
        // Storing the end point as a Vector2 drops z, so every waypoint lies in the XY plane.
        Vector2 endPos = new Vector3(upEffEndPos.x, upEffEndPos.y, upEffEndPos.z);
        float dis = Vector2.Distance(startPos, endPos);

        upEff.transform.position = startPos;

        Vector3[] wayPoints = new Vector3[3];
        wayPoints[0] = startPos;
        // The middle waypoint is the midpoint pushed 80 units outward on startPos's side: start
        // (200,-300) and end (0,400) give (100+80, 50) = (180,50).
        float xOffset = startPos.x >= 0 ? 80 : -80;
        wayPoints[1] = new Vector2((startPos.x + endPos.x) / 2 + xOffset, (startPos.y + endPos.y) * 0.5f);
        wayPoints[2] = endPos;
        float duration = Mathf.Max(dis / 2200f, 0.38f);
        upEff.transform.DOLocalPath(wayPoints, duration, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutCubic)
            .SetDelay(0.15f).OnComplete(() => { upEff.gameObject.SetActive(false); });
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(duration);
        seq.AppendCallback(() => { upEndEff.gameObject.SetActive(true); });
        seq.AppendInterval(1);
        // OnStart is attached to the sequence, so upEff is switched on as soon as the sequence
        // starts, before the delayed path moves it.
        seq.AppendCallback(() => { upEndEff.gameObject.SetActive(false); })
            .OnStart(() => { upEff.gameObject.SetActive(true); });
    }

    /// <summary>
    /// Must run before the other methods, because they all index buildingItemList, which only this
    /// loop fills.
    /// </summary>
    public override void Init()
    {
        base.Init();
        Instance = this;
        if (yanhuaEff != null)
        {
            yanhuaEff.SetActive(false);
        }
        scoreTweenData = new UITweenData(ScoreCG.transform);
        arrowTweenData = new UITweenData(ScoreArrow.transform);
        scoreMultTxtData = new UITweenData(scoreMultipleText.transform);
        cityNameCGData = new UITweenData(cityNameCG.transform);
        SingletonBase<PlayerData>.Instance.MaxCityIndexChange += Instance_MaxCityIndexChange;
        // Exactly five items are always made, and every loop in this class assumes five entries; a
        // city with more buildings still shows only five.
        for (int i = 0; i < 5; i++)
        {
            GameObject obj = MonoSingletonBase<ResourcesManager>.Instance.LoadUIItem("BuildingItem");
            obj.transform.SetParent(btnContainer);
            BuildingItem buildingItem = obj.GetComponent<BuildingItem>();
            buildingItemList.Add(buildingItem);
        }
    }

    private void Instance_MaxCityIndexChange(int obj)
    {
        maxCityUp = true;
    }

    void OnEnable()
    {
        CollectInfoEvent.PageStart("CityPage");
    }

    void OnDisable()
    {
        CollectInfoEvent.PageEnd("CityPage");
    }

    /// <summary>
    /// Hides the score group, end effect and skip button so that only later calls such as
    /// ScoreMultipleTween or ShowBtnSkip reveal them.
    /// </summary>
    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Building);
        ScoreCG.alpha = 0;
        upEndEff.gameObject.SetActive(false);
        btnSkip.SetActive(false);
        yanhuaEff.SetActive(false);
    }

    public override void Hide()
    {
        base.Hide();
        // Stops the two sounds SetCityIndex starts for the max city, so they do not keep playing
        // off-page.
        AudioManager.Instance.StopSound(SoundName.Fire);
        AudioManager.Instance.StopSound(SoundName.SceneDestroy);
    }

    /// <summary>
    /// 展示缩放动画
    /// </summary>
    public void ScaleShow(bool showCityName = false)
    {
        btnDrag.SetActive(true);
        for (int i = 0; i < 5; i++)
        {
            if (buildingItemList[i].gameObject.activeInHierarchy)
            {
                // The city with index 3 uses a smaller 0.85 scale for its buttons.
                if (curCity == 3)
                {
                    buildingItemList[i].transform.DOScale(0.85f, 0.5f);
                    continue;
                }
                buildingItemList[i].transform.DOScale(Vector3.one, 0.5f);
            }
        }

        // Clearing this lets the end of ScoreMultipleTween slide the city name back in.
        upTweening = false;

        //输出城市名称
        if (showCityName)
        {
            cityNameCGData.transform.DOLocalMoveX(cityNameCGData.GetOriPos().x, 0.5f).SetEase(Ease.InOutBack);
        }
    }

    /// <summary>
    /// 隐藏缩放动画
    /// </summary>
    public void ScaleHide()
    {
        //隐藏拖拽按钮
        btnDrag.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            if (buildingItemList[i].gameObject.activeInHierarchy)
            {
                buildingItemList[i].transform.DOScale(Vector3.zero, 0.4f);
            }
        }

        //收起城市名称
        cityNameCGData.transform.DOKill();
        // Parks the name 400 units left of its stored original x; ScaleShow and ScoreMultipleTween
        // move it back to that x.
        cityNameCGData.transform.DOLocalMoveX(cityNameCGData.GetOriPos().x - 400, 0.4f);

        upTweening = true;
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
        // Refreshes only the first buildingCount items for PlayerData's current city; the
        // remaining items keep their previous state.
        int buildingCount = CityUpgradeData.Instance.GetBuildingCount(SingletonBase<PlayerData>.Instance.CurCityIndex);
        for (int i = 0; i < 5; i++)
        {
            if (i < buildingCount)
            {
                buildingItemList[i].Refresh();
            }
        }
    }

    /// <summary>
    /// Returns the prop button of the active item with the lowest upgrade cost. Ties go to the
    /// lower index because the comparison is strict, and the result is null when no item is active
    /// in the hierarchy.
    /// </summary>
    public GameObject GetUpgradeBtn()
    {
        int resultIndex = -1;
        int minCost = int.MaxValue;
        int cost;
        for (int i = 0; i < 5; i++)
        {
            if (buildingItemList[i].gameObject.activeInHierarchy)
            {
                cost = buildingItemList[i].GetUpgradeCost();
                if (minCost > cost)
                {
                    minCost = cost;
                    resultIndex = i;
                }
            }
        }

        if (resultIndex == -1)
        {
            return null;
        }

        return buildingItemList[resultIndex].btnProp;
    }

    //切换城市索引
    public void SetCityIndex(int curIndex)
    {
        curCity = curIndex;
        // The name changes only after the slide-out completes, so it is swapped while off-screen;
        // it is looked up with curIndex + 1.
        cityNameCGData.transform.DOLocalMoveX(cityNameCGData.GetOriPos().x - 400, 0.4f).OnComplete(() =>
        {
            cityName.text = SingletonBase<CityInfoData>.Instance.GetName(curIndex + 1);
        });

        // Building buttons appear only when the index equals PlayerData.MaxCityIndex; any other
        // index hides the whole container and stops the sounds.
        if (curIndex == SingletonBase<PlayerData>.Instance.MaxCityIndex)
        {
            // The sounds play only while the home panel is showing this page.
            if (HomePanel.Instance.GetCurHomePageType() == HomePageType.CityPage)
            {
                AudioManager.Instance.PlaySound(SoundName.Fire);
                AudioManager.Instance.PlaySound(SoundName.SceneDestroy);
            }

            btnContainer.gameObject.SetActive(true);
            int buildingCount = CityUpgradeData.Instance.GetBuildingCount(curIndex);
            for (int i = 0; i < 5; i++)
            {
                // Every item starts at zero scale so that ScaleShow can grow the active ones into
                // view.
                buildingItemList[i].transform.localScale = Vector3.zero;
                if (i < buildingCount)
                {
                    buildingItemList[i].gameObject.SetActive(true);
                    buildingItemList[i].Init(curIndex, i);
                }
                else
                {
                    buildingItemList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            AudioManager.Instance.StopSound(SoundName.Fire);
            AudioManager.Instance.StopSound(SoundName.SceneDestroy);
            btnContainer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 分数动画
    /// </summary>
    public void ScoreMultipleTween()
    {
        // Timeline from the call: fade-in and bounce start at 0.1s, the scale pulse at 0.8s, the
        // arrow and label at 0.9s, and the fade-out and shrink at 2.8s.
        int scoreMult = SingletonBase<PlayerData>.Instance.ScoreMultiple;
        // The label first shows one less than the current multiple. With ScoreMultiple 3 it reads
        // x2, and textSeq later switches it to x3.
        scoreMultipleText.text = "x" + (scoreMult - 1);
        scoreRecordText.text = SingletonBase<PlayerData>.Instance.ScoreRecord.ToString();
        float delay = 0.1f;
        ScoreCG.alpha = 0;
        // Starts 40 units below the original position; the bounce rises to 20 above it and then
        // settles back.
        ScoreCG.transform.localPosition =
            new Vector2(scoreTweenData.oriLocalPos.x, scoreTweenData.oriLocalPos.y - 40);
        // Restores the scale because the previous run ended by shrinking the group to zero.
        ScoreCG.transform.localScale = new Vector2(scoreTweenData.oriLocalScale.x, scoreTweenData.oriLocalScale.y);
        ScoreCG.DOFade(1, 0.25f).SetDelay(delay);

        Sequence bounceSeq = DOTween.Sequence();
        bounceSeq.Append(ScoreCG.transform.DOLocalMoveY(scoreTweenData.oriLocalPos.y + 20, 0.28f).SetEase(Ease.InQuad));
        bounceSeq.Append(ScoreCG.transform.DOLocalMoveY(scoreTweenData.oriLocalPos.y, 0.14f).SetEase(Ease.InQuad));
        bounceSeq.SetDelay(delay);

        delay += 0.7f;
        Sequence pulseSeq = DOTween.Sequence();
        pulseSeq.Append(ScoreCG.transform.DOScale(scoreTweenData.oriLocalScale * 0.9f, 0.13f).SetEase(Ease.OutQuad));
        pulseSeq.Append(ScoreCG.transform.DOScale(scoreTweenData.oriLocalScale * 1.15f, 0.25f).SetEase(Ease.InOutCirc));
        pulseSeq.Append(ScoreCG.transform.DOScale(scoreTweenData.oriLocalScale, 0.13f).SetEase(Ease.InQuad));
        pulseSeq.SetDelay(delay);


        delay += 0.1f;
        ScoreArrow.transform.localScale = new Vector2(arrowTweenData.oriLocalScale.x, arrowTweenData.oriLocalScale.y);
        Sequence arrowSeq = DOTween.Sequence();
        arrowSeq.Append(ScoreArrow.transform.DOScale(arrowTweenData.oriLocalScale * 1.28f, 0.3f).SetEase(Ease.InOutBack));
        arrowSeq.Append(ScoreArrow.transform.DOScale(arrowTweenData.oriLocalScale, 0.21f).SetEase(Ease.InOutBack));
        arrowSeq.SetDelay(delay);

        // The OnStepComplete callback belongs to textSeq and swaps the label to the current
        // multiple.
        Sequence textSeq = DOTween.Sequence();
        //第一次放大
        textSeq.Append(scoreMultTxtData.transform.DOScale(scoreMultTxtData.oriLocalScale * 1.8f, 0.32f).SetEase(Ease.InOutBack))

            //分数动画时切换文字
            .OnStepComplete(() => { scoreMultipleText.text = "x" + scoreMult; });

        //缩小
        textSeq.Append(scoreMultTxtData.transform.DOScale(scoreMultTxtData.oriLocalScale, 0.19f).SetEase(Ease.InOutBack));

        textSeq.SetDelay(delay);

        //音效
        textSeq.AppendCallback(() => { AudioManager.Instance.PlaySound(SoundName.BuildUpgrade); });


        // Keeps the group visible until 2.8s after the call.
        delay += 1.9f;

        ScoreCG.DOFade(0, 0.3f).SetEase(Ease.OutQuad).SetDelay(delay);

        Sequence shrinkSeq = DOTween.Sequence();
        shrinkSeq.Append(ScoreCG.transform.DOScale(scoreTweenData.oriLocalScale * 1.1f, 0.13f).SetEase(Ease.OutQuad));
        shrinkSeq.Append(ScoreCG.transform.DOScale(Vector2.zero, 0.25f).SetEase(Ease.InOutCirc));
        shrinkSeq.SetDelay(delay).OnComplete(() =>
        {
            // The city name slides back only if ScaleHide has not run since the last ScaleShow.
            if (!upTweening)
            {
                cityNameCGData.transform.DOLocalMoveX(cityNameCGData.GetOriPos().x, 0.5f)
                    .SetEase(Ease.InOutBack);
            }

            if (maxCityUp)
            {
                maxCityUp = false;
            }
        });
    }

    public void GuideUpgradeOnClick()
    {
        // Clicks the first building's prop directly, so it relies on item 0 having been set up by
        // SetCityIndex.
        buildingItemList[0].PropOnClick();
    }

    public void ShowBtnSkip()
    {
        btnSkip.SetActive(true);
    }

    public void HideBtnSkip()
    {
        btnSkip.SetActive(false);
    }

    /// <summary>
    /// Hides the skip button, asks BuildingManager to skip the current upgrade, then reports the
    /// skip with the building id that BuildingManager returns.
    /// </summary>
    public void SkipOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        btnSkip.SetActive(false);
        MonoSingletonBase<BuildingManager>.Instance.SkipUpgradeBuilding();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.BuidingUpgradeSkip, "ID", MonoSingletonBase<BuildingManager>.Instance.GetBuildingId());
    }
}
