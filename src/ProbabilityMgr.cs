using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weighted random picks.
/// </summary>
public static class ProbabilityMgr
{
    /// <summary>
    /// Returns an index with a chance proportional to its weight; the weights need not add up to
    /// 1. With weights [1, 3] a roll of 0.5 gives 0 and 2.5 gives 1. Zero weights are never
    /// picked unless every weight is zero, which gives the last index.
    /// </summary>
    public static int GetRand(List<float> probabilityList)
    {
        float total = 0;
        for (int i = 0; i < probabilityList.Count; i++)
        {
            total += probabilityList[i];
        }

        float value = Random.value * total;
        for (int i = 0; i < probabilityList.Count; i++)
        {
            if (value < probabilityList[i])
            {
                return i;
            }
            value -= probabilityList[i];
        }

        return probabilityList.Count - 1;
    }
}
