/*
 * Root object that PlayerShopData saves and loads: month card state plus purchase records keyed by
 * gift id. The constructor makes both non-null for a fresh save.
 */
using System;
using System.Collections.Generic;

public class PlayerShopDataParam
{
    public MonthCardData monthCardDate;
    public Dictionary<int, ShopGiftData> dataDic;

    public PlayerShopDataParam()
    {
        monthCardDate = new MonthCardData();
        dataDic = new Dictionary<int, ShopGiftData>();
    }
}

public class MonthCardData
{
    /// <summary>
    /// 月卡持续时间
    /// </summary>
    public DateTime endDate = DateTime.MinValue;

    /// <summary>
    /// MinValue until the first claim, so the first check finds a different date.
    /// </summary>
    public DateTime lastGetAwardTime = DateTime.MinValue;
    /// <summary>
    /// Free revives left, spent one at a time by PlayerShopData.FreeReborn.
    /// </summary>
    public int freeRebornTime;
}

public class ShopGiftData
{
    /// <summary>
    /// 商品ID
    /// </summary>
    public int id;

    /// <summary>
    /// 礼包购买次数
    /// </summary>
    public int buyTims;
}
