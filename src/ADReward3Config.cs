/*
 * Holds per-city reward quantity tables for a three-choice reward, split into a normal list and a
 * rare list, in a ScriptableObject asset loaded from Resources on first use. Each lookup finds a
 * city entry by id, then the prop entry by type, and returns a copy of its quantity list.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

#region ADReward3

[CreateAssetMenu(fileName = "ADReward3Config", menuName = "PlayerData/Create ADReward3Config", order = 1)]
public class ADReward3Config : ScriptableObject
{
    private static ADReward3Config _instance;

    static ADReward3Config()
    {
    }

    /// <summary>
    /// Loads Config/ADReward3Config from a Resources folder on first access; if the asset is
    /// missing the field stays null and loading is retried on the next access.
    /// </summary>
    public static ADReward3Config Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<ADReward3Config>("Config/ADReward3Config");
            }

            return _instance;
        }

    }
    
    [Header("三选一道具奖励数量 - CityId城市id | PropType道具类型 | Nums道具数量")]
    public List<ADReward3Prop> ADReward3Props;
    
    [Header("三选一稀有道具奖励数量 - CityId城市id | PropType道具类型 | Nums道具数量")]
    public List<ADRareReward3Prop> ADRareReward3Props;

    /// <summary>
    /// Returns null when the city or the prop type has no entry; otherwise a new list, so callers
    /// can change it without touching the asset.
    /// </summary>
    public List<int> GetRareAwardCounts(int ciryId,PropType propType)
    {
        var adRareReward3Prop = GetRareAwardCity(ciryId);
        if (adRareReward3Prop == null)
        {
            return null;
        }

        var adRareReward3PropCounts = adRareReward3Prop.Value.ADRareReward3PropCounts;
        for (int i = 0; i < adRareReward3PropCounts.Count; i++)
        {
            if (adRareReward3PropCounts[i].propType == propType)
            {
                return adRareReward3PropCounts[i].nums.ToList();
            }
        }
        
        return null;
    }
    /// <summary>
    /// Linear search that returns the first entry with a matching cityId, so later duplicates are
    /// never used; null if none match.
    /// </summary>
    public ADRareReward3Prop? GetRareAwardCity(int cityId)
    {
        for (int i = 0; i < ADRareReward3Props.Count; i++)
        {
            if (ADRareReward3Props[i].cityId == cityId)
            {
                return (ADRareReward3Props[i]);
            }
        }
        return null;
    }
    
    public List<int> GetAwardCounts(int ciryId,PropType propType)
    {
        var adReward3Prop = GetAwardCity(ciryId);
        if (adReward3Prop == null)
        {
            return null;
        }

        var adReward3PropCounts = adReward3Prop.Value.ADReward3PropCounts;
        for (int i = 0; i < adReward3PropCounts.Count; i++)
        {
            if (adReward3PropCounts[i].propType == propType)
            {
                return adReward3PropCounts[i].nums.ToList();
            }
        }
        
        return null;
    }

    /// <summary>
    /// Same lookup as GetRareAwardCity, over the normal list.
    /// </summary>
    public ADReward3Prop? GetAwardCity(int cityId)
    {
        for (int i = 0; i < ADReward3Props.Count; i++)
        {
            if (ADReward3Props[i].cityId == cityId)
            {
                return (ADReward3Props[i]);
            }
        }
        return null;
    }
}

#endregion
