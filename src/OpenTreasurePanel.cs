/*
 * Runs the treasure-opening screen, revealing the rewards of a chest one at a time and then
 * passing the full list to the reward summary. InitData must run before Show, because Show
 * immediately reveals the first item from the reversed working copies it builds. Each reveal
 * animates the item card and its name, then either counts up a resource total or fills an
 * equipment fragment bar, and finally fades in the continue button. OnContinueCLick reveals the
 * next item while any remain, and otherwise opens RewardPanel with the untouched copies. Pooled
 * fly-item sprites travel from the card to the resource or equipment icon.
 */
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OpenTreasurePanel : BasePanel
{
	public static OpenTreasurePanel Instance;

	public ShowUIModel showUIModel;

	public CanvasGroup BtnContinue;

	private TreasureController treasureCtrl;

	public CanvasGroup itemGo;
	private UITweenData itemGoData;
	public Image bgImg;
	public Image icon;
	public TextMeshProUGUI countTxt;

	public List<GameObject> itemGoEffs = new List<GameObject>();

	public CanvasGroup itemNameCg;
	public TextMeshProUGUI itemName;
	private UITweenData nameData;

	private List<PropType> tempPropTypes;
	private List<int> tempAwardCounts;
	private List<PropType> propTypes;
	private List<int> awardCounts;
	private int treasureId;

	private bool canContinue = true;

	public System.Action OnClose;

	public Image bgEff;
	public Image bgEff2;
	public Image bgEff3;

	public CanvasGroup tipsGo;
	private UITweenData tipsGoData;
	public TextMeshProUGUI tipsTxt;
	private UITweenData tipsTxtData;
	public Image tipsIcon;

	public CanvasGroup resGo;
	private UITweenData resGoData;
	public Image resIcon;
	public TextMeshProUGUI resCountTxt;
	private SpawnPool particlePool;

	public CanvasGroup equipGo;
	private UITweenData equipGoData;
	public Image equipIcon;

	public Image progressImage;
	public MaskProgressBar progressBar;
	private bool showRewardPanel;
	private bool natureUnlock;
	private float percent;

	/// <summary>
	/// Sets the static Instance and captures each animated element's starting transform in a
	/// UITweenData, so every reveal can reset to those original positions and scales. The particle
	/// pool is looked up only once, the first time Init runs.
	/// </summary>
	public override void Init()
	{
		base.Init();

		Instance = this;

		itemGoData = new UITweenData(itemGo.transform);
		nameData = new UITweenData(itemNameCg.transform);
		tipsGoData = new UITweenData(tipsGo.transform);
		tipsTxtData = new UITweenData(tipsTxt.transform);
		resGoData = new UITweenData(resGo.transform);
		equipGoData = new UITweenData(equipGo.transform);

		if (particlePool == null)
		{
			particlePool = PoolManager.Pools["ParticlePool"];
		}
	}

	/// <summary>
	/// The two lists are paired by index: awardCounts[i] is the amount of propTypes[i]. The working
	/// copies are reversed so that ShowAwardTween, which takes items from the end, reveals them in
	/// their original order. For example, [A,B,C] becomes [C,B,A], and A is taken first. The
	/// unreversed copies are kept for the final RewardPanel.
	/// </summary>
	public void InitData(int treasureId, List<PropType> propTypes, List<int> awardCounts, bool natureUnlock = false)
	{
		this.natureUnlock = natureUnlock;

		this.treasureId = treasureId;
		tempPropTypes = new List<PropType>(propTypes);
		tempPropTypes.Reverse();
		tempAwardCounts = new List<int>(awardCounts);
		tempAwardCounts.Reverse();

		this.propTypes = new List<PropType>(propTypes);
		this.awardCounts = new List<int>(awardCounts);
	}

	/// <summary>
	/// The first reveal waits 3 seconds, leaving time for the chest animation, which turns on its
	/// burst effect at 2.6 seconds. Fog is switched off here and switched back on in Hide.
	/// </summary>
	public override void Show()
	{
		base.Show();

		if (showUIModel != null)
		{
			showUIModel.LoadTreasure(treasureId);
			treasureCtrl = showUIModel.modelGO.GetComponentInChildren<TreasureController>();
			treasureCtrl.SetShadowState(true);
			treasureCtrl.ShowTreasureAnim();
		}

		progressBar.SetProgress(0f);
		ShowAwardTween(3f);

		RenderSettings.fog = false;
	}

	public override void Hide()
	{
		base.Hide();

		if (showUIModel != null)
		{
			showUIModel.UnLoadTreasure();
		}

		if (SingletonBase<PlayerGuideData>.Instance.IsCityPageUpgrade)
		{
			MonoSingletonBase<GuidePanel>.Instance.Show(GuideStep.EnterCityPage);
		}

		RenderSettings.fog = true;
	}

	/// <summary>
	/// Requires at least one item left in the working lists. With startDelay 3, the card appears at
	/// 3.0 s, the name at 3.3 s, and the continue button fades in from 3.8 s. Input is re-enabled
	/// only when that fade finishes, at about 4.1 s. Later reveals pass 0, so they start at once.
	/// </summary>
	private void ShowAwardTween(float startDelay = 0f)
	{
		float delay = startDelay;

		canContinue = false;

		PropType propType = tempPropTypes[tempPropTypes.Count - 1];
		int count = tempAwardCounts[tempAwardCounts.Count - 1];

		tempPropTypes.RemoveAt(tempPropTypes.Count - 1);
		tempAwardCounts.RemoveAt(tempAwardCounts.Count - 1);

		string icon_name = SingletonBase<PropTypeData>.Instance.GetIconName((int)propType);

		icon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, icon_name);
		icon.SetNativeSize();

		string bg_name = "bg-daoju-lan";
		string bgeff_name = "tx-djkg3";
		string bgeff2_name = "tx-djkg";
		string bgeff3_name = "tx-djkg2";

		// Jewel, Capsule and every enum value from Ice through Clip20 get the yellow background
		// and effects. This relies on the declared order of PropType.
		if (propType == PropType.Jewel || propType == PropType.Capsule || (propType >= PropType.Ice && propType <= PropType.Clip20))
		{
			bg_name = "bg-daoju-huang";
			bgeff_name = "tx-djkg3-h";
			bgeff2_name = "tx-djkg-h";
			bgeff3_name = "tx-djkg2-h";
		}
		bgEff.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, bgeff_name);
		bgEff2.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, bgeff2_name);
		bgEff3.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, bgeff3_name);
		bgImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, bg_name);

		itemName.text = SingletonBase<PropTypeData>.Instance.GetName((int)propType);
		itemName.text = string.Format("<size=52>{0}</size>   <color=#F8FFA5><size=49><b>{1}</b></size></color>",
			SingletonBase<PropTypeData>.Instance.GetName((int)propType),
			count);

		BtnContinue.alpha = 0f;

		itemGo.alpha = 0f;
		itemGo.DOFade(1f, 0.3f).SetDelay(delay);
		for (int i = 0; i < itemGoEffs.Count; i++)
		{
			itemGoEffs[i].gameObject.SetActive(false);
		}
		// When the delay ends, this callback plays the sound and switches on the card effect and
		// chest glow that match the colour tier chosen above.
		Sequence seq = DOTween.Sequence();
		seq.AppendInterval(delay);

		seq.AppendCallback(() =>
		{
			AudioManager.Instance.PlaySound(SoundName.OpenTreasureGetProp);
			if (propType == PropType.Jewel || propType == PropType.Capsule || (propType >= PropType.Ice && propType <= PropType.Clip20))
			{
				itemGoEffs[1].gameObject.SetActive(true);
				treasureCtrl.SetGlowYellow();
			}
			else
			{
				itemGoEffs[0].gameObject.SetActive(true);
				treasureCtrl.SetGlowWhite();
			}
		});

		itemGoData.transform.localScale = Vector2.zero;
		itemGoData.transform.DOScale(Vector2.one, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);
		itemGoData.transform.localPosition = new Vector2(itemGoData.oriLocalPos.x, itemGoData.oriLocalPos.y);
		itemGoData.rtTrasform.DOAnchorPosY(itemGoData.transform.localPosition.y + 420f, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);

		resGo.alpha = 0f;
		equipGo.alpha = 0f;

		// Resource rewards show the player's current total next to the icon.
		if (propType == PropType.Jewel || propType == PropType.Crystal || propType == PropType.Energy)
		{
			resGoData.oriLocalPos = new Vector2(resGoData.oriLocalPos.x, resGoData.oriLocalPos.y - 120f);
			int propNum = SingletonBase<PlayerData>.Instance.GetPropNum(propType);
			resCountTxt.text = SingletonBase<PlayerData>.Instance.GetPropNum(propType).ToString();
			resIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, icon_name);
			resGo.DOFade(1f, 0.4f).SetDelay(delay);
			Sequence seq2 = DOTween.Sequence();
			// Append returns seq2 itself, so both OnStepComplete calls set a callback on the whole
			// sequence, and only the second one takes effect. When the sequence finishes, it sends
			// the fly items and counts the text up to the stored total. For example, with a total
			// of 150 and count 50, the text runs from 100 to 150 over 0.5 s.
			seq2.Append(tipsGoData.transform.DOLocalMoveY(tipsGoData.oriLocalPos.y + 15f, 0.35f).SetEase(Ease.InQuad)).OnStepComplete(() =>
			{
			});
			seq2.Append(tipsGoData.transform.DOLocalMoveY(tipsGoData.oriLocalPos.y, 0.15f).SetEase(Ease.InQuad)).OnStepComplete(() =>
			{
				PlayFlyItemAnim(propType, itemGo.transform.position, resIcon.transform.position);
				DOTween.To((v) =>
				{
					resCountTxt.text = ((int)v).ToString();
				}, propNum - count, propNum, 0.5f);
			});
			seq2.SetDelay(delay);
		}
		else if (propType >= PropType.Ice && propType <= PropType.Clip20)
		{
			int equipID = SingletonBase<EquipClipData>.Instance.GetEquipId((int)propType);
			// Fragment types above Clip16 belong to wing equipment; the others belong to plane
			// equipment. Each branch reads that item's image and fragment count from its own data
			// table.
			if (propType > PropType.Clip16)
			{
				string img = SingletonBase<EquipWingData>.Instance.GetImg(equipID);
				equipIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, img);
				int maxClip = SingletonBase<EquipWingData>.Instance.GetMaxClip(equipID);
				int glipNum = SingletonBase<PlayerEquipData>.Instance.GetWingClipList(equipID).Count;
				// The bar starts one fragment short of the player's current count and then fills
				// to that count. For example, with 4 of 10 fragments it is set to 0.3, then
				// tweened to 0.4 over 0.3 s, starting 0.55 s after the tween is created. OnUpdate
				// pushes each step of that tween to the bar.
				progressBar.SetProgress((glipNum - 1) * 1.0f / maxClip);
				percent = (glipNum - 1) * 1.0f / maxClip;
				float progressValue = glipNum * 1.0f / maxClip;
				Sequence seq3 = DOTween.Sequence();
				seq3.AppendInterval(0.55f);
				seq3.Append(DOTween.To(() => percent, (x) => percent = x, progressValue, 0.3f).OnUpdate(OnUpdate));
			}
			else
			{
				string img = SingletonBase<EquipPlaneData>.Instance.GetImg(equipID);
				equipIcon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, img);
				int maxClip = SingletonBase<EquipPlaneData>.Instance.GetMaxClip(equipID);
				int glipNum = SingletonBase<PlayerEquipData>.Instance.GetPlaneClipList(equipID).Count;
				percent = (glipNum - 1) * 1.0f / maxClip;
				float progressValue = glipNum * 1.0f / maxClip;
				progressBar.SetProgress((glipNum - 1) * 1.0f / maxClip);
				Sequence seq3 = DOTween.Sequence();
				seq3.AppendInterval(0.55f);
				seq3.Append(DOTween.To(() => percent, (x) => percent = x, progressValue, 0.3f).OnUpdate(OnUpdate));
			}
			// For equipment, a single fly item is sent to the equipment icon once its panel has
			// faded in.
			equipGo.DOFade(1f, 0.4f).SetDelay(delay).OnComplete(() =>
			{
				PlayFlyItemAnim(propType, itemGo.transform.position, equipIcon.transform.position, 1);
			});
		}

		tipsGo.alpha = 0f;

		delay += 0.3f;
		itemNameCg.alpha = 0f;
		itemNameCg.DOFade(1f, 0.3f).SetDelay(delay);
		nameData.transform.localScale = nameData.oriLocalScale * 0.9f;
		nameData.transform.localPosition = new Vector2(nameData.oriLocalPos.x, nameData.oriLocalPos.y - 110f);
		nameData.rtTrasform.DOAnchorPosY(nameData.oriLocalPos.y, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay);
		nameData.transform.DOScale(nameData.oriLocalScale, 0.3f).SetEase(Ease.InOutBack).SetDelay(delay).OnComplete(() =>
		{
		});
		// canContinue stays false until this fade completes, so clicks during an animation are
		// ignored.
		BtnContinue.DOFade(1f, 0.3f).SetDelay(delay + 0.5f).OnComplete(() =>
		{
			canContinue = true;
		});
	}

	void OnUpdate()
	{
		progressBar.SetProgress(percent);
	}

	/// <summary>
	/// Spawns count pooled FlyItem sprites near startPos, each moved by a random offset of up to 50
	/// units on x and y. Each one scales to 0.8 over 0.2 to 0.25 s, then moves to endPos in 0.32 s.
	/// The starts are spaced 0.1 s apart, so with the default of 8 the last one begins 0.7 s after
	/// the first. When its sequence completes, each item is despawned and moved back under the
	/// pool's transform.
	/// </summary>
	public void PlayFlyItemAnim(PropType proType, Vector3 startPos, Vector3 endPos, int count = 8)
	{
		float offsetX = 50;
		float delay = 0f;
		for (int i = 0; i < count; i++)
		{
			FlyItem item = particlePool.Spawn("FlyItem").GetComponent<FlyItem>();
			item.SetIcon(proType);
			item.transform.SetParent(this.transform.parent);
			Vector3 pos = startPos + new Vector3(UnityEngine.Random.Range(-offsetX, offsetX), UnityEngine.Random.Range(-offsetX, offsetX), 0);
			item.transform.position = pos;
			item.transform.localScale = Vector3.zero;
			Sequence seq = DOTween.Sequence();
			seq.Append(item.transform.DOScale(0.8f, UnityEngine.Random.Range(0.2f, 0.25f)));
			seq.Append(item.transform.DOMove(endPos, 0.32f).SetEase(Ease.OutQuad));
			seq.OnComplete(() =>
			{
				particlePool.Despawn(item.transform);
				item.transform.SetParent(particlePool.transform);
			}).SetDelay(delay);
			delay += 0.1f;
		}
	}

	/// <summary>
	/// An ad is shown only when this panel was opened with natureUnlock set.
	/// </summary>
	public override void Resume()
	{
		base.Resume();

		if (natureUnlock)
		{
			MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneOpenTreasurePanelEnd, null, false);
		}
	}

	public void OnContinueCLick()
	{
		if (!canContinue)
		{
			return;
		}

		canContinue = false;

		// With nothing left to reveal, the full award list goes to RewardPanel. This panel closes
		// in that panel's callback, which also resumes the game when the free-toy setting is on.
		// Otherwise the chest burst is replayed and the next item is revealed.
		if (tempPropTypes.Count < 1)
		{
			RewardPanel.Instance.InitData(propTypes.ToArray(), awardCounts.ToArray());
			UIManager.Instance.ShowPanel(PanelType.RewardPanel, () =>
			{
				OnCloseClick();
				if (BuildSetting.Instance.isOpenFreeToy)
				{
					MonoSingletonBase<GameController>.Instance.Resume();
				}
			});
		}
		else
		{
			treasureCtrl.ReplayBaoDian();

			ShowAwardTween();
		}
	}
}
