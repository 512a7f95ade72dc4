/*
 * Loads the free-toy config asset from Resources once and answers lookups over two lists: toy
 * entries by type, and lottery prizes. GetFreeToyLottery builds new prize objects copied field by
 * field, so callers can change them without touching the asset's entries. Type lookups return the
 * first matching entry and fall back to fixed defaults.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "FreeToySetting", menuName = "PlayerData/Create FreeToySetting", order = 1)]
public class FreeToySetting : ScriptableObject
{
    private static FreeToySetting _instance;
    public static FreeToySetting Instance
    {
        get
        {
            if (_instance == null)
            {
                // Cached after the first successful load; a null result is retried on the next
                // access.
                _instance = Resources.Load<FreeToySetting>("Config/FreeToySetting");
            }
            return _instance;
        }
    }

    /// <summary>
    /// 免费玩具列表
    /// </summary>
    public List<FreeToy> freeToys = new List<FreeToy>();
    public List<FreeToyLottery> freeToyLottery = new List<FreeToyLottery>();

    public void GetFreeToyLottery(out List<FreeToyLottery> freeToyLotteries)
    {
        // The out list is always created, so with no configured prizes the caller gets an empty
        // list.
        freeToyLotteries = new List<FreeToyLottery>();
        for (int i = 0; i < freeToyLottery.Count; i++)
        {
            FreeToyLottery prize = new FreeToyLottery();
            prize.freeToyType = freeToyLottery[i].freeToyType;
            prize.count = freeToyLottery[i].count;
            prize.pb = freeToyLottery[i].pb;
            prize.icon = freeToyLottery[i].icon;
            freeToyLotteries.Add(prize);
        }
    }

    public FreeToy GetFreeToy(FreeToyType freeToyType)
    {
        for (int i = 0; i < freeToys.Count; i++)
        {
            if (freeToys[i].freeToyType == freeToyType)
            {
                return freeToys[i];
            }
        }
        // An unmatched type falls back to the fourth entry; with fewer than four entries this
        // throws.
        return freeToys[3];
    }

    public int GetFreeToyMaxCount(FreeToyType freeToyType)
    {
        for (int i = 0; i < freeToys.Count; i++)
        {
            if (freeToys[i].freeToyType == freeToyType)
            {
                // The first matching entry's count is the maximum.
                return freeToys[i].count;
            }
        }
        // An unmatched type gets a maximum of 20.
        return 20;
    }
}

[System.Serializable]
public class FreeToy
{
    public FreeToyType freeToyType;
    public string name;
    /// <summary>
    /// The value GetFreeToyMaxCount returns for this type.
    /// </summary>
    public int count;
    public string iconName;
    public string bgName;
    public string titleBg;
}

[System.Serializable]
public class FreeToyLottery
{
    public FreeToyType freeToyType;
    public int count;
    public float pb;
    public string icon;
}
