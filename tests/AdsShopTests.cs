/*
 * Drives the game through scripts passed to Game.Play and checks three things: the ad-paid
 * currency videos, the in-run reward offers and the shop's orders. Each test runs inside
 * Isolated.Run. Tests that need a later start pass one folder from Isolated.NewSaveDir to two
 * runs, and the first run writes its saves for the second to read. The assertions check the
 * returned text and then the singletons' state after play. In that text, screen dumps open with
 * '== ' and a panel name, and events show as [ad], [click] and [pay] lines. Scripts wait some
 * frames before each click so the panel has opened, and take a screen wherever its text is
 * checked.
 */
using System;
using PayBuild;
using UnityEngine;
using Xunit;

public class AdsShopTests
{
    // A currency button opens the tips panel; a watched video adds the amount of the highest city.
    [Fact]
    public void AVideoFromTheTopBarAddsTheCityAmount()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // With MaxCityIndex 1, both the tips text and the grant are 20 jewels, and the jewel
            // count starts at 0, so the one video alone makes the total 20.
            SingletonBase<PlayerData>.Instance.MaxCityIndex = 1;
            // The first screen captures the open tips panel. The second, taken five frames after
            // the ad click, captures the top bar with the new count.
            string output = Game.Play("frames 90\nclick TopPage.JewelOnClick\nframes 20\nscreen\nclick TipsPanel.OnAdClick\nframes 5\nscreen\n");
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("AdTipsTxt: 奥特宝石x20", output);
            Assert.Contains("[ad] video VideoGetJewel", output);
            Assert.Contains("jewelText: 20", output);
            Assert.Equal(20, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel));
            // The per-day counter records the one video watched through the tips panel.
            Assert.Equal(1, SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetJewel);
        });
    }

    // The currency videos' limits: five energy videos a day, then noAdGo until the next day's start; the floating packet
    // gives 60 + 10 × city twice, then hides.
    [Fact]
    public void CurrencyVideosStopAtTheirLimits()
    {
        // Both runs use this folder, so the second start reads the ad counters and login time that
        // the first run saved.
        string dir = Isolated.NewSaveDir();
        Isolated.Run(() =>
        {
            Game.Returning();
            // Each reward shows over the tips panel, which closes when the reward is closed.
            string reward = "frames 20\nclick RewardPanel.CloseOnClick\nframes 30\nclick GetRollChangePanel.OnCloseClick\nframes 30\n";
            // One watch opens the energy tips, dumps it, plays the video and closes the reward and
            // the tips panel that follow.
            string watch = "click TopPage.EnergyOnClick\nframes 20\nscreen\nclick TipsPanel.OnAdClick\n" + reward;
            string packet = "click PacketManager.PacketOnClick\n" + reward;
            // Five watches reach the limit. The sixth opening is dumped, its ad click is reported
            // hidden and the panel is closed. Then come three packet clicks: two pay out and the
            // third finds no packet.
            string output = Game.Play("frames 90\n" + watch + watch + watch + watch + watch + "click TopPage.EnergyOnClick\nframes 20\nscreen\n"
                + "click TipsPanel.OnAdClick\nclick TipsPanel.OnCloseClick\nframes 20\n" + packet + packet + "click PacketManager.PacketOnClick\n");
            Assert.Contains("AdTipsTxt: 能量币x100", output);
            // LastIndexOf finds the sixth tips dump; the limit text appears only there, not in the
            // five earlier dumps.
            Assert.Contains("今日观看次数已达上限", output.Substring(output.LastIndexOf("== TipsPanel")));
            Assert.DoesNotContain("今日观看次数已达上限", output.Substring(0, output.LastIndexOf("== TipsPanel")));
            // Five videos at 100 each make 500 from a start of 0.
            Assert.Equal(500, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy));
            Assert.Equal(5, SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetEnergy);
            Assert.True(TipsPanel.Instance.noAdGo.activeSelf);
            Assert.False(TipsPanel.Instance.adGo.activeSelf);
            Assert.Contains("[click] TipsPanel.OnAdClick is hidden", output);

            // Two packets at 60 each make 120, which fits 60 + 10 × city with a city term of 0
            // here.
            Assert.Equal(120, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Crystal));
            Assert.Contains("[click] not found: PacketManager.PacketOnClick", output);

            // The last start was yesterday.
            SingletonBase<PlayerData>.Instance.playerData.adInfo.lastLoginTime = DateTime.Now.AddDays(-1);
            // The changed login time only reaches the second run through this save.
            SingletonBase<PlayerData>.Instance.SaveData();
        }, dir);
        Isolated.Run(() =>
        {
            Game.Returning();
            // A single opening of the energy tips is enough to see the counter reset by the new
            // day.
            string output = Game.Play("frames 90\nclick TopPage.EnergyOnClick\nframes 20\nscreen\n");
            Assert.Contains("AdTipsTxt: 能量币x100", output);
            Assert.DoesNotContain("今日观看次数已达上限", output);
            // The ad button is back, and noAdGo no longer replaces it.
            Assert.True(TipsPanel.Instance.adGo.activeSelf);
        }, dir);
    }

    // A run opens the pick-of-two offer (Magnet first every fifth game), then each checkpoint opens the
    // pick-of-three, whose second slot adds ADReward3Config's amount for the city.
    [Fact]
    public void ARunOffersRewardsAtTheStartAndAtACheckpoint()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // With four games counted, the run started below is the fifth, which sets the first
            // slot the offer assertions expect.
            SingletonBase<PlayerData>.Instance.GameCount = 4;
            // The script starts a run, takes the pick-of-two's first reward and closes its reward
            // panel. It then jumps to the checkpoint and takes the pick-of-three's second slot,
            // dumping the screen before and after.
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\nscreen\nclick ADReward2Panel.OnReward1Click 1\nframes 10\nclick RewardPanel.CloseOnClick\n"
                + JumpToTheCheckpoint + "screen\nclick ADReward3Panel.OnReward2Click 1\nframes 20\nscreen\nclick RewardPanel.CloseOnClick\nframes 20\n");
            Assert.DoesNotContain("Exception", output);
            // In both offers tipsTxt is empty and the first slot shows the same description.
            Assert.Contains("== ADReward2Panel\n  tipsTxt: \n  desc1Txt: 吸附周围能量币", output);
            Assert.Contains("== ADReward3Panel\n  tipsTxt: \n  desc1Txt: 吸附周围能量币", output);
            // The second slot may show either Crystal or Energy, so the test reads which one from
            // the dump. It then takes the first entry of GetAwardCounts(1, slot2) as the amount to
            // expect.
            PropType slot2 = output.Contains("desc2Txt: 星石x") ? PropType.Crystal : PropType.Energy;
            int amount = ADReward3Config.Instance.GetAwardCounts(1, slot2)[0];
            Assert.Contains("desc2Txt: " + (slot2 == PropType.Crystal ? "星石x" : "能量币x") + amount, output);
            // Searching only after the last OnReward2Click line keeps the pick-of-two's earlier
            // reward panel, which also has a RewardItem0, out of the match.
            Assert.Contains("RewardItem0/countText: " + amount, output.Substring(output.LastIndexOf("OnReward2Click")));
            Assert.Equal(amount, SingletonBase<PlayerData>.Instance.GetPropNum(slot2));
            // One checkpoint has been passed, and closing the reward panel leaves the run
            // unpaused.
            Assert.Equal(1, SingletonBase<GameData>.Instance.GoThroughCheckPoint);
            Assert.False(SingletonBase<GameData>.Instance.IsPause);
        });
    }

    /// <summary>The first section has a jump obstacle before its checkpoint: the run jumps it and reaches the checkpoint.</summary>
    private const string JumpToTheCheckpoint = "frames 190\nswipe up\nframes 600\n";

    // A video that fails gives nothing: the tips panel closes; in a run the offers close and the run goes on.
    [Fact]
    public void AFailedVideoGivesNothingAndTheRunResumes()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // The leading ads close comes before three video attempts: the jewel video from home,
            // the pick-of-two's video in a run, and the pick-of-three's second video after the
            // checkpoint. All three are logged, and no currency arrives from any of them.
            string output = Game.Play("ads close\nframes 90\nclick TopPage.JewelOnClick\nframes 20\nclick TipsPanel.OnAdClick\nframes 20\nscreen\n"
                + "click MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.VideoGetClick\nframes 1\n" + JumpToTheCheckpoint
                + "screen\nclick ADReward3Panel.OnVideoGet2Click\nframes 20\nscreen\n");
            Assert.Contains("[ad] video VideoGetJewel", output);
            Assert.Contains("[ad] video VideoIWantAll", output);
            Assert.Contains("[ad] video VideoDoubleCoin", output);
            // No dump ever shows the tips panel or the pick-of-two, because each closes when its
            // video fails.
            Assert.DoesNotContain("== TipsPanel", output);
            Assert.DoesNotContain("== ADReward2Panel", output);
            Assert.Contains("== ADReward3Panel", output);
            // The pick-of-three is dumped before its video, but no dump after VideoDoubleCoin
            // shows it, and no reward panel ever appears.
            Assert.DoesNotContain("== ADReward3Panel", output.Substring(output.LastIndexOf("VideoDoubleCoin")));
            Assert.DoesNotContain("== RewardPanel", output);
            Assert.Equal(0, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel));
            Assert.Equal(0, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Crystal));
            Assert.Equal(0, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy));
            Assert.Equal(0, SingletonBase<PlayerData>.Instance.playerData.adInfo.VideoGetJewel);
            // With the offers closed, the run is unpaused and still going.
            Assert.False(SingletonBase<GameData>.Instance.IsPause);
            Assert.True(SingletonBase<GameData>.Instance.IsRunning);
        });
    }

    // Through the start, the shop shows the month card and every gift; buying sends unpaid orders and grants nothing.
    [Fact]
    public void TheShopSellsButAnUnpaidOrderGrantsNothing()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // ShopItem[1] clicks the second listed item. The month card and that item send the
            // orders logged as 1 and 3, and gift 3 is checked below.
            string output = Game.Play("frames 90\nclick TopPage.ShopOnClick\nframes 90\nscreen\n"
                + "click ShopPanel.OnMonthCardGifBuy\nclick ShopItem[1].OnBuyClick\nframes 30\nscreen\n");
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("BuyBtn/MonthCardPrice: 30元", output);
            Assert.Contains("ShopItem0/titleTxt: 自动飞行礼包", output);
            Assert.Contains("ShopItem1/buyTxt: 12元", output);
            Assert.Contains("ShopItem2/titleTxt: 宝箱加速礼包", output);
            Assert.Contains("[pay] order 1 sent, unpaid", output);
            Assert.Contains("[pay] order 3 sent, unpaid", output);
            Assert.DoesNotContain("== RewardPanel", output);
            PlayerShopData shop = SingletonBase<PlayerShopData>.Instance;
            Assert.False(shop.IsMonthCardActive());
            // Sending the order does not count a purchase of gift 3.
            Assert.Equal(0, shop.GetGiftDate(3).buyTims);
            Assert.Equal(0, shop.TreasureOpenCount());
            Assert.Equal(0, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel));
            // Both orders stay in unpaidOrders, because nothing in this test completes them.
            Assert.Equal(2, PayBuildPayManage.Instance.unpaidOrders.Count);
        });
    }

    // With the order completed by the test itself, the gift's awards and effect arrive and the card runs 30 days;
    // on the next start (a day after the last claim) the card's claim pays once and its button hides.
    [Fact]
    public void ACompletedOrderGrantsTheGiftAndTheMonthCard()
    {
        // The second run reads the month card's dates and the currencies from this folder.
        string dir = Isolated.NewSaveDir();
        Isolated.Run(() =>
        {
            Game.Returning();
            // The bare ShopItem click is the first item, the auto-fly gift, whose order 2 is
            // completed next. The month card's order is 1.
            Game.Play("frames 90\nclick TopPage.ShopOnClick\nframes 30\nclick ShopPanel.OnMonthCardGifBuy\nclick ShopItem.OnBuyClick\nframes 5\n");
            PlayerShopData shop = SingletonBase<PlayerShopData>.Instance;
            // Completing order 2 alone brings the gift's 10 jewels and its auto-fly effect.
            Assert.True(PayBuildPayManage.Instance.CompleteOrderForTest(2));
            Assert.Equal(10, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel));
            Assert.True(shop.IsAutoFly());
            Assert.True(PayBuildPayManage.Instance.CompleteOrderForTest(1));
            // The card ends 30 days after completion; the range from 29.99 to 30 allows about 14
            // minutes for the time the run takes.
            Assert.InRange((shop.playerShopDataParam.monthCardDate.endDate - DateTime.Now).TotalDays, 29.99, 30);
            // Right after activation, the card's button shows the claim label.
            Assert.Equal("领取", GameObject.Find("ShopPanel").GetComponent<ShopPanel>().monthCardPrice.text);
            // Moving the last claim a day back makes the card claimable at the next start. Both
            // saves are written, since the second run reads them from the folder.
            shop.playerShopDataParam.monthCardDate.lastGetAwardTime = DateTime.Now.AddDays(-1);
            shop.SaveData();
            SingletonBase<PlayerData>.Instance.SaveData();
        }, dir);
        Isolated.Run(() =>
        {
            Game.Returning();
            // The shop is dumped before the claim and again after it.
            string output = Game.Play("frames 90\nclick TopPage.ShopOnClick\nframes 30\nscreen\nclick ShopPanel.OnMonthCardGifBuy\nframes 5\nscreen\n");
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("BuyBtn/MonthCardPrice: 领取", output);
            // A little under 30 days remain, which shows as 29.
            Assert.Contains("LeftTimeGo/MonthCardleftTime: 剩余时间：29天", output);
            // The gift's 10 jewels plus the claim's 20 make 30, and the claim also pays the 500
            // energy.
            Assert.Equal(30, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel));
            Assert.Equal(500, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy));
            PlayerShopData shop = SingletonBase<PlayerShopData>.Instance;
            Assert.Equal(1, shop.GetFreeRebornTimes());
            Assert.False(shop.CanGetMonthCardAward());
            // After the claim, the last shop dump has no price or claim button.
            Assert.DoesNotContain("MonthCardPrice", output.Substring(output.LastIndexOf("== ShopPanel")));
        }, dir);
    }
}
