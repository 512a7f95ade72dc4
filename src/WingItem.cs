/*
 * Shows one wing equipment card: its name, icon and selection mark. It also shows either a
 * piece-collection bar or a star level, each with a matching lock, get, upgrade or detail button.
 * Init binds the card to a wing id and subscribes to three PlayerEquipData events. Each event
 * refreshes the card only when the event's id is this card's. A level of -1 marks a wing not yet
 * built; EnterTween slides the card in from the right once layout is settled. SelectOnClick
 * toggles SelectWingId and, for built wings, also sets WingId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class WingItem : MonoBehaviour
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
    private int wingId;
    private int clip;
    /// <summary>
    /// Filled by SetData: clip counts collected pieces, and a level of -1 marks a wing with no
    /// level yet.
    /// </summary>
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

    private void Awake()
    {
        // Must run before SetData, which calls trackPoint.Show.
        trackPoint = SingletonMonoBehaviour<TrackPointMgr>.Instance.RegistTrackPoint(redDot, TrackPointType.EquipWingItem, TrackPointType.EquipWingPageTap);
    }

    public void Refresh()
    {
        // Runs Init again for the same id, so the name, icon and data are read again.
        Init(wingId);
    }

    /// <summary>
    /// The three PlayerEquipData handlers are removed before they are added, so Refresh keeps one
    /// of each; OnDestroy removes them.
    /// </summary>
    public void Init(int index)
    {
        wingId = index;
        nameText.text = SingletonBase<EquipWingData>.Instance.GetName(index);
        iconImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, SingletonBase<EquipWingData>.Instance.GetImg(index));
        iconImage.SetNativeSize();
        // At Init, the selection mark follows WingId, but SelectWingIdChangeEvent later sets it
        // from SelectWingId.
        selectImage.SetActive(SingletonBase<PlayerEquipData>.Instance.WingId == wingId);

        SetData();
        // Removing each handler before adding it means calling Init again leaves one subscription,
        // not two.
        SingletonBase<PlayerEquipData>.Instance.WingClipChange -= WingDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.WingLevelChange -= WingDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.SelectWingIdChange -= SelectWingIdChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.WingClipChange += WingDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.WingLevelChange += WingDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.SelectWingIdChange += SelectWingIdChangeEvent;

        cg = GetComponent<CanvasGroup>();
        UITweenData = new UITweenData(transform);
    }

    private void OnDestroy()
    {
        SingletonBase<PlayerEquipData>.Instance.WingClipChange -= WingDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.WingLevelChange -= WingDataChangeEvent;
        SingletonBase<PlayerEquipData>.Instance.SelectWingIdChange -= SelectWingIdChangeEvent;
    }

    public void EnterTween(float delay)
    {
        StartCoroutine(UpdateLayout(gameObject.GetComponent<RectTransform>(),delay));
    }

    public bool GetCombieState()
    {
        // Checks only the piece count, not the level, so a built wing at level 1 whose clip equals
        // maxClip also returns true.
        return clip == maxClip;
    }

    public bool GetUpgradeState()
    {
        // True for a built wing below its maximum, such as level 2 of 5. False at -1 or at the
        // maximum.
        return level > -1 && level < maxLevel;
    }

    IEnumerator UpdateLayout(RectTransform rect, float delay)
    {
        // The layout is rebuilt here, then the coroutine waits one frame before it reads any
        // position.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        //当Layout还不能获取到真确位置的时候挂载的脚本会直接执行instance获取相关数据，此时获取 数值为0 导致卡片位置错误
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

    private void SetData()
    {
        List<int> wingClipList = SingletonBase<PlayerEquipData>.Instance.GetWingClipList(wingId);
        // Only the count of the clip list is used.
        clip = wingClipList.Count;
        level = SingletonBase<PlayerEquipData>.Instance.GetWingLevel(wingId);
        maxClip = SingletonBase<EquipWingData>.Instance.GetMaxClip(wingId);
        maxLevel = SingletonBase<EquipWingData>.Instance.GetMaxLevel(wingId);
        if (level == -1)
        {           
            clipContent.SetActive(true);
            starContent.SetActive(false);
          
            // The float cast keeps the fraction from rounding down to 0: 2 of 8 pieces gives 0.25.
            progressBar.SetProgress((float)clip / maxClip);

            // For an unbuilt wing, lock shows below the full count and get shows at it, and the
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
                // Lights the stars with index below the level: level 1 lights only star 0.
                starList[index].SetActive(index < level);
            }

            btnLock.SetActive(false);
            btnGet.SetActive(false);

            btnUpgrade.SetActive(level < maxLevel);
            // The cost grows with the level: base cost times (level + 1). A base of 40 at level 0
            // needs 40 Jewel, and at level 3 it needs 160.
            int cost = SingletonBase<EquipWingData>.Instance.GetCost(wingId) * (level + 1);
            trackPoint.Show(level < maxLevel && SingletonBase<PlayerData>.Instance.HasProp(PropType.Jewel, cost));
            // At the maximum level, the upgrade button gives way to the detail button.
            btnDetail.SetActive(level == maxLevel);

            clipText.gameObject.SetActive(false);
        }
    }

    private void WingDataChangeEvent(int index)
    {
        // The events fire for every wing, and each card ignores ids other than its own.
        if (wingId != index)
            return;
        SetData();
    }
    private void SelectWingIdChangeEvent(int index)
    {
        // The selected card scales to 1.05 and the others back to 1, over 0.2 seconds.
        selectImage.SetActive(wingId == index);

        if (wingId == index)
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
        SingletonBase<PlayerEquipData>.Instance.AddWingClip(wingId,Random.Range(1,4));
    }

    public void GetOnClick()
    {       
        MonoSingletonBase<HandPanel>.Instance.Hide();
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        EquipInfoPanel.Instance.InitData(EquipPageType.Wing, wingId);
        UIManager.Instance.ShowPanel(PanelType.EquipInfoPanel, null);

        // Counts one equipment get toward achievements on each click.
        SingletonBase<AchievementCheckManager>.Instance.Check(AchievementType.EquipGetCount,1);
    }

    public void UpgradeOnClick()
    {
        MonoSingletonBase<HandPanel>.Instance.Hide();
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        EquipUpgradePanel.Instance.InitData(EquipPageType.Wing, wingId,false);
        UIManager.Instance.ShowPanel(PanelType.EquipUpgradePanel, null);
    }

	public void SelectOnClick()
    {
		// Clicking the already-selected card clears SelectWingId to 0 and returns early, skipping
		// the click sound and SetEquipLinkEffect.
		if (SingletonBase<PlayerEquipData>.Instance.SelectWingId == wingId)
        {
			SingletonBase<PlayerEquipData>.Instance.SelectWingId = 0;
            // WingId follows only for built wings (level above -1), so an unbuilt wing can be
            // selected without changing WingId.
            if(SingletonBase<PlayerEquipData>.Instance.GetWingLevel(wingId)>-1)
                SingletonBase<PlayerEquipData>.Instance.WingId = 0;
            return;
        }
        else
        {
            AudioManager.Instance.PlaySound(SoundName.ButtonClick);
			SingletonBase<PlayerEquipData>.Instance.SelectWingId = wingId;
            if(SingletonBase<PlayerEquipData>.Instance.GetWingLevel(wingId)>-1)
                SingletonBase<PlayerEquipData>.Instance.WingId = wingId;
        }
        MonoSingletonBase<EquipmentMgr>.Instance.SetEquipLinkEffect();
    }
}
