/*
 * Shows one treasure slot and keeps it in step with TreasureMgr. SetData stores the slot's
 * TreasureDataInfo and looks up its settings by itemId. Refresh then switches on the effect list
 * matching itemId 1, 2 or 3, reparents that list under the icon of the current state's panel, and
 * shows the panel for the current state, or none for None. Manager refresh events for the same
 * index, and the award callback, both repeat SetData followed by Refresh. Refresh reads the stored
 * info, so SetData must run before the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class BoxItem : MonoBehaviour
  {
	/// <summary>
	/// Replaced by SetData; its state and itemId drive everything Refresh shows.
	/// </summary>
	private TreasureDataInfo treasureDataInfo;
	private TreasureSettingStruct settingStruct;

	public Image bgImg;
	[Header("领奖")]
	public GameObject getGo;
	public Image get_treasureImg;

	[Header("解锁")]
	public GameObject unLockGo;
	public GameObject unLockBtn;
	public GameObject adUnlockBtn;
	public Image unLock_treasureImg;
	public TextMeshProUGUI unLockTimeTxt;
	public BoxAnim unLockAnim;

	[Header("尚未解锁")]
	public GameObject lockGo;
	public Image lock_treasureImg;
	public TextMeshProUGUI lockTimeTxt;

	[Header("倒计时")]
	public GameObject remaningTimeGo;
	public TextMeshProUGUI TimeTxt;
	public GameObject adOpenBtn;
	public GameObject buyOpenBtn;
	public Image remainingTime_treasureImg;
	public TextMeshProUGUI openCostTxt;
	public GameObject costBg;

	/// <summary>
	/// Effect objects for itemId 1, 2 and 3; Refresh turns on at most the list that matches the
	/// current itemId.
	/// </summary>
	public List<GameObject> box1Effs = new List<GameObject>();
	public List<GameObject> box2Effs = new List<GameObject>();
	public List<GameObject> box3Effs = new List<GameObject>();

	public BoxAnim remaningTimeAnim;

	[Header("购买")]
	public GameObject buyGo;
	public GameObject adBuyBtn;
	public GameObject buyBtn;
	public Image buy_treasureImg;

	public BoxAnim buyAnim;

	/// <summary>
	/// Gathered from active children in Awake; PlayerTween plays them all.
	/// </summary>
	List<TweenBoxItem> tweenBoxItems = new List<TweenBoxItem>();

	private void Awake()
  {
	  // The event fires for every slot; the handler filters by index.
	  MonoSingletonBase<TreasureMgr>.Instance.refreshTreasureDataInfo += Instance_RefreshTreasureDataInfo;
	  tweenBoxItems = gameObject.GetComponentsInChildren<TweenBoxItem>().ToList();

	  // Replaces any inspector value with the BoxAnim on the unlock panel.
	  unLockAnim = unLockGo.GetComponent<BoxAnim>();
	}

	void Start()
  {


  }

	public void PlayerTween()
	  {
		for (int i = 0; i < tweenBoxItems.Count; i++)
		  {
			tweenBoxItems[i].Play();
		  }
	  }

	private void Instance_RefreshTreasureDataInfo(TreasureDataInfo treasureDataInfo)
  {
		// Only the slot with the same index reacts. It takes the new info object and re-reads its
		// settings before redrawing.
		if(treasureDataInfo.index==this.treasureDataInfo.index)
		  {
			SetData(treasureDataInfo);
			Refresh();
		  }
  }

	/// <summary>
	/// Only the countdown state is updated here; TimeTxt is rebuilt from GetCountDownTimeStr after
	/// the recomputation.
	/// </summary>
	public void LateUpdate()
	  {
		if (treasureDataInfo != null)
		  {
			// 计算自上次更新以来经过的时间
			if (treasureDataInfo.state == TreasureState.RemianingTime)
			  {
				// Remaining seconds are the configured remainingTime minus the time elapsed since
				// the stored start moment, recomputed every frame. For example, 3600 configured
				// and started 600s ago gives 3000.
				treasureDataInfo.totalRemainingTime = settingStruct.remainingTime - (float)(System.DateTime.Now - treasureDataInfo.remainingTime).TotalSeconds;
				TimeTxt.text = treasureDataInfo.GetCountDownTimeStr();
			  }
		  }
	  }

	/// <summary>
	/// True only for the None state; it reads the stored info, so SetData must have run first.
	/// </summary>
	public bool IsEmpty()
	  {
		return treasureDataInfo.state == TreasureState.None;
	  }

	public void SetData(TreasureDataInfo treasureDataInfo)
	  {
		this.treasureDataInfo = treasureDataInfo;
		// Settings are keyed by itemId, so this must run again whenever the itemId changes.
		settingStruct = TreasureSetting.Instance.GetTreasureSetting(treasureDataInfo.itemId);
	  }

	void SetActive(GameObject obj, bool active)
	  {
		// Skips the call when the object is already in the requested state.
		if (obj.activeSelf != active)
		  {
			obj.SetActive(active);
		  }
	  }

	private void SetEffActive(GameObject obj, bool active)
	  {
		// Finds particle systems on obj and its active descendants; an inactive obj yields none
		// and falls through to the plain toggle. When particles are found, turning on activates
		// obj and plays each one, and turning off stops each one and deactivates obj.
		var effs = obj.GetComponentsInChildren<ParticleSystem>();
		if (effs != null && effs.Length > 0)
		  {
			if (active)
			  {
				for (int i = 0; i < effs.Length; i++)
				  {
					obj.gameObject.SetActive(true);
					effs[i].GetComponent<ParticleSystem>().Play();
				  }
			  }
			else
			  {
				for (int i = 0; i < effs.Length; i++)
				  {
					effs[i].GetComponent<ParticleSystem>().Stop();
					obj.SetActive(false);
				  }
			  }
		  }
		else
		  {
			obj.SetActive(active);
		  }
	  }

	void HandleEffParentNode(List<GameObject> effs)
	  {
		// Effects follow the icon of the shown panel; Lock and None leave them under their
		// previous parent.
		switch (treasureDataInfo.state)
		  {
			case TreasureState.Get:
			  for (int i = 0; i < effs.Count; i++)
				{
				  effs[i].transform.SetParent(get_treasureImg.transform);
				}
			  break;
			case TreasureState.UnLock:
			  for (int i = 0; i < effs.Count; i++)
				{
				  effs[i].transform.SetParent(unLock_treasureImg.transform);
				}
			  break;
			case TreasureState.RemianingTime:
			  for (int i = 0; i < effs.Count; i++)
				{
				  effs[i].transform.SetParent(remainingTime_treasureImg.transform);
				}
			  break;
			case TreasureState.Buy:
			  for (int i = 0; i < effs.Count; i++)
				{
				  effs[i].transform.SetParent(buy_treasureImg.transform);
				}
			  break;
		  }
	  }


	private void OnEnable()
	  {
		Refresh();
	  }

	public void Refresh()
	  {
		// Only itemId 1, 2 and 3 touch effects. In the Buy, Get, RemianingTime and UnLock states
		// the matching list is turned on and the other two off, while any other state turns all
		// three off. Any other itemId leaves the effects as they were.
		switch (treasureDataInfo.itemId)
		  {
			case 1:
			  switch (treasureDataInfo.state)
				{
				  case TreasureState.Buy:
				  case TreasureState.Get:
				  case TreasureState.RemianingTime:
				  case TreasureState.UnLock:
				    {

					  foreach (var e in box1Effs)
						{
						  SetEffActive(e, true);
						}

					  foreach (var e in box2Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box3Effs)
						{
						  SetEffActive(e, false);
						}
				    }
				    break;
				  default:
				    {
					  foreach (var e in box1Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box2Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box3Effs)
						{
						  SetEffActive(e, false);
						}
				    }
				    break;
				}
			  HandleEffParentNode(box1Effs);
			  break;
			case 2:
			  switch (treasureDataInfo.state)
				{
				  case TreasureState.Buy:
				  case TreasureState.Get:
				  case TreasureState.RemianingTime:
				  case TreasureState.UnLock:
				    {

					  foreach (var e in box1Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box2Effs)
						{
						  SetEffActive(e, true);
						}

					  foreach (var e in box3Effs)
						{
						  SetEffActive(e, false);
						}
				    }
				    break;
				  default:
				    {
					  foreach (var e in box1Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box2Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box3Effs)
						{
						  SetEffActive(e, false);
						}
				    }
				    break;
				}
			  HandleEffParentNode(box2Effs);
			  break;
			case 3:
			  switch (treasureDataInfo.state)
				{
				  case TreasureState.Buy:
				  case TreasureState.Get:
				  case TreasureState.RemianingTime:
				  case TreasureState.UnLock:
				    {

					  foreach (var e in box1Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box2Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box3Effs)
						{
						  SetEffActive(e, true);
						}
				    }
				    break;
				  default:
				    {
					  foreach (var e in box1Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box2Effs)
						{
						  SetEffActive(e, false);
						}

					  foreach (var e in box3Effs)
						{
						  SetEffActive(e, false);
						}
				    }
				    break;
				}
			  HandleEffParentNode(box3Effs);
			  break;
		  }
		switch (treasureDataInfo.state)
		  {
			case TreasureState.None:
			  SetActive(getGo, false);
			  SetActive(unLockGo, false);
			  SetActive(lockGo, false);
			  SetActive(remaningTimeGo, false);
			  SetActive(buyGo, false);
			  break;
			case TreasureState.Buy:
			  // buyAd picks the ad button or the plain buy button, so exactly one of them is
			  // shown.
			  buyBtn.gameObject.SetActive(treasureDataInfo.buyAd == false);
			  adBuyBtn.gameObject.SetActive(treasureDataInfo.buyAd == true);

			  SetActive(getGo, false);
			  SetActive(unLockGo, false);
			  SetActive(lockGo, false);
			  SetActive(remaningTimeGo, false);
			  SetActive(buyGo, true);
			  buy_treasureImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, settingStruct.treasureIcon);
			  buy_treasureImg.SetNativeSize();
			  break;
			case TreasureState.Get:
			  SetActive(getGo, true);
			  SetActive(unLockGo, false);
			  SetActive(lockGo, false);
			  SetActive(remaningTimeGo, false);
			  SetActive(buyGo, false);
			  get_treasureImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, settingStruct.treasureIcon);
			  get_treasureImg.SetNativeSize();
			  break;
			case TreasureState.RemianingTime:
			  SetActive(getGo, false);
			  SetActive(unLockGo, false);
			  SetActive(lockGo, false);
			  SetActive(remaningTimeGo, true);
			  SetActive(buyGo, false);

			  // getAd shows the ad button; otherwise the buy button is shown with its cost
			  // background and the openNowCost price.
			  adOpenBtn.SetActive(treasureDataInfo.getAd);
			  buyOpenBtn.SetActive(!treasureDataInfo.getAd);
			  costBg.SetActive(!treasureDataInfo.getAd);
			  openCostTxt.text = settingStruct.openNowCost.ToString();
			  remainingTime_treasureImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, settingStruct.treasureIcon);
			  remainingTime_treasureImg.SetNativeSize();
			  break;
			case TreasureState.Lock:
			  SetActive(getGo, false);
			  SetActive(unLockGo, false);
			  SetActive(lockGo, true);
			  SetActive(remaningTimeGo, false);
			  SetActive(buyGo, false);
			  lock_treasureImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, settingStruct.treasureIcon);
			  lock_treasureImg.SetNativeSize();
			  lockTimeTxt.text = settingStruct.GetUnlockTime();
			  break;
			case TreasureState.UnLock:
			  unLockTimeTxt.text = settingStruct.GetUnlockTime();
			  SetActive(getGo, false);
			  SetActive(unLockGo, true);
			  SetActive(lockGo, false);
			  SetActive(remaningTimeGo, false);
			  SetActive(buyGo, false);

			  // unlockAd picks between the ad unlock button and the plain one.
			  SetActive(unLockBtn, treasureDataInfo.unlockAd == false);
			  SetActive(adUnlockBtn, treasureDataInfo.unlockAd == true);

			  unLock_treasureImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, settingStruct.treasureIcon);
			  unLock_treasureImg.SetNativeSize();
			  break;
		  }
	  }

	public void PlayAnim(TreasureDataInfo info)
	  {
		// Only UnLock and RemianingTime have an animation, and other states do nothing; it uses
		// the passed info, not the stored one.
		switch (info.state)
		  {
			case TreasureState.UnLock:
			  unLockAnim.Play(info);
			  break;
			case TreasureState.RemianingTime:
			  remaningTimeAnim.Play(info);
			  break;
		  }
	  }

	public void OnTreasureClick()
	  {
		AudioManager.Instance.PlaySound(SoundName.ButtonClick);
		MonoSingletonBase<TreasureMgr>.Instance.SetSelectedTreasure(treasureDataInfo);
		UIManager.Instance.ShowPanel(PanelType.TreasurePanel);
	  }

	public void OnGetClick()
	  {
		MonoSingletonBase<TreasureMgr>.Instance.SetSelectedTreasure(treasureDataInfo);
		// When TreasureMgr invokes the callback, this slot re-reads the settings for its stored
		// info and redraws.
		MonoSingletonBase<TreasureMgr>.Instance.OnGetAwardClick(treasureDataInfo,()=> 
		{
		  SetData(treasureDataInfo);
		  Refresh();
		});
		
	  }
  }
