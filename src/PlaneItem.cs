/*
 * Shows one plane equipment card: its name, icon and selection mark. It also shows either a
 * piece-collection progress bar or a star level, each with a matching lock, get, upgrade or detail
 * button. Init binds the card to a plane id, reads its data and subscribes to PlayerEquipData
 * changes, which refresh the card only when the event's id matches. A level of -1 means the plane
 * is not yet built from pieces; from 0 up, the level counts stars. EnterTween slides the card in
 * from the right once layout is rebuilt, and SelectOnClick toggles SelectPlaneId and, for built
 * planes, also sets PlaneId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class PlaneItem : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI clipText;
    public Image iconImage;

    public GameObject clipContent;
    public GameObject starContent;

    public GameObject selectImage;
    public GameObject btnLock;
    public GameObject btnGet;
    public GameObject btnUpgrade;
    public GameObject btnDetail;

    public MaskProgressBar progressBar;

    public List<GameObject> starList;

    public CanvasGroup cg;
    /// <summary>
    /// Filled by SetData: clip counts collected pieces, and a level of -1 marks a plane with no
    /// level yet.
    /// </summary>
    private int planeId;
    private int clip;
    private int level;
    private int maxClip;
    private int maxLevel;

    public GameObject redDot;
    /// <summary>
    /// Replaced in Awake by the registered track point, so any Inspector value is overwritten.
    /// </summary>
    public TrackPoint trackPoint;

    /// <summary>
    /// A new instance is made on each Init, Refresh included, and it records the card's resting
    /// position the first time the card tweens.
    /// </summary>
    private UITweenData UITweenData;

    public void Refresh()
    {
        // Runs Init again for the same id, so the name, icon and data are read again.
        Init(planeId);
    }

    private void Awake()
    {
        // Must run before SetData, which calls trackPoint.Show.
        trackPoint = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(redDot, TrackPointType.EquipPlaneItem, TrackPointType.EquipPlanePageTap);
    }

    /// <summary>
    /// The three PlayerEquipData handlers are removed before they are added, so Refresh keeps one
    /// of each; OnDestroy removes them.
    /// </summary>
    public void Init(int index)
    {
        planeId = index;
        nameText.text = SingletonBase<EquipPlaneData>.Instance.GetName(index);
        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, SingletonBase<EquipPlaneData>.Instance.GetImg(index));
        iconImage.SetNativeSize();
        // At Init, the selection mark follows PlaneId, but SelectPlaneIdChangeEvent later sets it
        // from SelectPlaneId.
        selectImage.SetActive(SingletonBase<PlayerEquipData>.Instance.PlaneId == planeId);

        SetData();
        // Removing each handler before adding it means calling Init again leaves one subscription,
        // not two.
        SingletonBase<PlayerEquipData>.Instance.PlaneClipChange -= PlaneDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.PlaneLevelChange -= PlaneDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.SelectPlaneIdChange -= SelectPlaneIdChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.PlaneClipChange += PlaneDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.PlaneLevelChange += PlaneDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.SelectPlaneIdChange += SelectPlaneIdChangeEvent;

        cg = GetComponent<CanvasGroup>();
        UITweenData = new UITweenData(transform);

    }

    private void OnDestroy()
    {
        SingletonBase<PlayerEquipData>.Instance.PlaneClipChange -= PlaneDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.PlaneLevelChange -= PlaneDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.SelectPlaneIdChange -= SelectPlaneIdChangeEvent;
    }

    public void EnterTween(float delay)
    {
        StartCoroutine(UpdateLayout(gameObject.GetComponent<RectTransform>(),delay));
    }

    public bool GetCombieState()
    {
        // True only for an unbuilt plane whose pieces are all collected: clip 5 of maxClip 5 at
        // level -1.
        return level == -1 && clip == maxClip;
    }

    public bool GetUpgradeState()
    {
        // True for a built plane below its maximum, such as level 2 of 5. False at -1 or at the
        // maximum.
        return level > -1 && level < maxLevel;
    }

    private void SetData()
    {
        List<int> planeClipList = SingletonBase<PlayerEquipData>.Instance.GetPlaneClipList(planeId);
        // Only the count of the clip list is used.
        clip = planeClipList.Count;
        level = SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(planeId);
        maxClip = SingletonBase<EquipPlaneData>.Instance.GetMaxClip(planeId);
        maxLevel = SingletonBase<EquipPlaneData>.Instance.GetMaxLevel(planeId);
        if (level == -1)
        {           
            clipContent.SetActive(true);
            starContent.SetActive(false);
          
            // The float cast keeps the fraction from rounding down to 0: 3 of 5 pieces gives 0.6.
            progressBar.SetProgress((float)clip / maxClip);

            // For an unbuilt plane, lock shows below the full count and get shows at it, and the
            // red dot follows get.
            btnLock.SetActive(clip < maxClip);
            btnGet.SetActive(clip == maxClip);
            trackPoint.Show(clip == maxClip);

            btnUpgrade.SetActive(false);
            btnDetail.SetActive(false);
            clipText.gameObject.SetActive(false);
            clipText.text = clip + "/" + maxClip;
        }
        else
        {
            clipContent.SetActive(false);
            starContent.SetActive(true);

            for(int index=0;index<starList.Count;index++)
            {
                // Lights the stars with index below the level: level 3 lights stars 0, 1 and 2.
                starList[index].SetActive(index < level);
            }

            btnLock.SetActive(false);
            btnGet.SetActive(false);

            btnUpgrade.SetActive(level < maxLevel);
            // The cost grows with the level: base cost times (level + 1). A base of 50 at level 2
            // needs 150 Jewel before the red dot shows.
            int cost = SingletonBase<EquipPlaneData>.Instance.GetCost(planeId) * (level + 1);
            trackPoint.Show(level < maxLevel && SingletonBase<PlayerData>.Instance.HasProp(PropType.Jewel, cost));
            // At the maximum level, the upgrade button gives way to the detail button.
            btnDetail.SetActive(level == maxLevel);
            clipText.gameObject.SetActive(false);
        }
    }

    private IEnumerator UpdateLayout(RectTransform rect, float delay)
    {
        // The layout is rebuilt and one frame awaited so the card has its laid-out position before
        // that position is recorded.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        yield return new WaitForEndOfFrame();
        // The resting position is captured once per UITweenData, so later tweens return the card
        // to that spot and not to the offset start.
        if (!UITweenData.isInit)
        {
            UITweenData.UpdateData();
			UITweenData.isInit = true;
        }
        cg.alpha = 0f;
        // The card starts 800 units right of its rest position and fully transparent, then slides
        // and fades in over 0.32 seconds after the delay.
        transform.localPosition = new Vector2(UITweenData.oriLocalPos.x + 800f, UITweenData.oriLocalPos.y);
        transform.DOLocalMoveX(UITweenData.oriLocalPos.x, 0.32f).SetDelay(delay).SetEase(Ease.OutBack);
        cg.DOFade(1f, 0.32f).SetDelay(delay);
        yield return new WaitForEndOfFrame();
    }

    private void PlaneDataChangeEvent(int index)
    {
        // The events fire for every plane, and each card ignores ids other than its own.
        if (planeId != index)
            return;
        SetData();
    }
    private void SelectPlaneIdChangeEvent(int index)
    {
        // The selected card scales to 1.05 and the others back to 1, over 0.2 seconds.
        selectImage.SetActive(planeId == index);

        if (planeId == index)
        {
            transform.DOScale(Vector2.one * 1.05f,0.2f);
        }
        else
        {
            transform.DOScale(Vector2.one,0.2f);
        }
    }

    public void AddOnClick()
    {
 		// Works only in TestMode and adds 1 to 3 pieces, since the int form of Random.Range
 		// excludes its upper bound.
 		if (!BuildSetting.Instance.TestMode)
			return;
        SingletonBase<PlayerEquipData>.Instance.AddPlaneClip(planeId,Random.Range(1,4));
    }

    public void GetOnClick()
    {       
        MonoSingletonBase<HandPanel>.Instance.Hide();
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        // The info panel is given the type and id before it is shown.
        EquipInfoPanel.Instance.InitData(EquipPageType.Plane, planeId);
        UIManager.Instance.ShowPanel(PanelType.EquipInfoPanel, null);

        SingletonBase<AchievementCheckManager>.Instance.Check(AchievementType.EquipGetCount,1);
    }

    public void UpgradeOnClick()
    {
        MonoSingletonBase<HandPanel>.Instance.Hide();
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        EquipUpgradePanel.Instance.InitData(EquipPageType.Plane, planeId,false);
        UIManager.Instance.ShowPanel(PanelType.EquipUpgradePanel, null);
    }

	public void SelectOnClick()
    {
		// Clicking the already-selected card clears SelectPlaneId to 0 and returns early, skipping
		// the click sound and SetEquipLinkEffect.
		if (SingletonBase<PlayerEquipData>.Instance.SelectPlaneId == planeId)
        {
			SingletonBase<PlayerEquipData>.Instance.SelectPlaneId = 0;
            // PlaneId follows only for built planes (level above -1), so an unbuilt plane can be
            // selected without changing PlaneId.
            if(SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(planeId)>-1)
                SingletonBase<PlayerEquipData>.Instance.PlaneId = 0;
            return;
        }
        else
        {
            AudioManager.Instance.PlaySound(SoundName.ButtonClick);
			SingletonBase<PlayerEquipData>.Instance.SelectPlaneId = planeId;
            if(SingletonBase<PlayerEquipData>.Instance.GetPlaneLevel(planeId)>-1)
                SingletonBase<PlayerEquipData>.Instance.PlaneId = planeId;
        }
        MonoSingletonBase<EquipmentMgr>.Instance.SetEquipLinkEffect();
    }

}
