/*
 * Holds the chest configuration as a ScriptableObject asset loaded lazily from Resources: the slot
 * count, the ad time cut, and one entry per chest item id. Lookups scan the list for the first
 * matching itemId. TreasureSettingStruct resolves reward amounts per city and prop, and turns the
 * unlock duration into hours or display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreasureSetting : ScriptableObject
{
    private static TreasureSetting _instance;

    public static TreasureSetting Instance
    {
        get
        {
            // The asset is cached after the first load. If the asset is not found, Resources.Load
            // returns null and the load is retried on the next access.
            if (_instance == null)
            {
                _instance = Resources.Load<TreasureSetting>("Config/TreasureSetting");
            }
            return _instance;
        }
    }

    [Header("MaxTreasureCount宝箱数量 | AdReduceTime广告减少秒 | hitMonster打怪数量获得宝箱")]
    public int maxTreasureCount = 4;
    public int adReduceTime = 3600;
    public int hitMonster = 50;

    public Dictionary<System.Object, System.Boolean> _editorTreasureSettingListItemStates = new Dictionary<System.Object, System.Boolean>();
    [Header("宝箱配置列表 - ItemId宝箱id | OpenNowCost立即打开花费 | BuyCost购买花费 | RemainingTime解锁时间秒")]
    public List<TreasureSettingStruct> TreasureSettingList = new List<TreasureSettingStruct>();

    /// <summary>
    /// 获取宝箱配置
    /// </summary>
    public TreasureSettingStruct GetTreasureSetting(int itemId)
    {
        // Returns the first entry with a matching itemId, or null if none matches.
        foreach (var item in TreasureSettingList)
        {
            if (item.itemId == itemId)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取宝箱解锁时间
    /// </summary>
    public int GetTreasureRemainingTime(int itemId)
    {
        // Returns 0 for an unknown id. In UpdateState that makes the time left negative, so such a
        // chest goes straight to Get.
        foreach (var item in TreasureSettingList)
        {
            if (item.itemId == itemId)
            {
                return item.remainingTime;
            }
        }
        return 0;
    }
}

[Serializable]
public class TreasureSettingStruct
{
    public int itemId;
    public string treasureName;
    public string treasureIcon;
    public int openNowCost;
    public int buyCost;
    public int remainingTime;
    [Header("道具概率组合 - Pb概率 | PropTypes道具组合列表")]
    public List<TreasureAward> treasureAwards;
    [Header("城市道具奖励数量 - CityId城市id | PropType道具类型 | Nums道具数量")]
    public List<TreasureAwardCity> treasureAwardCity;

    /// <summary>
    /// 获取某一位置的道具获得情况
    /// </summary>
    public List<TreasureAwardCount> GetAwardCountList(int city)
    {
        // TreasureAwardCity is a struct, so it is wrapped as nullable to signal a missing city.
        TreasureAwardCity? treasureAwardCity = GetTreasureAwardCity(city);
        if (treasureAwardCity == null)
        {
            return null;
        }
        return treasureAwardCity.Value.treasureAwards;
    }

    /// <summary>
    /// 获取某一位置的某一个道具的可能道具列表
    /// </summary>
    public List<int> GetAwardCounts(int ciryId, PropType propType)
    {
        TreasureAwardCity? treasureAwardCity = GetTreasureAwardCity(ciryId);
        if (treasureAwardCity == null)
        {
            return null;
        }
        List<TreasureAwardCount> awards = treasureAwardCity.Value.treasureAwards;
        for (int i = 0; i < awards.Count; i++)
        {
            if (awards[i].propType == propType)
            {
                // ToList returns a new list, so callers cannot change the configured nums through
                // it.
                return awards[i].nums.ToList();
            }
        }
        return null;
    }

    public TreasureAwardCity? GetTreasureAwardCity(int cityId)
    {
        for (int i = 0; i < treasureAwardCity.Count; i++)
        {
            if (treasureAwardCity[i].cityId == cityId)
            {
                return treasureAwardCity[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取解锁时间，返回小时数
    /// </summary>
    public int GetUnlockHour()
    {
        // Integer division truncates, so 5400 seconds gives 1.
        return remainingTime / 3600;
    }

    /// <summary>
    /// 获取解锁时间，返回文字
    /// </summary>
    public string GetUnlockTime()
    {
        // 1800 seconds gives "30分钟" and 5400 seconds gives "1小时", both truncated.
        if (remainingTime < 3600) //小于一小时
        {
            return string.Format("{0}分钟", (remainingTime / 60).ToString());
        }
        else
        {
            return string.Format("{0}小时", (remainingTime / 3600).ToString());
        }
    }
}
