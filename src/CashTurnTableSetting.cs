/*
 * A config asset, loaded once from Resources, holds two alternating prize lists and the wheel
 * weights. GetCurLoopCashRewardList and GetCurLoopCashReward choose a list by whether the player's
 * LoopTime is even. Lookups by type return a fixed fallback when no entry matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CashTurnTableSetting", menuName = "PlayerData/Create CashTurnTableSetting", order = 1)]
public class CashTurnTableSetting : ScriptableObject
{
    private static CashTurnTableSetting _instance;
    public static CashTurnTableSetting Instance
    {
        get
        {
            if (_instance == null)
            {
                // The asset is loaded on first access and cached. It must exist at
                // Resources/Config/CashTurnTableSetting.
                _instance = Resources.Load<CashTurnTableSetting>("Config/CashTurnTableSetting");
            }
            return _instance;
        }
    }


    public int LotteryTotalCount = 6;
    public int dailyFreeCount;
    public int dailyADCount;

    public List<CashReward> cashRewards = new List<CashReward>();
    public List<CashReward> cashRewards2 = new List<CashReward>();
    
    public List<CashRewardLottery> cashRewardLottery = new List<CashRewardLottery>();
    public List<CashReward> GetCurLoopCashRewardList()
    {
        // An even LoopTime (including 0) selects cashRewards2, an odd one selects cashRewards.
        if (SingletonBase<PlayerCashTurnTableData>.Instance.LoopTime % 2 == 0)
        {
            return cashRewards2;
        }
        return cashRewards;
    }
    public CashReward GetCurLoopCashReward(PropType propType)
    {
        if (SingletonBase<PlayerCashTurnTableData>.Instance.LoopTime % 2 == 0)
        {
            return GetCashReward2(propType);
        }
            
        return GetCashReward(propType);
    }

    /// <summary>
    /// Each entry is copied into a new object, so callers can change pb without touching the asset.
    /// </summary>
    public void GetCashLottery(out List<CashRewardLottery> cashLotteries)
    {
        cashLotteries = new List<CashRewardLottery>();
        for (int i = 0; i < cashRewardLottery.Count; i++)
        {
            CashRewardLottery item = new CashRewardLottery();
            item.propType = cashRewardLottery[i].propType;
            item.pb = cashRewardLottery[i].pb;
            cashLotteries.Add(item);
        }
    }

    private CashReward GetCashReward2(PropType propType)
    {
        for (int i = 0; i < cashRewards2.Count; i++)
        {
            if (cashRewards2[i].propType == propType)
            {
                return cashRewards2[i];
            }
        }
        // An unmatched type falls back to the fourth entry, so the list needs at least four items.
        return cashRewards2[3];
    }

    public int GetCashRewardMaxCount2(PropType propType)
    {
        for (int i = 0; i < cashRewards2.Count; i++)
        {
            if (cashRewards2[i].propType == propType)
            {
                return cashRewards2[i].count;
            }
        }
        return 60;
    }

    private CashReward GetCashReward(PropType propType)
    {
        for (int i = 0; i < cashRewards.Count; i++)
        {
            if (cashRewards[i].propType == propType)
            {
                return cashRewards[i];
            }
        }
        return cashRewards[3];
    }
    
    /// <summary>
    /// This reads only cashRewards, whatever the loop, and returns 60 when no entry matches.
    /// </summary>
    public int GetCashRewardMaxCount(PropType propType)
    {
        for (int i = 0; i < cashRewards.Count; i++)
        {
            if (cashRewards[i].propType == propType)
            {
                return cashRewards[i].count;
            }
        }
        return 60;
    }
}

/// <summary>
/// One wheel entry. pb is the weight OnStartTurn scales and passes to the random draw.
/// </summary>
[Serializable]
public class CashRewardLottery
{
    public PropType propType;
    public float pb;
}
