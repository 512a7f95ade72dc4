using System.Collections.Generic;

/// <summary>
/// 宝箱的一种道具组合，按 pb 权重抽取。
/// </summary>
[System.Serializable]
public struct TreasureAward
{
    public float pb;
    public List<PropType> propTypes;
}

/// <summary>
/// 某城市（cityId 为城市序号）打开宝箱时各道具的数量。
/// </summary>
[System.Serializable]
public struct TreasureAwardCity
{
    public int cityId;
    public List<TreasureAwardCount> treasureAwards;
}

/// <summary>
/// 一种道具的可能数量，等概率取一个。
/// </summary>
[System.Serializable]
public struct TreasureAwardCount
{
    public PropType propType;
    public int[] nums;
}
