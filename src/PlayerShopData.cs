/*
 * Loads PlayerShopDataParam from storage, then adds an empty record for every gift configured in
 * ShopSettingData that has no saved entry yet. Purchase counts in those records drive the perks:
 * auto fly, extra treasure slots and shorter treasure ad time. The month card checks below use
 * endDate and lastGetAwardTime. Changes persist only after SaveData.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class PlayerShopData : IJsonData<PlayerShopData>
{

    public PlayerShopDataParam playerShopDataParam;

    public PlayerShopData()
    {
        string data = InitData(nameof(PlayerShopData), isBinary: true);
        playerShopDataParam = JsonConvert.DeserializeObject<PlayerShopDataParam>(data);
        // Must run after deserialization so that newly configured gifts get records alongside the
        // saved ones.
        InitData();
    }

    private void InitData()
    {
        List<ShopGift> giftList = ShopSettingData.Instance.shopSettingStructs;
        for (int i = 0; i < giftList.Count; i++)
        {
            if (!playerShopDataParam.dataDic.ContainsKey(giftList[i].id))
            {
                playerShopDataParam.dataDic.Add(giftList[i].id, new ShopGiftData());
            }
        }
    }

    /// <summary>
    /// Returns null for an id that is neither configured nor bought.
    /// </summary>
    public ShopGiftData GetGiftDate(int id)
    {
        ShopGiftData shopGiftData;
        if (playerShopDataParam.dataDic.TryGetValue(id, out shopGiftData))
        {
            return shopGiftData;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 月卡是否激活
    /// </summary>
    public bool IsMonthCardActive()
    {
        if (playerShopDataParam == null || playerShopDataParam.monthCardDate == null)
        {
            return false;
        }

        // An endDate of MinValue means no card was ever bought; otherwise the card is active until
        // that moment.
        if (playerShopDataParam.monthCardDate.endDate != DateTime.MinValue && DateTime.Now < playerShopDataParam.monthCardDate.endDate)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 领取月卡奖励
    /// </summary>
    public bool GetMonthCardAward()
    {
        if (!IsMonthCardActive()) return false;

        // Records the claim time only; the reward itself is not granted here.
        playerShopDataParam.monthCardDate.lastGetAwardTime = DateTime.Now;

        return true;
    }

    /// <summary>
    /// 月卡是否可领取
    /// </summary>
    public bool CanGetMonthCardAward()
    {
        if (!IsMonthCardActive())
        {
            return false;
        }
        if (playerShopDataParam.monthCardDate.lastGetAwardTime.Date.Equals(DateTime.Now.Date))
        {
            return false;
        }
        // 当前时间小于上次领取时间，说明：手机改过时间
        if (DateTime.Now.Date < playerShopDataParam.monthCardDate.lastGetAwardTime.Date)
        {
            return false;
        }
        return true;
    }



    public int GetFreeRebornTimes()
    {
        return playerShopDataParam.monthCardDate.freeRebornTime;
    }

    public bool FreeReborn()
    {
        // Refuses at zero or below, so the count never goes negative from here.
        if (playerShopDataParam.monthCardDate.freeRebornTime < 1) return false;
        playerShopDataParam.monthCardDate.freeRebornTime--;
        return true;
    }

    /// <summary>
    /// 是否是自动飞过
    /// </summary>
    public bool IsAutoFly()
    {
        ShopGiftData shopGiftData = GetGiftDate((int)EShopGiftEnum.Giftpack_Autoskip);
        // Any purchase count above zero enables auto fly.
        if (shopGiftData != null && shopGiftData.buyTims > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 可以同时挖开的宝箱
    /// </summary>
    public int TreasureOpenCount()
    {
        ShopGiftData shopGiftData = GetGiftDate((int)EShopGiftEnum.Giftpack_TreasureIncrease);
        if (shopGiftData != null)
        {
            // Each purchase adds one slot, capped at three: five purchases still give 3.
            return UnityEngine.Mathf.Clamp(shopGiftData.buyTims, 0, 3);
        }
        return 0;
    }

    public void BuyHandle(int id)
    {
        // Increments a known record, or creates one with this id and a count of 1.
        if (playerShopDataParam.dataDic.TryGetValue(id, out var shopGiftData))
        {
           playerShopDataParam.dataDic[id].buyTims++;
        }
        else
        {
            shopGiftData = new ShopGiftData();
            shopGiftData.id = id;
            shopGiftData.buyTims = 1;
            playerShopDataParam.dataDic.Add(id, shopGiftData);
        }
    }


    public int GetTreasureADReduceTime()
    {
        ShopGiftData shopGiftData = GetGiftDate((int)EShopGiftEnum.Treasure_FastTime);
        if (shopGiftData != null && shopGiftData.buyTims > 0)
        {
            // The reduction is a flat value from TreasureSetting once the gift has been bought at
            // least once; otherwise it is 0.
            return TreasureSetting.Instance.adReduceTime;
        }
        return 0;
    }


    public void SaveData()
    {
        SaveData(JsonConvert.SerializeObject(playerShopDataParam));
    }

}
