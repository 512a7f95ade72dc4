/*
 * One gift row in the shop. SetData copies a ShopGift's name, tips, price and icon onto the row
 * and shows one reward slot per award. The buy button passes the stored gift to ShopMgr.BuyGift,
 * so SetData must run before OnBuyClick.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static AdManager;

public class ShopItem : MonoBehaviour
{
    public TextMeshProUGUI titleTxt;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI tipsTxt;
    public TextMeshProUGUI buyTxt;
    public TextMeshProUGUI oriPriceTxt;
    public List<RewardItem> rewardItems;
    public Button buyBtn;
    public GameObject buyLimitGo;
    public Image giftImg;
    private ShopGift shopSettingStruct;
    private ShopGiftData shopGiftData;

    public void SetData(ShopGift shopSettingStruct)
    {
        this.shopSettingStruct = shopSettingStruct;
        shopGiftData = SingletonBase<PlayerShopData>.Instance.GetGiftDate(shopSettingStruct.id);
        titleTxt.text = shopSettingStruct.name;
        nameTxt.text = shopSettingStruct.name;
        tipsTxt.text = shopSettingStruct.tips;
        buyTxt.text = shopSettingStruct.price + "元";
        giftImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, shopSettingStruct.iconName);
        giftImg.SetNativeSize();
        // The original-price label may be unassigned, so it is only filled when present.
        if (oriPriceTxt != null)
        {
            oriPriceTxt.text = shopSettingStruct.oriPrice;
        }
        // Only a buyLimit of 0 changes the limit marker and the buy button. Any other value leaves
        // both as they were.
        if (shopSettingStruct.buyLimit == 0)
        {
            buyLimitGo.SetActive(false);
            buyBtn.gameObject.SetActive(true);
        }
        int awardCount = shopSettingStruct.shopAwards.Count;
        // Slots beyond the award count are hidden. With 3 awards and 5 slots, slots 0-2 are filled
        // and slots 3-4 are hidden. Awards beyond the slot count are not shown.
        for (int i = 0; i < rewardItems.Count; i++)
        {
            if (i < awardCount)
            {
                rewardItems[i].Init((int)shopSettingStruct.shopAwards[i].propType, shopSettingStruct.shopAwards[i].count, PanelType.ShopPanel);
                rewardItems[i].gameObject.SetActive(true);
            }
            else
            {
                rewardItems[i].gameObject.SetActive(false);
            }
        }
    }
    public void OnBuyClick()
    {
        MonoSingletonBase<ShopMgr>.Instance.BuyGift(shopSettingStruct);
    }
}
