/*
 * Accessors over the achievement level table, keyed by the current achievement level. They return
 * the experience needed to advance and the reward granted, with RewardType parsed into PropType by
 * its enum name.
 */
using System;

/// <summary>
/// 成就等级表。行 id 为成就等级（从 1 起）：Experience 是升到下一级所需的累计经验，
/// RewardType/RewardCount 是达到时的奖励。
/// </summary>
public class AchievementExperienceData : ICSVData<AchievementExperienceData>
{
    public AchievementExperienceData()
    {
        InitData("AchievementExperienceData");
    }

    public int GetDataRow()
    {
        return Rows.Count;
    }

    public int GetExperience(int curLevel)
    {
        return GetInt("Experience", curLevel);
    }

    public PropType GetRewardType(int curLevel)
    {
        return (PropType)Enum.Parse(typeof(PropType), GetString("RewardType", curLevel));
    }

    public int GetRewardCount(int expLevel)
    {
        return GetInt("RewardCount", expLevel);
    }
}
