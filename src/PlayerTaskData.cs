/*
 * Holds the current task id and progress count loaded from storage. Each property setter raises
 * its change event. Listeners stay attached until ClearEvent, and values persist only after
 * SaveData.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class PlayerTaskData : IJsonData<PlayerTaskData>
{
    public TaskDataParam taskData;
    public Action<int> TaskIdChange;
    public Action<int> TaskCountChange;

    public PlayerTaskData()
    {
        string data = InitData(nameof(PlayerTaskData), isBinary: true);
        taskData = JsonConvert.DeserializeObject<TaskDataParam>(data);
    }


    public bool FinishAll()
    {
        // With 10 ids listed by TaskData, TaskId 11 counts as all finished, while TaskId 10 does
        // not.
        return TaskId > TaskData.Instance.GetIDList().Count;
    }

    public int TaskId
    {
        get
        {
            return taskData.taskId;
        }
        set
        {
            taskData.taskId = value;
            // Raised on every assignment, even when the value is unchanged.
            TaskIdChange?.Invoke(value);
        }
    }

    public int TaskCount
    {
        get
        {
            return taskData.taskCount;
        }
        set
        {
            taskData.taskCount = value;
            TaskCountChange?.Invoke(value);
        }
    }

    public void ClearEvent()
    {
        TaskIdChange = null;
        TaskCountChange = null;
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(taskData));
    }
}
