/*
 * Shows the player's current main-line task: a scrolling column of ten reward items for the task's
 * band of ten, a right-hand panel with the task's description, reward and progress, and a badge
 * for the band's final reward. Init builds the views once and subscribes to PlayerTaskData. From
 * then on SetData redraws everything when the task id changes, and SetRightContent redraws only
 * the progress panel when the count changes. Task ids are 1-based and split into a band (level)
 * and a slot within it, which pick the colour theme, the sprites and the scroll position. Claiming
 * runs a tweened sequence that advances TaskId and resets TaskCount partway through, guarded by
 * isGetTweening.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;
using TMPro;

public class MainLinePage : BasePage
{
	public static MainLinePage Instance;

	/// <summary>
	/// Materials whose _Area is set to the page's world-space rectangle in Init and whose _Color
	/// follows the band colour in SetData.
	/// </summary>
	public List<Material> materialList = new List<Material>();

	public RectTransform contentRect;
	public Transform itemContainer;
	public ProgressBar taskProgressBar;
	public ProgressBar progressBar;
	public TextMeshProUGUI titleText;
	public TextMeshProUGUI descText;
	public TextMeshProUGUI countText;
	public TextMeshProUGUI progressText;
	public Image iconImage;
	public Image bgImage;
	public Image progressImage;
	public GameObject btnGet;
	public GameObject btnGo;
	public Transform psContainer;
	public GameObject lastRewardGo;
	UITweenData lastRewardData;
	public Image lastIconImage;
	public Image lastBgImage;
	public Image lastIconBg;
	public ScrollRect leftScrollRect;

	/// <summary>
	/// Cached task state: curTaskIndex is the 0-based slot within a band of ten and curTaskLevel is
	/// the band, both derived from curTaskId in SetData.
	/// </summary>
	private int curTaskId;
	private int curTaskIndex;
	private int curTaskLevel;
	private int curCount;
	private int targetCount;
	private int rewardType;
	private int rewardCount;
	private bool isFinish;
	private List<TaskRewardItem> itemList = new List<TaskRewardItem>();

	private SpawnPool itemPool;

	public GameObject rightContent;
	UITweenData rightContentData;
	UITweenData btnGetData;
	UITweenData btnGoData;

	/// <summary>
	/// World-space height of the page, taken in Init and used by ShowContentCenter to centre the
	/// current item.
	/// </summary>
	private float rectHeight;

	public GameObject finishGo;

	public GameObject jingDuEff;

	public override void Init()
	{
		base.Init();
		Instance = this;
		jingDuEff.SetActive(false);
		rightContentData = new UITweenData(rightContent.transform);
		btnGetData = new UITweenData(btnGet.transform);
		btnGoData = new UITweenData(btnGo.transform);
		lastRewardData = new UITweenData(lastRewardGo.transform);
		// Creates ten reward items, one per task slot in a band; SetAsFirstSibling puts each new
		// one above the previous one, so itemList[0] ends up last in hierarchy order.
		for (int i = 0; i < 10; i++)
		{
			GameObject obj = ResourcesManager.Instance.LoadUIItem("TaskRewardItem");
			obj.name = "TaskRewardItem" + i;
			obj.transform.SetParent(itemContainer);
			obj.transform.SetAsFirstSibling();
			obj.transform.localScale = Vector3.one;
			TaskRewardItem item = obj.GetComponent<TaskRewardItem>();
			itemList.Add(item);
		}
		SetData();
		// Subscribed after the first SetData, so the page is already drawn when events start
		// arriving.
		SingletonBase<PlayerTaskData>.Instance.TaskIdChange += TaskIdChangeEvent;
		SingletonBase<PlayerTaskData>.Instance.TaskCountChange += TaskCountChangeEvent;
		Vector3[] corners = new Vector3[4];
		transform.GetComponent<RectTransform>().GetWorldCorners(corners);
		// Packs the page's corners as (minX, maxX, minY, maxY) for the materials' _Area.
		var newArea = new Vector4(corners[0].x, corners[2].x, corners[0].y, corners[2].y);
		rectHeight = corners[2].y - corners[0].y;
		for (int i = 0; i < materialList.Count; i++)
		{
			materialList[i].SetVector("_Area", newArea);
		}
		itemPool = PoolManager.Pools["ParticlePool"];
		// Spawns nine particle objects alternating suffixes 1 and 2, spaced 300 apart from y -1055
		// to 1345, the same 300-unit step used for items in ShowContentCenter.
		int startY = -1055;
		for (int i = 0; i < 9; i++)
		{
			int index = i % 2 + 1;
			Transform ps = itemPool.Spawn("zhuxiantexiao_" + index);
			ps.SetParent(psContainer);
			ps.localPosition = new Vector3(0, startY + i * 300, 0);
		}
	}

	/// <summary>
	/// True while the final-reward badge is shown at its normal scale; the scroll handlers toggle
	/// it.
	/// </summary>
	bool lastRewardAct = true;

	public override void Show()
	{
		base.Show();
		// Reopening the page clears the claim guard so Get can be pressed again.
		isGetTweening = false;
		ShowLastRewardTween();
		ShowContentCenter();
	}

	void ShowContentCenter()
	{
		// Scrolls so slot curTaskIndex sits mid-screen, clamped to 3100 units of content, with
		// item centres at 200 plus 300 per slot. With rectHeight 1600: slot 0 (y 200) gives 0,
		// slot 5 (y 1700) gives 900, and slot 9 (y 2900, past 2300) clamps to 1500.
		float halfHeight = rectHeight / 2;
		float itemY = 200 + curTaskIndex * 300;
		float moveY = 0;
		if (itemY < halfHeight)
		{
			moveY = 0;
		}
		else if (itemY > 3100 - halfHeight)
		{
			moveY = 3100 - rectHeight;
		}
		else
		{
			moveY = itemY - halfHeight;
		}
		contentRect.anchoredPosition3D = new Vector3(0, -moveY, 0);
	}

	void ShowLastRewardTween(float delay = 0f)
	{
		// The badge starts hidden; since lastRewardAct is cleared here, only the pop-in branch can
		// match, and it runs when the list sits below 0.85.
		lastRewardTweeing = false;
		lastRewardAct = false;
		lastRewardData.transform.DOKill();
		lastRewardData.transform.localScale = Vector2.zero;
		// When every task is done the badge stays at zero scale.
		if (SingletonBase<PlayerTaskData>.Instance.FinishAll())
		{
			return;
		}
		if (leftScrollRect.verticalNormalizedPosition < 0.85f && !lastRewardAct)
		{
			lastRewardTweeing = true;
			lastRewardAct = true;
			lastRewardData.transform.DOKill();
			// Overshoots to 1.25x, then settles at the original scale; the tween flag makes
			// OnSliderValueChange drop events until this completes.
			lastRewardData.transform.DOScale((lastRewardData.oriLocalScale * 1.25f), 0.15f).SetDelay(delay);
			lastRewardData.transform.DOScale(lastRewardData.oriLocalScale, 0.15f).SetDelay(0.15f + delay).OnComplete(() =>
			{
				lastRewardTweeing = false;
			});
		}
		else if (leftScrollRect.verticalNormalizedPosition >= 0.85f && lastRewardAct)
		{
			lastRewardAct = false;
			lastRewardTweeing = true;
			lastRewardData.transform.DOKill();
			lastRewardData.transform.DOScale((lastRewardData.oriLocalScale * 1.1f), 0.15f).SetDelay(delay);
			lastRewardData.transform.DOScale(Vector2.zero, 0.15f).SetDelay(0.15f + delay).OnComplete(() =>
			{
				lastRewardTweeing = false;
			});
		}
	}

	/// <summary>
	/// Called on scroll. It pops the badge in when the list moves below normalized 0.85 and shrinks
	/// it away at or above 0.85, each only on a change of state so repeated scroll events do not
	/// restart the tween. Events during a running tween are dropped, so a crossing at that moment
	/// waits for the next scroll event.
	/// </summary>
	public void OnSliderValueChange()
	{
		if (lastRewardTweeing || SingletonBase<PlayerTaskData>.Instance.FinishAll())
		{
			return;
		}
		if (leftScrollRect.verticalNormalizedPosition < 0.85f && !lastRewardAct)
		{
			lastRewardTweeing = true;
			lastRewardAct = true;
			lastRewardData.transform.DOKill();
			lastRewardData.transform.DOScale((lastRewardData.oriLocalScale * 1.25f), 0.15f);
			lastRewardData.transform.DOScale(lastRewardData.oriLocalScale, 0.15f).SetDelay(0.15f).OnComplete(() =>
			{
				lastRewardTweeing = false;
			});
		}
		else if (leftScrollRect.verticalNormalizedPosition >= 0.85f && lastRewardAct)
		{
			lastRewardAct = false;
			lastRewardTweeing = true;
			lastRewardData.transform.DOKill();
			// Bumps to 1.1x before shrinking to zero.
			lastRewardData.transform.DOScale((lastRewardData.oriLocalScale * 1.1f), 0.15f);
			lastRewardData.transform.DOScale(Vector2.zero, 0.15f).SetDelay(0.15f).OnComplete(() =>
			{
				lastRewardTweeing = false;
			});
		}
	}

	private bool lastRewardTweeing = false;

	/// <summary>
	/// Only refreshes the tab's red-dot marker. The marker shows when the quest is complete but the
	/// player is not already on the main-line tab of the bottom bar's task page.
	/// </summary>
	public void PageChangeRefresh()
	{
		if (SingletonBase<PlayerTaskData>.Instance.FinishAll())
		{
			SingletonMonoBehaviour<TrackPointMgr>.Instance.SetTrackPoint(TrackPointType.MainLineTap, false);
			return;
		}
		// Also refreshes curTaskId, curCount, targetCount and isFinish as a side effect.
		curTaskId = SingletonBase<PlayerTaskData>.Instance.TaskId;
		curCount = SingletonBase<PlayerTaskData>.Instance.TaskCount;
		targetCount = SingletonBase<TaskData>.Instance.GetTargetCount(curTaskId);
		isFinish = curCount >= targetCount;
		var isMainlinePage = TaskPage.Instance.CurPageType == TaskPageType.MainLine;
		var isTaskTab = BottomPage.Instance.PageIndex == (int)HomePageType.TaskPage;
		SingletonMonoBehaviour<TrackPointMgr>.Instance.SetTrackPoint(TrackPointType.MainLineTap, isFinish && (!isMainlinePage || !isTaskTab));
	}

	public void SetData()
	{
		// With all tasks done, the finished view replaces the list, panel and badge, and nothing
		// else is refreshed.
		if (SingletonBase<PlayerTaskData>.Instance.FinishAll())
		{
			finishGo.SetActive(true);
			leftScrollRect.gameObject.SetActive(false);
			rightContent.gameObject.SetActive(false);
			lastRewardGo.gameObject.SetActive(false);
			return;
		}
		else
		{
			finishGo.SetActive(false);
		}
		// Recomputes the count for the current task from player state before it is read below.
		SingletonBase<TaskCheckManager>.Instance.CheckCurTask();
		curTaskId = SingletonBase<PlayerTaskData>.Instance.TaskId;
		// Example: task id 23 gives slot 2 in band 2, a band progress of 0.2, item ids 21 to 30
		// and final-reward id 30.
		curTaskIndex = (curTaskId - 1) % 10;
		curTaskLevel = (curTaskId - 1) / 10;
		taskProgressBar.SetProgress(curTaskIndex * 1f / 10f);
		targetCount = SingletonBase<TaskData>.Instance.GetTargetCount(curTaskId);
		rewardCount = SingletonBase<TaskData>.Instance.GetRewardCount(curTaskId);
		countText.text = "x" + rewardCount;
		// Every capital N in the description is replaced by the target count.
		descText.text = SingletonBase<TaskData>.Instance.GetDesc(curTaskId).Replace("N", targetCount.ToString());
		string colorType = "lan";
		Color colorValue = Color.blue;
		// Bands 0 to 4 each pick a sprite-name key and a colour; any other band keeps the initial
		// key and Color.blue.
		switch (curTaskLevel)
		{
			case 0:
				colorType = "lan";
				colorValue = new Color(0.0f, 0.5f, 1.0f, 1.0f);
				break;
			case 1:
				colorType = "zi";
				colorValue = new Color(1.0f, 0.0f, 1.0f, 1.0f);
				break;
			case 2:
				colorType = "cheng";
				colorValue = new Color(1.0f, 0.5f, 0.0f, 1.0f);
				break;
			case 3:
				colorType = "hong";
				colorValue = Color.red;
				break;
			case 4:
				colorType = "jin";
				colorValue = Color.yellow;
				break;
		}
		for (int i = 0; i < materialList.Count; i++)
		{
			materialList[i].SetVector("_Color", colorValue);
		}
		for (int i = 0; i < 10; i++)
		{
			// Each item gets its task id within the band, the current id and the colour key.
			itemList[i].Init(curTaskLevel * 10 + i + 1, curTaskId, colorType);
		}
		string bgName = "bg-{0}-nlt-di";
		string barImageName = "bg-{0}-nlt";
		string lastBgName = "bg-dhk-{0}";
		bgName = string.Format(bgName, colorType);
		barImageName = string.Format(barImageName, colorType);
		lastBgName = string.Format(lastBgName, colorType);
		bgImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, bgName);
		progressImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, barImageName);
		// The band's last task, whose reward the badge shows.
		int lastTaskId = curTaskLevel * 10 + 10;
		var lastRewardType = SingletonBase<TaskData>.Instance.GetRewardType(lastTaskId);
		var lastIconName = SingletonBase<PropTypeData>.Instance.GetIconName(lastRewardType);
		lastIconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, lastIconName);
		lastIconImage.SetNativeSize();
		lastBgImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, lastBgName);
		lastBgImage.SetNativeSize();
		string iconBgName = "bg-daoju-lan";
		// Jewel and Capsule rewards use a different icon background.
		if (lastRewardType == (int)PropType.Jewel || lastRewardType == (int)PropType.Capsule)
		{
			iconBgName = "bg-daoju-huang";
		}
		lastIconBg.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconBgName);
		lastIconBg.SetNativeSize();
		rewardType = SingletonBase<TaskData>.Instance.GetRewardType(curTaskId);
		var iconName = SingletonBase<PropTypeData>.Instance.GetIconName(rewardType);
		iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, iconName);
		iconImage.SetNativeSize();
		SetRightContent();
		ShowContentCenter();
	}

	public bool IsFinish()
	{
		if (SingletonBase<PlayerTaskData>.Instance.FinishAll())
		{
			return false;
		}
		curTaskId = SingletonBase<PlayerTaskData>.Instance.TaskId;
		targetCount = SingletonBase<TaskData>.Instance.GetTargetCount(curTaskId);
		curCount = SingletonBase<PlayerTaskData>.Instance.TaskCount;
		return curCount >= targetCount;
	}

	private void SetRightContent()
	{
		curCount = SingletonBase<PlayerTaskData>.Instance.TaskCount;
		// Progress is count over target; for example 3 of 20 gives 0.15, so the effect, which
		// shows above 0.1, turns on.
		progressBar.SetProgress(curCount * 1f / targetCount);
		jingDuEff.SetActive(curCount * 1f / targetCount > .1f);
		isFinish = curCount >= targetCount;
		btnGet.SetActive(isFinish);
		btnGo.SetActive(!isFinish);
		// The hand hint points at Get or Go only when none of the three guide flags is set.
		if (!SingletonBase<PlayerGuideData>.Instance.IsEnterTreasure
		&& !SingletonBase<PlayerGuideData>.Instance.IsMainPageStart
		&& !SingletonBase<PlayerGuideData>.Instance.IsTaskPageGet)
		{
			if (isFinish)
			{
				HandPanel.Instance.Show(HandShowType.MainLinePageGetBtn);
			}
			else
			{
				HandPanel.Instance.Show(HandShowType.MainLinePageGoBtn);
			}
		}
		// Restores Go's full scale in case the claim sequence has set it to 0.001.
		btnGoData.transform.localScale = Vector2.one;
		btnGoData.transform.gameObject.SetActive(!isFinish);
		progressText.text = curCount + "/" + targetCount;
	}

	private void TaskIdChangeEvent(int taskId)
	{
		SetData();
	}

	private void TaskCountChangeEvent(int taskCount)
	{
		SetRightContent();
	}

	public void GoOnClick()
	{
		AudioManager.Instance.PlaySound(SoundName.ButtonClick);
		SingletonBase<TaskGoManager>.Instance.Go(curTaskId);
	}

	private bool isGetTweening;
	public void GetOnClick()
	{
		// Blocks repeated claims until the claim animation completes or the page is shown again.
		if (isGetTweening)
		{
			return;
		}
		isGetTweening = true;
		AudioManager.Instance.PlaySound(SoundName.ButtonClick);
		int taskId = SingletonBase<PlayerTaskData>.Instance.TaskId;
		int rewardType = SingletonBase<TaskData>.Instance.GetRewardType(taskId);
		int rewardCount = SingletonBase<TaskData>.Instance.GetRewardCount(taskId);
		RewardPanel.Instance.InitData(rewardType, rewardCount);
		// The reward is granted here; the task id advances only later, inside the animation.
		SingletonBase<PlayerData>.Instance.AddPropNum((PropType)rewardType, rewardCount);
		CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.MainQuest_GetReward, new string[] { "ID", SingletonBase<PlayerTaskData>.Instance.TaskId.ToString() });
		// Counts claims; every second claim shows an ad and resets the counter.
		SingletonBase<PlayerData>.Instance.VideoFinishMainTask += 1;
		if (SingletonBase<PlayerData>.Instance.VideoFinishMainTask >= 2)
		{
			SingletonBase<PlayerData>.Instance.VideoFinishMainTask = 0;
			MonoSingletonBase<AdManager>.Instance.ShowAD(ADSpot.SceneFinishMainTask);
		}
		PlayGetAnim();
	}

	private void PlayGetAnim()
	{
		btnGetData.transform.DOScale(0, 0.25f);
		btnGoData.transform.gameObject.SetActive(false);
		// Kills any earlier claim sequence by its id before building a new one.
		DOTween.Kill("MainLinePage_PlayGetAnim");
		var seq = DOTween.Sequence();
		// After a 0.2s delay the panel slides 1300 up, then the callback swaps in the next task
		// while the panel is off screen.
		seq.Append(rightContentData.transform.DOLocalMoveY(rightContentData.GetOriPos().y + 1300, 0.34f));
		seq.AppendCallback(() =>
		{
			// Advancing TaskId and zeroing TaskCount here, partway through the animation, moves
			// the page to the next task; CheckCurTask then recomputes the count for it.
			SingletonBase<PlayerTaskData>.Instance.TaskId += 1;

			SingletonBase<PlayerTaskData>.Instance.TaskCount = 0;
			UIManager.Instance.ShowPanel(PanelType.RewardPanel);
			// Parks the panel 1200 below its origin so it slides back up into place.
			rightContentData.transform.localPosition = new Vector2(rightContentData.GetOriPos().x, rightContentData.GetOriPos().y - 1200);
			SingletonBase<TaskCheckManager>.Instance.CheckCurTask();
			// Uses isFinish as it stands at this point, then grows Go from 0.001 to its original
			// scale at the end of the sequence.
			btnGoData.transform.gameObject.SetActive(!isFinish);
			btnGoData.transform.localScale = Vector2.one * 0.001f;
		});
		seq.AppendInterval(0.05f);
		seq.Append(rightContentData.transform.DOLocalMoveY(rightContentData.GetOriPos().y, 0.34f).SetEase(Ease.OutBack));
		seq.Append(btnGetData.transform.DOScale(btnGetData.GetOriScale(), 0.28f).SetEase(Ease.OutBack));
		seq.Append(btnGoData.transform.DOScale(btnGoData.GetOriScale(), 0.28f).SetEase(Ease.OutBack));
		// The guard clears only when the whole sequence completes.
		seq.SetDelay(0.2f).SetId("MainLinePage_PlayGetAnim").OnComplete(() =>
		{
			isGetTweening = false;
		});
	}
}
