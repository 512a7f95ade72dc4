/*
 * Loads the daily-task config asset once from Resources and answers lookups by task id and by city
 * and award pair. Task lookups index the list by id minus one, so the list order must match ids
 * counting from 1. A target count is stored as text, either one number or a "min|max" range that
 * is resolved randomly on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//Desc任务描述 | DailyTaskType任务类型 | DailyTaskLevel任务难度 | targetCount目标数量

/// <summary>
/// 日常任务配置表
/// </summary>
[CreateAssetMenu(fileName = "DailyTaskSetting", menuName = "Create DailyTaskSetting", order = 1)]
public class DailyTaskSetting : ScriptableObject
{
    /// <summary>
    /// Cached asset; if the load returns null, the next access to Instance tries to load again.
    /// </summary>
    private static DailyTaskSetting _instance;
    public static DailyTaskSetting Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<DailyTaskSetting>("Config/DailyTaskSetting");
            }
            return _instance;
        }
    }

    [Header("Desc任务描述 | DailyTaskType任务类型 | DailyTaskLevel任务难度 | targetCount目标数量")]
    public List<DailyTaskSettingData> DailyTaskSettingDatas;

    [Header("cityId城市 | awardId奖励id | PropType任务类型 | propCount任务数量")]
    public List<DailyTaskReward> dailyTaskRewards;


    public DailyTaskType GetTaskType(int id)
    {
        // The id is 1-based: id 1 reads element 0. Id 0 or an id above the list count throws, and
        // the entry's own id field is not checked.
        return DailyTaskSettingDatas[id - 1].DailyTaskType;
    }

    public DailyTaskLevel GetTaskLevel(int id)
    {
        return DailyTaskSettingDatas[id - 1].DailyTaskLevel;
    }

    public string GetDesc(int id)
    {
        return DailyTaskSettingDatas[id - 1].Desc;
    }

    /// <summary>
    /// 获取任务目标次数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetTargetCount(int id)
    {
        string targetCountStr = DailyTaskSettingDatas[id - 1].targetCount;
        // A value like "5" splits into fewer than two numbers and is parsed whole below; "3|7"
        // gives a range.
        int[] targetCountArr = ConvertTool.StringToAnyTypeArray<int>(targetCountStr, '|');
        if (targetCountArr.Length < 2)
        {
            return int.Parse(targetCountStr);
        }

        // Equal bounds such as "4|4" skip the random draw.
        if (targetCountArr[0] == targetCountArr[1])
        {
            return targetCountArr[0];
        }
        else
            return Random.Range(targetCountArr[0], targetCountArr[1] + 1);
    }

    /// <summary>
    /// 获取任务难度对应的奖励盒子列表
    /// </summary>
    /// <param name="cityId"></param>
    /// <param name="awardId"></param>
    /// <returns></returns>
    public List<DailyTaskBox> GetDailyTaskReward(int cityId, int awardId)
    {
        // Only the first matching entry is used. With no match a new empty list is returned;
        // otherwise the stored list itself is returned, not a copy.
        List<DailyTaskReward> tempList = dailyTaskRewards.Where(x => x.cityId == cityId && x.awardId == awardId).ToList();
        if (tempList == null || tempList.Count < 1)
        {
            return new List<DailyTaskBox>();
        }

        return tempList[0].dailyTaskBoxes;
    }
}


[System.Serializable]
public class DailyTaskSettingData
{
    [Header("-----------------------")]
    public int id;
    public string Desc;
    public DailyTaskType DailyTaskType;
    public DailyTaskLevel DailyTaskLevel;//任务难度
    /// <summary>
    /// Either a single integer or two integers joined by '|', as read by GetTargetCount.
    /// </summary>
    public string targetCount;
}

[System.Serializable]
public class DailyTaskBox
{
    public PropType PropType;
    public int propCount;
}
