/*
 * Serializable shop configuration kept in a ScriptableObject asset: month card and limited-time
 * gift definitions, each with a list of prop awards, plus a few display settings. The asset is
 * loaded from Resources on first access to Instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ShopAward
{
    public PropType propType;
    //数量
    public int count;
    //是否翻倍
    public bool mulCityLv;
}

/// <summary>
/// 商店礼包
/// </summary>
[Serializable]
public class ShopGift : GiftBase
{
    public string name;

    //购买限制1次，0:不限购
    public int buyLimit;
    public string tips;
    //true 关闭状态，优先级大于cityLv
    public bool treasureSys;
    //城市等级开启，0:无需开启
    public int cityLv;
    public string iconName;
}

/// <summary>
/// 月卡
/// </summary>
[Serializable]
public class MonthCard : GiftBase
{
    public int monthCardDay;
    //月卡免费复活次数
    public int freeRebornTimes;
}

/// <summary>
/// 礼包类
/// </summary>
[Serializable]
public class GiftBase
{
    /// <summary>
    /// ShopMgr.BuyGift passes this id to the pay manager as the pay point and to BuyHandle as the
    /// purchase key.
    /// </summary>
    public int id;
    public PayType payType;
    public string price;
    public string oriPrice;

    [Header("道具列表 - PropType道具 | Count数量 | MulCityLv奖励数量乘城市等级")]
    public List<ShopAward> shopAwards;
}


[CreateAssetMenu(fileName = "ShopSettingData", menuName = "PlayerData/Create ShopSettingData", order = 1)]
public class ShopSettingData : ScriptableObject
{
    private static ShopSettingData _instance;

    public static ShopSettingData Instance
    {
        get
        {
            // If no asset exists at Config/ShopSettingData in a Resources folder, Instance returns
            // null and every later access tries the load again.
            if (_instance == null)
            {
                _instance = Resources.Load<ShopSettingData>(@"Config/ShopSettingData");
            }
            return _instance;
        }
    }

    [Header("角色id(留空隐藏)")]
    public int modelId = 1;
    [Header("气泡文字(留空隐藏)")]
    public string tipsTxt = "";

    [Header("月卡配置 - Id礼包id | PayType计费点 | Price价格 | OriPrice原价 | ShopAwards道具列表 | MonthCardDay月卡天数 | FreeRebornTimes免费复活次数")]
    public MonthCard monthCard;

    [Header("                    BuyLimit限购次数 | Tips礼包提示 | TreasureSys要宝箱解锁开启 | CityLv要城市等级开启 | iconName礼包图标")]
    [Header("限时礼包列表 - Id礼包id | PayType计费点 | Price价格 | OriPrice原价 | ShopAwards道具列表 | Name名称")]
    public List<ShopGift> shopSettingStructs = new List<ShopGift>();

    [Header("限时礼包3 增加广告缩短的开宝箱时间-秒")]
    public int reduceAdTimeExtra = 0;

    public int GetReduceADTime()
    {
        return reduceAdTimeExtra;
    }
}
