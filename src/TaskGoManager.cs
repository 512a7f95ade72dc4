/*
 * Sends the player to the screen where the given task can be advanced and shows a hand hint there.
 * Go parses the task's stored type name into TaskType and switches on it. Run-based types go to
 * the main page, city types to the city page, equipment types to the equip page and role upgrade
 * to the role page. For tasks tied to specific items, logicId from TaskData picks the hint; it is
 * kept in a field that each such call overwrites.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class TaskGoManager : SingletonBase<TaskGoManager>
{
	public void Init()
	{

	}

	private List<int> logicId;
	public void Go(int taskId)
	{
		// Enum.Parse throws for a name with no TaskType member.
		var curTaskType = (TaskType)Enum.Parse(typeof(TaskType), SingletonBase<TaskData>.Instance.GetTaskType(taskId));
		switch (curTaskType)
		{
			// Goals met during a run all lead to the start button.
			case TaskType.CollectCoin:
			case TaskType.RunCount:
			case TaskType.SingleColletScore:
			case TaskType.SkipRoadblocks:
			case TaskType.HitMonsterCount:
			case TaskType.EnterSecretArea:
			case TaskType.EnterSkyCount:
			case TaskType.EnterTransferGate:
				BottomPage.Instance.MainPageOnClick();
				HandPanel.Instance.Show(HandShowType.MainPageStart);
				break;
			case TaskType.SceneColletScore:
				logicId = SingletonBase<TaskData>.Instance.GetLogicId(taskId);
				if (logicId != null && logicId.Count > 0)
				{
					BottomPage.Instance.MainPageOnClick();
					// Compares the current 1-based city with the target: beyond it points left,
					// before it points right, and on it points to start. For example, CurCityIndex
					// 3 with target 2 points left.
					if (SingletonBase<PlayerData>.Instance.CurCityIndex + 1 > logicId[0])
					{
						HandPanel.Instance.Show(HandShowType.MainPageLeft);
					}
					else if (SingletonBase<PlayerData>.Instance.CurCityIndex + 1 < logicId[0])
					{
						HandPanel.Instance.Show(HandShowType.MainPageRight);
					}
					else
					{
						HandPanel.Instance.Show(HandShowType.MainPageStart);
					}
				}
				break;
			case TaskType.CityUpgrade:
			case TaskType.CityMaxUpgrade:
				BottomPage.Instance.CityPageOnClick();
				// Waits 1.5s after switching pages before showing the upgrade hint.
				var seq = DOTween.Sequence();
				seq.AppendInterval(1.5f);
				seq.AppendCallback(() =>
				{
					HandPanel.Instance.Show(HandShowType.CityPageUpgrade);
				});
				break;
			case TaskType.ColletTreasure:
				BottomPage.Instance.MainPageOnClick();
				// With no empty slot the hint points at the treasures; otherwise it points at
				// start.
				if (TreasureMgr.Instance.GetEmptyCount() == 0)
				{
					HandPanel.Instance.Show(HandShowType.MainPageTreasure);
				}
				else
				{
					HandPanel.Instance.Show(HandShowType.MainPageStart);
				}
				break;
			case TaskType.OpenTreasure:
				BottomPage.Instance.MainPageOnClick();
				// Every slot empty is read as having nothing to open.
				if (TreasureMgr.Instance.GetEmptyCount() == TreasureSetting.Instance.maxTreasureCount)
				{
					HandPanel.Instance.Show(HandShowType.MainPageStart);
				}
				else
				{
					HandPanel.Instance.Show(HandShowType.MainPageTreasure);
				}
				break;
			case TaskType.EquipUpgrade:
				BottomPage.Instance.EquipPageOnClick();
				HandPanel.Instance.Show(HandShowType.EquipPagePlaneUpgrade);
				break;
			case TaskType.CollectPlane:
				BottomPage.Instance.EquipPageOnClick();
				HandPanel.Instance.Show(HandShowType.EquipPagePlaneCombie);
				break;
			case TaskType.CollectWing:
				BottomPage.Instance.EquipPageOnClick();
				HandPanel.Instance.Show(HandShowType.EquipPageWingCombie);
				break;
			case TaskType.CollectPlaneAndWing:
				BottomPage.Instance.EquipPageOnClick();
				logicId = SingletonBase<TaskData>.Instance.GetLogicId(taskId);
				// The plane is tried before the wing, and if neither can be combined no hint is
				// shown; with fewer than two ids the plane hint is the default.
				if (logicId != null && logicId.Count > 1)
				{
					if (EquipPage.Instance.GetCombieState(EquipPageType.Plane, logicId[0]))
					{
						HandPanel.Instance.Show(HandShowType.EquipPagePlaneCombie);
					}
					else if (EquipPage.Instance.GetCombieState(EquipPageType.Wing, logicId[1]))
					{
						HandPanel.Instance.Show(HandShowType.EquipPageWingCombie);
					}
				}
				else
				{
					HandPanel.Instance.Show(HandShowType.EquipPagePlaneCombie);
				}
				break;
			case TaskType.PlaneAndWingUpgrade:
				BottomPage.Instance.EquipPageOnClick();
				logicId = SingletonBase<TaskData>.Instance.GetLogicId(taskId);
				// Same order for upgrades: plane first, then wing, and no hint if neither can be
				// upgraded.
				if (logicId != null && logicId.Count > 1)
				{
					if (EquipPage.Instance.GetUpgradeState(EquipPageType.Plane, logicId[0]))
					{
						HandPanel.Instance.Show(HandShowType.EquipPagePlaneUpgrade);
					}
					else if (EquipPage.Instance.GetUpgradeState(EquipPageType.Wing, logicId[1]))
					{
						HandPanel.Instance.Show(HandShowType.EquipPageWingUpgrade);
					}
				}
				else
				{
					HandPanel.Instance.Show(HandShowType.EquipPagePlaneUpgrade);
				}
				break;
			case TaskType.FinishAllDailyTask:
				BottomPage.Instance.MainPageOnClick();
				HandPanel.Instance.Show(HandShowType.MainPageTask);
				break;
			case TaskType.RoleUpgrade:
				BottomPage.Instance.RolePageOnClick();
				HandPanel.Instance.Show(HandShowType.RolePageUpgrade);
				break;
			// CollectEquip and any type not listed navigate nowhere.
			case TaskType.CollectEquip:
				break;
			default:
				break;
		}
	}
}
