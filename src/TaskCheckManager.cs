/*
 * Keeps PlayerTaskData.TaskCount in step with the current main-line task, whose type TaskData
 * stores as a name that is parsed into TaskType. Check takes a type and an amount and ignores any
 * type other than the current task's. Some types add the amount, one keeps a maximum, and others
 * recompute the count from player data. CheckCurTask passes an amount of 0, so it refreshes the
 * recomputed types and leaves the additive ones unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TaskCheckManager : SingletonBase<TaskCheckManager>
{
	public void CheckCurTask()
	{
		try
		{
			// A TaskId past the last data row means every task is done.
			if (SingletonBase<PlayerTaskData>.Instance.TaskId > SingletonBase<TaskData>.Instance.GetDataRow())
			{
				return;
			}
			// Enum.Parse throws on a name with no TaskType member; the catch drops the exception
			// and leaves the count unchanged.
			var taskType = (TaskType)Enum.Parse(typeof(TaskType), SingletonBase<TaskData>.Instance.GetTaskType(SingletonBase<PlayerTaskData>.Instance.TaskId));
			SingletonBase<TaskCheckManager>.Instance.Check(taskType);
		}
		catch
		{

		}
	}

	/// <summary>
	/// Returns true once every task is done, whereas MainLinePage.IsFinish returns false in that
	/// case.
	/// </summary>
	public bool CheckTaskFinish()
	{
		if (SingletonBase<PlayerTaskData>.Instance.FinishAll())
		{
			return true;
		}
		int taskId = SingletonBase<PlayerTaskData>.Instance.TaskId;
		int curCount = SingletonBase<PlayerTaskData>.Instance.TaskCount;
		int targetCount = SingletonBase<TaskData>.Instance.GetTargetCount(taskId);
		return curCount >= targetCount;
	}

	public void Check(TaskType taskType, int count = 0)
	{
		if (SingletonBase<PlayerTaskData>.Instance.TaskId > SingletonBase<TaskData>.Instance.GetDataRow())
		{
			return;
		}
		int taskId = SingletonBase<PlayerTaskData>.Instance.TaskId;
		List<int> logicId = SingletonBase<TaskData>.Instance.GetLogicId(taskId);
		var curTaskType = (TaskType)Enum.Parse(typeof(TaskType), SingletonBase<TaskData>.Instance.GetTaskType(SingletonBase<PlayerTaskData>.Instance.TaskId));
		if (taskType != curTaskType)
		{
			return;
		}
		switch (taskType)
		{
			// Keeps the best single value: with 400 stored, 500 raises it and 300 leaves it.
			case TaskType.SingleColletScore:
				if (count > SingletonBase<PlayerTaskData>.Instance.TaskCount)
				{
					SingletonBase<PlayerTaskData>.Instance.TaskCount = count;
				}
				break;
			case TaskType.CityUpgrade:
				// logicId[0] is a 1-based city number, so it indexes CityList at one less.
				SingletonBase<PlayerTaskData>.Instance.TaskCount = SingletonBase<PlayerData>.Instance.playerData.cityInfo.CityList[logicId[0] - 1].totalLevel;
				break;
			case TaskType.CityMaxUpgrade:
				// MaxCityIndex is 0-based and logicId is 1-based. Example: logicId 3 (the third city
				// fully repaired) needs MaxCityIndex 3 or more, the fourth city unlocked.
				if (SingletonBase<PlayerData>.Instance.MaxCityIndex + 1 > logicId[0])
				{
					SingletonBase<PlayerTaskData>.Instance.TaskCount = 1;
				}
				else
				{
					SingletonBase<PlayerTaskData>.Instance.TaskCount = 0;
				}
				break;
			case TaskType.EquipUpgrade:
				SingletonBase<PlayerTaskData>.Instance.TaskCount = SingletonBase<PlayerEquipData>.Instance.GetTotalEquipLevel();
				break;
			// Only ever set to 1 here; a locked plane leaves the count as it was.
			case TaskType.CollectPlane:
				if (SingletonBase<PlayerEquipData>.Instance.UnLockPlane(logicId[0]))
				{
					SingletonBase<PlayerTaskData>.Instance.TaskCount = 1;
				}
				break;
			case TaskType.CollectWing:
				if (SingletonBase<PlayerEquipData>.Instance.UnLockWing(logicId[0]))
				{
					SingletonBase<PlayerTaskData>.Instance.TaskCount = 1;
				}
				break;
			case TaskType.SceneColletScore:
				// Adds only while the player is on the target city; CurCityIndex is 0-based.
				if (SingletonBase<PlayerData>.Instance.CurCityIndex + 1 == logicId[0])
				{
					SingletonBase<PlayerTaskData>.Instance.TaskCount += count;
				}
				break;
			case TaskType.CollectPlaneAndWing:
				// Rebuilt from zero on each call, giving 0, 1 or 2.
				SingletonBase<PlayerTaskData>.Instance.TaskCount = 0;
				if (SingletonBase<PlayerEquipData>.Instance.UnLockPlane(logicId[0]))
				{
					SingletonBase<PlayerTaskData>.Instance.TaskCount += 1;
				}
				if (SingletonBase<PlayerEquipData>.Instance.UnLockWing(logicId[1]))
				{
					SingletonBase<PlayerTaskData>.Instance.TaskCount += 1;
				}
				break;
			case TaskType.PlaneAndWingUpgrade:
				// Each level total is capped at 3, so the count tops out at 6; plane 5 and wing 1
				// give 3 + 1 = 4.
				SingletonBase<PlayerTaskData>.Instance.TaskCount = 0;
				SingletonBase<PlayerTaskData>.Instance.TaskCount += Mathf.Clamp(SingletonBase<PlayerEquipData>.Instance.GetTotalPlaneLevel(), 0, 3);
				SingletonBase<PlayerTaskData>.Instance.TaskCount += Mathf.Clamp(SingletonBase<PlayerEquipData>.Instance.GetTotalWingLevel(), 0, 3);
				break;
			case TaskType.RoleUpgrade:
				SingletonBase<PlayerTaskData>.Instance.TaskCount = SingletonBase<PlayerData>.Instance.RoleEffectLevel;
				break;
			// Any other type adds the amount.
			default:
				SingletonBase<PlayerTaskData>.Instance.TaskCount += count;
				break;
		}
	}
}
