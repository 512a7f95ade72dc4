/*
 * Reads the "TaskData" table and returns each task's fields by task id. Columns are converted
 * where needed: RewardType text becomes a PropType number, and LogicId becomes a list of ints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 主线任务表。id 从 1 起，每 10 个任务为一档；Desc 中的 "N" 由调用方替换为目标数量；
/// LogicId 是任务的附加参数（城市、飞机或翅膀 id），多个用 '|' 分隔。
/// </summary>
public class TaskData : ICSVData<TaskData>
{
    public TaskData()
    {
        InitData("TaskData");
    }

    public int GetDataRow()
    {
        return Rows.Count;
    }

    public List<int> GetIDList()
    {
        // Row keys are parsed as ints; a key that is not a number throws FormatException.
        return Rows.Select(int.Parse).ToList();
    }

    /// <summary>
    /// TaskType 的名字。
    /// </summary>
    public string GetTaskType(int taskId)
    {
        return GetString("TaskType", taskId);
    }

    public int GetTargetCount(int taskId)
    {
        return GetInt("TargetCount", taskId);
    }

    /// <summary>
    /// 奖励道具，(int)PropType。
    /// </summary>
    public int GetRewardType(int taskId)
    {
        // Enum.Parse matches the text to a PropType name case-sensitively and throws
        // ArgumentException for a name PropType lacks. For example, "Magnet" gives
        // (int)PropType.Magnet.
        return (int)(PropType)Enum.Parse(typeof(PropType), GetString("RewardType", taskId));
    }

    public int GetRewardCount(int taskId)
    {
        return GetInt("RewardCount", taskId);
    }

    public string GetDesc(int taskId)
    {
        return GetString("Desc", taskId);
    }

    /// <summary>
    /// 没有附加参数的任务得到空列表。
    /// </summary>
    public List<int> GetLogicId(int taskId)
    {
        return GetIntArray("LogicId", taskId).ToList();
    }
}
