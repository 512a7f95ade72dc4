/*
 * Keeps the row of box slots in step with TreasureMgr. On Awake it fills each BoxItem from the
 * treasure info at the same index. It plays every slot's tween when the manager reports a state
 * change, and removes that handler on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureBox : MonoBehaviour
{
	public static TreasureBox Instance;

	public List<BoxItem> boxItems = new List<BoxItem>();

	private void Awake()
	{
		Instance = this;
		MonoSingletonBase<TreasureMgr>.Instance.treasureStateChange += new TreasureMgr.TreasureStateChange(this.Instance_TreasureStateChange);
		List<TreasureDataInfo> treasureDataInfos = MonoSingletonBase<TreasureMgr>.Instance.GetTreasureDataInfos();
		if (treasureDataInfos != null)
		{
			// Slot i takes treasure info i, so the info list needs at least as many entries as
			// boxItems.
			for (int i = 0; i < this.boxItems.Count; i++)
			{
				this.boxItems[i].SetData(treasureDataInfos[i]);
				this.boxItems[i].Refresh();
			}
		}
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		MonoSingletonBase<TreasureMgr>.Instance.treasureStateChange -= new TreasureMgr.TreasureStateChange(this.Instance_TreasureStateChange);
	}

	private void Instance_TreasureStateChange()
	{
		for (int i = 0; i < this.boxItems.Count; i++)
		{
			this.boxItems[i].PlayerTween();
		}
	}

	/// <summary>
	/// Returns the first slot that is not empty, or null when every slot is empty.
	/// </summary>
	public GameObject GetTreasureBox()
	{
		for (int i = 0; i < this.boxItems.Count; i++)
		{
			if (!this.boxItems[i].IsEmpty())
			{
				return this.boxItems[i].gameObject;
			}
		}
		return null;
	}

	public void PlayBoxAnim(TreasureDataInfo info)
	{
		this.boxItems[info.index].PlayAnim(info);
	}
}
