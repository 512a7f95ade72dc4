using System.Collections.Generic;

/// <summary>
/// Weighted random picks.
/// </summary>
public static class ProbabilityMgr
{
    /// <summary>
    /// An index with a chance proportional to its weight: the roulette selection that
    /// MaxTreasurePanel.GetRand already makes.
    /// </summary>
    public static int GetRand(List<float> probabilityList)
    {
        return MaxTreasurePanel.GetRand(probabilityList);
    }
}
