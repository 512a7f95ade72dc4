/*
 * Serializable data shapes for the choose-one-of-three reward panel. They hold per-city lists of
 * ordinary and rare reward entries, and each entry pairs a prop type with its candidate amounts.
 */
using System.Collections.Generic;

/// <summary>
/// 三选一面板某城市（cityId 为城市序号）的普通奖励数量。
/// </summary>
[System.Serializable]
public struct ADReward3Prop
{
    public int cityId;
    public List<ADReward3PropCount> ADReward3PropCounts;
}

/// <summary>
/// 三选一面板某城市的稀有奖励数量。
/// </summary>
[System.Serializable]
public struct ADRareReward3Prop
{
    public int cityId;
    public List<ADReward3PropCount> ADRareReward3PropCounts;
}

/// <summary>
/// 一种道具的可能数量。
/// </summary>
[System.Serializable]
public struct ADReward3PropCount
{
    public PropType propType;
    public int[] nums;
}
