using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Today's three daily tasks, the progress of each, how many are claimed (TaskIndex) and how
/// often the current one was rerolled.
/// </summary>
public class PlayerDailyTaskData : IJsonData<PlayerDailyTaskData>
{
    public DailyTaskDataParam dailyTaskData;

    /// <summary>
    /// Raised with the task id whose progress or slot changed, or with the new TaskIndex after a
    /// claim.
    /// </summary>
    public Action<int> TaskInfoChange;

    public PlayerDailyTaskData()
    {
        string data = InitData(nameof(PlayerDailyTaskData), isBinary: true);
        dailyTaskData = JsonConvert.DeserializeObject<DailyTaskDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(dailyTaskData));
    }

    /// <summary>
    /// When today's tasks were made; DailyTaskCheckManager makes new ones on another date.
    /// </summary>
    public DateTime CreateTime
    {
        get { return dailyTaskData.createTime; }
        set { dailyTaskData.createTime = value; }
    }

    /// <summary>
    /// Tasks claimed today: the slot of the current task, 3 when all are done.
    /// </summary>
    public int TaskIndex
    {
        get { return dailyTaskData.taskIndex; }
        set
        {
            dailyTaskData.taskIndex = value;
            TaskInfoChange?.Invoke(value);
        }
    }

    public int RefreshCount
    {
        get { return dailyTaskData.refreshCount; }
        set { dailyTaskData.refreshCount = value; }
    }

    public void ClearTaskList()
    {
        dailyTaskData.taskList.Clear();
        dailyTaskData.taskCountDic.Clear();
    }

    public void AddTaskInfo(DailyTaskInfo info)
    {
        dailyTaskData.taskList.Add(info);
        TaskInfoChange?.Invoke(info.taskId);
    }

    /// <summary>
    /// Puts a rerolled task into a slot; its progress starts from what that id already has.
    /// </summary>
    public void SetTaskInfo(int curIndex, DailyTaskInfo info)
    {
        dailyTaskData.taskList[curIndex] = info;
        TaskInfoChange?.Invoke(info.taskId);
    }

    public int GetTaskId(int curIndex)
    {
        return dailyTaskData.taskList[curIndex].taskId;
    }

    public int GetTargetCount(int curIndex)
    {
        return dailyTaskData.taskList[curIndex].targetCount;
    }

    public int GetTaskCount(int curIndex)
    {
        int count;
        dailyTaskData.taskCountDic.TryGetValue(GetTaskId(curIndex), out count);
        return count;
    }

    /// <summary>
    /// The city a NewHighRecord task is set in (0 when the id is not among today's tasks).
    /// </summary>
    public int GetSceneIndexById(int curId)
    {
        for (int i = 0; i < dailyTaskData.taskList.Count; i++)
        {
            if (dailyTaskData.taskList[i].taskId == curId)
            {
                return dailyTaskData.taskList[i].sceneIndex;
            }
        }
        return 0;
    }

    public void AddTaskCountId(int curId, int count)
    {
        int oldCount;
        dailyTaskData.taskCountDic.TryGetValue(curId, out oldCount);
        SetTaskCountId(curId, oldCount + count);
    }

    public void SetTaskCountId(int curId, int count)
    {
        dailyTaskData.taskCountDic[curId] = count;
        TaskInfoChange?.Invoke(curId);
    }
}

public class DailyTaskDataParam
{
    public DateTime createTime = DateTime.MinValue;
    public int taskIndex;
    public int refreshCount;
    public List<DailyTaskInfo> taskList = new List<DailyTaskInfo>();
    /// <summary>
    /// Progress by task id.
    /// </summary>
    public Dictionary<int, int> taskCountDic = new Dictionary<int, int>();
}

/// <summary>
/// One of today's tasks: a DailyTaskSetting id, its target and, for NewHighRecord, its city.
/// </summary>
public struct DailyTaskInfo
{
    public int taskId;
    public int targetCount;
    public int sceneIndex;
}
