/*
 * Saved treasure state: an accumulated time and one TreasureDataInfo per slot. The ad flags and
 * the countdown seconds are marked JsonIgnore, so they are not saved and start at their defaults
 * after each load.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class TreasureDataParam 
{
    public int accruingTime;
    public List<TreasureDataInfo> treasureDataParams = new List<TreasureDataInfo>();
}

public class TreasureDataInfo
{
    public int index;
    public int itemId;
    public TreasureState state;
    public DateTime remainingTime;
    public bool natureUnlock;

    [JsonIgnore]
    public float totalRemainingTime;
    [JsonIgnore]
    public bool unlockAd = false;
    [JsonIgnore]
    public bool buyAd = false;
    [JsonIgnore]
    public bool getAd = false;

    /// <summary>
    /// Clears the three ad flags and natureUnlock; index, itemId, state and remainingTime are
    /// untouched.
    /// </summary>
    public void Init()
    {
        unlockAd = false;
        buyAd = false;
        getAd = false;
        natureUnlock = false;
    }

    public string GetCountDownTimeStr()
    {
        // Drops any fraction of a second. 3725 seconds gives 1 hour, 2 minutes and 5 seconds, or
        // "01:02:05".
        int seconds = (int)totalRemainingTime;
        // 计算小时、分钟和秒
        int hours = seconds / 3600;
        // Hours do not wrap at 24, so 360000 seconds gives "100:00:00".
        int minutes = (seconds % 3600) / 60;
        int remainingSeconds = (seconds % 3600) % 60;

        // 格式化时间字符串
        string endTimeH = hours.ToString().PadLeft(2, '0');
        string endTimeM = minutes.ToString().PadLeft(2, '0');
        string endTimeS = remainingSeconds.ToString().PadLeft(2, '0');

        return $"{endTimeH}:{endTimeM}:{endTimeS}";
    }
}
