/*
 * Picks and tracks the player's three daily tasks from the task settings. Init groups task ids by
 * level, then CheckNewDay rerolls all three tasks and zeroes the task index and refresh count
 * whenever today's date differs from the stored creation time. Slots 0 and 1 draw from levels A
 * and B, slot 2 draws from C and D, and Check feeds progress only into the current slot.
 * RefreshTask rerolls the current slot with a task of another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaRia;
using UnityEngine;

public class DailyTaskCheckManager : SingletonBase<DailyTaskCheckManager>
{
    public Dictionary<DailyTaskLevel, List<int>> taskDict = new Dictionary<DailyTaskLevel, List<int>>();

    public void Init()
    {
        // Casts 0 to 3 to DailyTaskLevel and adds each as a key. Dictionary.Add throws on an
        // existing key, so Init must run only once.
        for (int i = 0; i < 4; i++)
        {
            DailyTaskLevel level = (DailyTaskLevel)i;
            taskDict.Add(level, new List<int>());
        }

        List<DailyTaskSettingData> datas = DailyTaskSetting.Instance.DailyTaskSettingDatas;
        for (int i = 0; i < datas.Count; i++)
        {
            // A settings row whose level is not one of those four keys makes the indexer throw.
            taskDict[datas[i].DailyTaskLevel].Add(datas[i].id);
        }

        CheckNewDay();
    }

    public void CheckNewDay()
    {
        DateTime createTime = SingletonBase<PlayerDailyTaskData>.Instance.CreateTime;
        if (System.DateTime.Now.Year != createTime.Year ||
            System.DateTime.Now.Month != createTime.Month ||
            System.DateTime.Now.Day != createTime.Day)
        {
            SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex = 0;
            SingletonBase<PlayerDailyTaskData>.Instance.RefreshCount = 0;
            CreateTask();
        }
    }

    public void Check(DailyTaskType taskType, int count)
    {
        // TaskIndex passes 2 once all tasks are claimed. Clamping keeps reading the last slot, so
        // matching progress still lands there.
        int curIndex = Mathf.Clamp(SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex, 0, 2);
        int curId = SingletonBase<PlayerDailyTaskData>.Instance.GetTaskId(curIndex);
        if (DailyTaskSetting.Instance.GetTaskType(curId) == taskType)
        {
            // High-record tasks store the latest count as given, while every other type adds it to
            // the running total.
            if (taskType == DailyTaskType.NewHighRecord)
            {
                SingletonBase<PlayerDailyTaskData>.Instance.SetTaskCountId(curId, count);
            }
            else
            {
                SingletonBase<PlayerDailyTaskData>.Instance.AddTaskCountId(curId, count);
            }
        }
    }

    int GetRandomTask(List<int> taskList)
    {
        // Integer Random.Range excludes the upper bound, so each index is valid. An empty list
        // yields index 0, and the list access then throws.
        int index = UnityEngine.Random.Range(0, taskList.Count);
        return taskList[index];
    }

    int GetRandomTaskByIndex(int index)
    {
        List<int> taskList = new List<int>();
        // Slots 0 and 1 share the A and B pool, and slot 2 uses the C and D pool.
        if (index < 2)
        {
            taskList.AddRange(taskDict[DailyTaskLevel.A]);
            taskList.AddRange(taskDict[DailyTaskLevel.B]);
        }
        else
        {
            taskList.AddRange(taskDict[DailyTaskLevel.C]);
            taskList.AddRange(taskDict[DailyTaskLevel.D]);
        }

        return GetRandomTask(taskList);
    }

    void CreateTask()
    {
        DailyTaskInfo info1 = new DailyTaskInfo();
        info1.taskId = GetRandomTaskByIndex(0);
        DailyTaskType type1 = DailyTaskSetting.Instance.GetTaskType(info1.taskId);
        info1.targetCount = DailyTaskSetting.Instance.GetTargetCount(info1.taskId);
        CheckTargetCitry(type1, ref info1);

        DailyTaskInfo info2 = new DailyTaskInfo();
        info2.taskId = GetRandomTaskByIndex(1);
        DailyTaskType type2 = DailyTaskSetting.Instance.GetTaskType(info2.taskId);
        info2.targetCount = DailyTaskSetting.Instance.GetTargetCount(info2.taskId);
        // Rerolls until slot 1's type differs from slot 0's, so the loop ends only if the A and B
        // pool holds at least two types. Slot 2 is not compared with either.
        while (type1 == type2)
        {
            info2.taskId = GetRandomTaskByIndex(1);
            type2 = DailyTaskSetting.Instance.GetTaskType(info2.taskId);
            info2.targetCount = DailyTaskSetting.Instance.GetTargetCount(info2.taskId);
        }
        CheckTargetCitry(type2, ref info2);

        DailyTaskInfo info3 = new DailyTaskInfo();
        info3.taskId = GetRandomTaskByIndex(2);
        info3.targetCount = DailyTaskSetting.Instance.GetTargetCount(info3.taskId);
        DailyTaskType type3 = DailyTaskSetting.Instance.GetTaskType(info3.taskId);
        CheckTargetCitry(type3, ref info3);

        // The list is cleared and refilled in slot order, and CreateTime is stamped last, so later
        // CheckNewDay calls today see a matching date.
        SingletonBase<PlayerDailyTaskData>.Instance.ClearTaskList();
        SingletonBase<PlayerDailyTaskData>.Instance.AddTaskInfo(info1);
        SingletonBase<PlayerDailyTaskData>.Instance.AddTaskInfo(info2);
        SingletonBase<PlayerDailyTaskData>.Instance.AddTaskInfo(info3);
        SingletonBase<PlayerDailyTaskData>.Instance.CreateTime = System.DateTime.Now;
    }

    void CheckTargetCitry(DailyTaskType taskType, ref DailyTaskInfo taskInfo)
    {
        if (taskType != DailyTaskType.NewHighRecord)
            return;
        // Only high-record tasks get a city: a random index from 0 to MaxCityIndex inclusive. For
        // example, MaxCityIndex 2 gives 0, 1 or 2.
        taskInfo.sceneIndex = UnityEngine.Random.Range(0, SingletonBase<PlayerData>.Instance.MaxCityIndex + 1);
    }

    public void RefreshTask()
    {
        int curIndex = Mathf.Clamp(SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex, 0, 2);
        int curId = SingletonBase<PlayerDailyTaskData>.Instance.GetTaskId(curIndex);
        DailyTaskType curType = DailyTaskSetting.Instance.GetTaskType(curId);

        DailyTaskInfo info = new DailyTaskInfo();
        // Draws from the current slot's pool and retries until the type differs from the task
        // being replaced. As in CreateTask, a pool with a single type never exits.
        info.taskId = GetRandomTaskByIndex(curIndex);
        DailyTaskType type = DailyTaskSetting.Instance.GetTaskType(info.taskId);
        info.targetCount = DailyTaskSetting.Instance.GetTargetCount(info.taskId);
        while (curType == type)
        {
            info.taskId = GetRandomTaskByIndex(curIndex);
            type = DailyTaskSetting.Instance.GetTaskType(info.taskId);
            info.targetCount = DailyTaskSetting.Instance.GetTargetCount(info.taskId);
        }
        CheckTargetCitry(type, ref info);

        // Overwrites only the current slot; TaskIndex and RefreshCount are left unchanged here.
        SingletonBase<PlayerDailyTaskData>.Instance.SetTaskInfo(curIndex, info);
    }
}
