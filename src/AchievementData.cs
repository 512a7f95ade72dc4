/*
 * Read-only accessors over the AchievementData table, keyed by achievement id. Per-level columns
 * are returned as int arrays indexed by the number of levels already claimed. RewardType is parsed
 * into a PropType value.
 */
using System;

/// <summary>
/// 成就表。id 从 1 起；每个成就有 MaxLevel 级，TargetCount 与 RewardCount 按级用 '|' 分隔，
/// 下标为玩家已领取的级数。
/// </summary>
public class AchievementData : ICSVData<AchievementData>
{
    public AchievementData()
    {
        InitData("AchievementData");
    }

    public int GetDataRow()
    {
        return Rows.Count;
    }

    /// <summary>
    /// AchievementType 的名字。
    /// </summary>
    public string GetAchievementType(int index)
    {
        return GetString("AchievementType", index);
    }

    public string GetTitle(int index)
    {
        return GetString("Title", index);
    }

    public string GetDesc(int index)
    {
        return GetString("Desc", index);
    }

    public int GetMaxLevel(int index)
    {
        return GetInt("MaxLevel", index);
    }

    public int[] GetTargetCountArr(int index)
    {
        return GetIntArray("TargetCount", index);
    }

    public PropType GetRewardType(int index)
    {
        // Enum.Parse throws unless the cell holds an exact PropType member name, so the table must
        // spell reward types as the enum does.
        return (PropType)Enum.Parse(typeof(PropType), GetString("RewardType", index));
    }

    public int[] GetRewardCountArr(int index)
    {
        return GetIntArray("RewardCount", index);
    }

    /// <summary>
    /// 每领取一级获得的成就经验。
    /// </summary>
    public int GetExperience(int index)
    {
        return GetInt("Experience", index);
    }
}
