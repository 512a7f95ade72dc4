/*
 * Handles shop purchases and month-card rewards using the player's shop data and the shop settings
 * asset. Init must run first to cache both. Purchases go through the pay manager, and their
 * callbacks grant props, show the reward panel and update the shop data. Shop data is saved when
 * the app pauses or quits.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using PayBuild;

public class ShopMgr : MonoSingletonBase<ShopMgr>
{
    private PlayerShopData playerShopData;
    private PlayerShopDataParam playerShopDataParam;

    private ShopSettingData shopSettingData;

    public delegate void OnRefresh();



    public event OnRefresh onRefresh;


    public override void Init()
    {
        playerShopData = SingletonBase<PlayerShopData>.Instance;
        playerShopDataParam = playerShopData.playerShopDataParam;
        shopSettingData = ShopSettingData.Instance;
    }
    #region 月卡
    public void GetMonthCardAward()
    {
        // Nothing happens when GetMonthCardAward returns false. The free reborn count is set to
        // the configured value, not added to it.
        if (playerShopData.GetMonthCardAward())
        {
            playerShopDataParam.monthCardDate.freeRebornTime = shopSettingData.monthCard.freeRebornTimes;
            List<ShopAward> shopAwards = shopSettingData.monthCard.shopAwards;
            // The two arrays are parallel: entry l of count belongs to entry l of propType.
            int[] propType = shopAwards.Select(x => (int)x.propType).ToArray();
            int[] count = shopAwards.Select(x => x.count).ToArray();
            //显示奖励面板
            RewardPanel.Instance.InitData(propType, count);
            UIManager.Instance.ShowPanel(PanelType.RewardPanel);

            //增加道具
            for (int l = 0; l < propType.Length; l++)
            {
                PropType enumPropType = (PropType) propType[l];
                SingletonBase<PlayerData>.Instance.AddPropNum(enumPropType, count[l]);
            }

            CallRefresh();
        }
    }

    public void BuyMonthCard()
    {
        // Pay point 1. When its callback runs, the end date becomes 30 days from that moment,
        // replacing any earlier end date instead of extending it.
        PayBuildPayManage.Instance.Pay(1, result =>
        {
            playerShopDataParam.monthCardDate.endDate = DateTime.Now.AddDays(30);
            CallRefresh();
        });
    }
    #endregion

    #region Gift

    public void BuyGift(ShopGift shopSettingStruct)
    {
        // The gift id is passed as the pay point. On callback the awards are granted and BuyHandle
        // records the purchase; onRefresh is not raised here.
        PayBuildPayManage.Instance.Pay(shopSettingStruct.id, result =>
        {
            //奖励面板
            List<ShopAward> shopAwards = shopSettingStruct.shopAwards;
            int[] propType = shopAwards.Select(x => (int)x.propType).ToArray();
            int[] count = shopAwards.Select(x => x.count).ToArray();

            RewardPanel.Instance.InitData(propType, count);
            UIManager.Instance.ShowPanel(PanelType.RewardPanel);
            for (int l = 0; l < propType.Length; l++)
            {
                PropType enumPropType = (PropType)propType[l];
                SingletonBase<PlayerData>.Instance.AddPropNum(enumPropType, count[l]);
            }
            
            playerShopData.BuyHandle(shopSettingStruct.id);
        });
    }

    #endregion

    #region 回调
    void CallRefresh()
    {
        // onRefresh is null when no one has subscribed.
        if (onRefresh != null)
        {
            onRefresh();
        }
    }
    #endregion

    private void OnApplicationPause(bool isPause)
    {
        try
        {
            // Saves only when the app goes into the background; exceptions are logged so they do
            // not leave the Unity callback.
            if (isPause)
            {
                SingletonBase<PlayerShopData>.Instance.SaveData();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    private void OnApplicationQuit()
    {
        try
        {
            SingletonBase<PlayerShopData>.Instance.SaveData();
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
}
