/*
 * Shop panel that shows a month-card offer and a list of gift rows built from ShopSettingData,
 * using PlayerShopData for the purchase state. Init caches both data sources and subscribes to
 * ShopMgr's onRefresh, so each time that event is raised the month card and gifts are redrawn.
 * Show also redraws them, plays a pop-in tween on the tips bubble, and loads a model when one is
 * configured. The month-card button claims the card's award when the card is active and starts a
 * purchase otherwise.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class ShopPanel : BasePanel
{
    private ShopSettingData shopSettingData;
    private PlayerShopData playerShopData;
    public ShowUIModel showUIModel;
    public TextMeshProUGUI tipsTxt;
    public CanvasGroup tipsCG;

    public RawImage modelImg;
    public TextMeshProUGUI monthCardPrice;
    public TextMeshProUGUI monthCardOriPrice;
    public TextMeshProUGUI monthCardleftTime;
    public GameObject leftTimeGo;
    public GameObject oriPriceGo;
    private UITweenData oriPriceTweenData;

    public Button buyBtn;

    public List<ShopItem> shopItems;
    public override void Init()
    {
        base.Init();
        shopSettingData = ShopSettingData.Instance;
        playerShopData = SingletonBase<PlayerShopData>.Instance;
        oriPriceTweenData = new UITweenData(oriPriceGo.transform);
        MonoSingletonBase<ShopMgr>.Instance.onRefresh += Instance_OnRefresh;
    }

    private void Instance_OnRefresh()
    {
        RefreshMonthCard();
        RefreshGifts();
    }

    private void RefreshMonthCard()
    {
        MonthCardData monthCardDate = playerShopData.playerShopDataParam.monthCardDate;
        // When the card is active, the price label becomes a claim label, the remaining days are
        // shown, and the button is visible only while an award can be claimed.
        if (playerShopData.IsMonthCardActive())
        {
            monthCardPrice.text = "领取";
            // TimeSpan.Days truncates, so an end date 2 days and 20 hours away shows 2 days.
            monthCardleftTime.text = "剩余时间：" + (monthCardDate.endDate - DateTime.Now).Days + "天";
            leftTimeGo.SetActive(true);
            oriPriceGo.SetActive(false);
            buyBtn.gameObject.SetActive(playerShopData.CanGetMonthCardAward());
        }
        else
        {
            monthCardPrice.text = shopSettingData.monthCard.price + "元";
            monthCardOriPrice.text = shopSettingData.monthCard.oriPrice;
            leftTimeGo.SetActive(false);
            // When the card is inactive, the original-price badge starts invisible at triple
            // scale. After a one-second delay it shrinks to 1 over 0.4 s and fades in over 0.55 s,
            // and this replays on every refresh.
            oriPriceGo.GetComponent<CanvasGroup>().alpha = 0;
            oriPriceGo.transform.localScale = Vector2.one * 3;
            oriPriceGo.transform.DOScale(1, 0.4f).SetEase(Ease.InOutCirc).SetDelay(1);
            oriPriceGo.GetComponent<CanvasGroup>().DOFade(1, 0.55f).SetDelay(1);
            buyBtn.gameObject.SetActive(true);
        }
    }
    private void RefreshGifts()
    {
        List<ShopGift> shopSettingStructs = shopSettingData.shopSettingStructs;
        // shopItems must have at least as many rows as there are configured gifts. Rows beyond
        // that are not touched and keep their previous content.
        for (int i = 0; i < shopSettingStructs.Count; i++)
        {
            shopItems[i].SetData(shopSettingStructs[i]);
        }
    }

    public override void Show()
    {
        base.Show();
        CollectInfoEvent.SendEvent(CollectInfoEvent.EventType.UI_Shop);
        tipsCG.alpha = 0;
        tipsCG.transform.localScale = Vector2.zero;
        tipsCG.DOFade(1, 0.2f).SetDelay(0.5f);
        var sequence = DOTween.Sequence();
        // Append returns the sequence, so this SetEase applies to the whole sequence. After 0.5 s
        // the bubble fades in while scaling from 0 up to 1.15 and back down to 1.
        sequence.Append(tipsCG.transform.DOScale(Vector2.one * 1.15f, 0.35f)).SetEase(Ease.OutQuad);
        sequence.Append(tipsCG.transform.DOScale(Vector2.one, 0.12f));
        sequence.SetDelay(0.5f);
        RefreshMonthCard();
        RefreshGifts();
        // A modelId below 1 means no model, and both the model and its RawImage are hidden.
        if (shopSettingData.modelId < 1)
        {
            showUIModel.gameObject.SetActive(false);
            modelImg.gameObject.SetActive(false);
        }
        else
        {
            modelImg.gameObject.SetActive(true);
            showUIModel.gameObject.SetActive(true);
            showUIModel.LoadModel(shopSettingData.modelId, PanelType.ShopPanel);
        }
        // A null or empty tips text hides the bubble's parent object.
        if (!string.IsNullOrEmpty(shopSettingData.tipsTxt))
        {
            tipsTxt.text = shopSettingData.tipsTxt;
            tipsTxt.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            tipsTxt.transform.parent.gameObject.SetActive(false);
        }
    }
    public void OnMonthCardGifBuy()
    {
        if (playerShopData.IsMonthCardActive())
        {
            MonoSingletonBase<ShopMgr>.Instance.GetMonthCardAward();
        }
        else
        {
            MonoSingletonBase<ShopMgr>.Instance.BuyMonthCard();
        }
    }
    public void CloseOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.ButtonClick);
        OnCloseClick();
    }
}
