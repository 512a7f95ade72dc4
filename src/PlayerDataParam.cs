using System;
using System.Collections.Generic;

/// <summary>
/// Everything PlayerData saves. The defaults are a new player's: no props, city 0, role 1.
/// </summary>
public class PlayerDataParam
{
    /// <summary>
    /// Prop counts by (int)PropType.
    /// </summary>
    public Dictionary<int, int> propDic = new Dictionary<int, int>();

    public int curCityIndex;
    public int maxCityIndex;
    public int curRoleId = 1;
    public int roleEffectLevel;
    public string nickName = "";

    public int scoreRecord;
    public int gameCount;
    public int hitMonster;
    public int skyCount;
    public int skyGameCount;
    public int doorCount;
    public int packetCount;
    public int level_CheckRewardSucceed;
    public int videoFinishMainTask;
    public int videoGetAchievementAward;
    public int videoMatUpgradeBuilding;

    /// <summary>
    /// A new save counts as just quit, so the first start gives no offline reward.
    /// </summary>
    public DateTime lastQuitTime = DateTime.Now;
    public DateTime lastSceneVideoADTime = DateTime.MinValue;

    public PlayerADInfo adInfo = new PlayerADInfo();
    public PlayerCityInfo cityInfo = new PlayerCityInfo();
    public PlayerRebornInfo rebornInfo = new PlayerRebornInfo();
}

/// <summary>
/// Video and ad-panel counters.
/// </summary>
public class PlayerADInfo
{
    /// <summary>
    /// The day the resource video counts below belong to.
    /// </summary>
    public DateTime lastLoginTime = DateTime.MinValue;
    public int VideoGetEnergy;
    public int VideoGetCrystal;
    public int VideoGetJewel;
    public int VideoTreasureBuy;
    public int AD_IWantAll_Show;
    public int AD_THREEtoONEpanel_Show;
}

public class PlayerCityInfo
{
    /// <summary>
    /// One entry per city, by city index.
    /// </summary>
    public List<PlayerCityItem> CityList = new List<PlayerCityItem>();
}

public class PlayerCityItem
{
    /// <summary>
    /// Sum of this city's building levels.
    /// </summary>
    public int totalLevel;
    public List<int> buildingLevels = new List<int>();
}

/// <summary>
/// Jewel revives: the price grows with the days played and with the revives bought today.
/// </summary>
public class PlayerRebornInfo
{
    /// <summary>
    /// Days on which the game was played.
    /// </summary>
    public int loginTime;
    /// <summary>
    /// Revives paid for today.
    /// </summary>
    public int costRebornTime;
    public DateTime lastLoginDay = DateTime.MinValue;

    /// <summary>
    /// On the first check of a new day: one more login day, and today's paid revives start at 0.
    /// </summary>
    public void CheckNewDay()
    {
        if (lastLoginDay.Date != DateTime.Now.Date)
        {
            lastLoginDay = DateTime.Now.Date;
            loginTime++;
            costRebornTime = 0;
        }
    }
}
