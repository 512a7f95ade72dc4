using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Cash turntable: today's spins and chests, this week's reward progress per PropType, the
/// record of rewards won, and the ad counters that lead to the turntable.
/// </summary>
public class PlayerCashTurnTableData : IJsonData<PlayerCashTurnTableData>
{
    public CashTurnTableDataParam cashTurnTableData;

    public PlayerCashTurnTableData()
    {
        string data = InitData(nameof(PlayerCashTurnTableData), isBinary: true);
        cashTurnTableData = JsonConvert.DeserializeObject<CashTurnTableDataParam>(data);
    }

    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(cashTurnTableData));
    }

    /// <summary>
    /// The day the daily counters belong to.
    /// </summary>
    public DateTime CleanDay
    {
        get { return cashTurnTableData.cleanDay; }
        set { cashTurnTableData.cleanDay = value; }
    }

    /// <summary>
    /// Start of the current weekly round; the round shown runs CleanWeek to CleanWeek + 7 days.
    /// </summary>
    public DateTime CleanWeek
    {
        get { return cashTurnTableData.cleanWeek; }
        set { cashTurnTableData.cleanWeek = value; }
    }

    /// <summary>
    /// Weekly rounds played: odd rounds use CashTurnTableSetting.cashRewards, even ones cashRewards2.
    /// </summary>
    public int LoopTime
    {
        get { return cashTurnTableData.loopTime; }
        set { cashTurnTableData.loopTime = value; }
    }

    /// <summary>
    /// Spins allowed today (the setting's daily count, plus ad extras).
    /// </summary>
    public int LotteryTotalCount
    {
        get { return cashTurnTableData.lotteryTotalCount; }
        set { cashTurnTableData.lotteryTotalCount = value; }
    }

    /// <summary>
    /// Spins made today.
    /// </summary>
    public int UselotteryCount
    {
        get { return cashTurnTableData.uselotteryCount; }
        set { cashTurnTableData.uselotteryCount = value; }
    }

    public bool IsOpenBox1
    {
        get { return cashTurnTableData.isOpenBox1; }
        set { cashTurnTableData.isOpenBox1 = value; }
    }

    public bool IsOpenBox2
    {
        get { return cashTurnTableData.isOpenBox2; }
        set { cashTurnTableData.isOpenBox2 = value; }
    }

    /// <summary>
    /// Reward videos watched today; the first five lead to the lucky reward panel.
    /// </summary>
    public int WatchAdCount
    {
        get { return cashTurnTableData.watchAdCount; }
        set { cashTurnTableData.watchAdCount = value; }
    }

    /// <summary>
    /// Runs ended today; the first five lead to the lucky reward panel.
    /// </summary>
    public int GameEndCount
    {
        get { return cashTurnTableData.gameEndCount; }
        set { cashTurnTableData.gameEndCount = value; }
    }

    public int AdLuckyAward
    {
        get { return cashTurnTableData.adLuckyAward; }
        set { cashTurnTableData.adLuckyAward = value; }
    }

    public int AdLuckyDraw
    {
        get { return cashTurnTableData.adLuckyDraw; }
        set { cashTurnTableData.adLuckyDraw = value; }
    }

    public int Ui_Turntable_CloseCount
    {
        get { return cashTurnTableData.ui_Turntable_CloseCount; }
        set { cashTurnTableData.ui_Turntable_CloseCount = value; }
    }

    /// <summary>
    /// A new day: spins, chests and the daily ad and run counters start again.
    /// </summary>
    public void DailyCleanData()
    {
        CleanDay = DateTime.Now;
        UselotteryCount = 0;
        LotteryTotalCount = CashTurnTableSetting.Instance.LotteryTotalCount;
        IsOpenBox1 = false;
        IsOpenBox2 = false;
        WatchAdCount = 0;
        GameEndCount = 0;
    }

    /// <summary>
    /// A new weekly round (CleanWeek was already moved on by the caller): the reward progress
    /// starts again with the other reward list.
    /// </summary>
    public void WeekCleanData()
    {
        LoopTime++;
        cashTurnTableData.rewardProgressDic.Clear();
    }

    public int GetRewardProgressCount(PropType propType)
    {
        int count;
        cashTurnTableData.rewardProgressDic.TryGetValue(propType, out count);
        return count;
    }

    /// <summary>
    /// Adds reward pieces and records the win, newest first.
    /// </summary>
    public void AddRewardProgressCount(PropType propType, int value)
    {
        cashTurnTableData.rewardProgressDic[propType] = GetRewardProgressCount(propType) + value;
        cashTurnTableData.rewardRecords.Insert(0, new RewardRecord() { propType = propType, count = value, time = DateTime.Now });
    }

    public List<RewardRecord> GetRewardRecords()
    {
        return cashTurnTableData.rewardRecords;
    }
}

/// <summary>
/// A new save starts its first round today with the full daily spins.
/// </summary>
public class CashTurnTableDataParam
{
    public DateTime cleanDay = DateTime.Now;
    public DateTime cleanWeek = DateTime.Now.Date;
    public int loopTime = 1;
    public int lotteryTotalCount = CashTurnTableSetting.Instance.LotteryTotalCount;
    public int uselotteryCount;
    public bool isOpenBox1;
    public bool isOpenBox2;
    public int watchAdCount;
    public int gameEndCount;
    public int adLuckyAward;
    public int adLuckyDraw;
    public int ui_Turntable_CloseCount;
    public Dictionary<PropType, int> rewardProgressDic = new Dictionary<PropType, int>();
    public List<RewardRecord> rewardRecords = new List<RewardRecord>();
}

/// <summary>
/// One cash turntable win.
/// </summary>
public class RewardRecord
{
    public PropType propType;
    public int count;
    public DateTime time;
}
