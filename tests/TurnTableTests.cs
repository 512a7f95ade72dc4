/*
 * Tests the cash turntable, the free toy lottery and the in-run prop turntable through scripted
 * home-screen play and direct draws on their managers. Player state is read through the Cash and
 * Toy shortcuts, and progress is summed across all fragment or toy types, so a test can see that
 * nothing was granted beyond what it expects. Output is split on a click marker to compare the
 * screen before and after that click. Direct draws call the managers' OnStartTurn many times and
 * check the sector from the returned angle against the returned award. The draw odds are checked
 * against the setting's weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The cash turntable, the free toy lottery and the in-run prop turntable.
public class TurnTableTests
{
    const string OpenCash = "frames 90\nclick MainPage.OnCashTurnTableClick\nframes 30\n";
    const string OpenToy = "frames 90\nclick MainPage.OnFreeToyClick\nframes 60\n";

    static PlayerCashTurnTableData Cash => SingletonBase<PlayerCashTurnTableData>.Instance;
    static PlayerFreeToyData Toy => SingletonBase<PlayerFreeToyData>.Instance;

    /// <summary>
    /// Sums the fragment progress for the six PropType ids 36 to 41, the types the cash turntable
    /// tracks, so any stray grant shows up in the total.
    /// </summary>
    static int CashProgress() => Enumerable.Range(36, 6).Sum(id => Cash.GetRewardProgressCount((PropType)id));

    /// <summary>
    /// Total progress across every FreeToyType value.
    /// </summary>
    static int ToyProgress() => ((FreeToyType[])Enum.GetValues(typeof(FreeToyType))).Sum(t => Toy.GetToyProgressCount(t));

    [Fact]
    public void CashSpinFromHomeLowersTheSpinsAndGrantsTheSectorItStopsOn()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            string output = Game.Play(OpenCash + "screen\nclick CashTurnTablePanel.TurnClick\nframes 300\nscreen\n"
                + "click CashReward1Panel.OnThreeTimeGet\nframes 5\n");
            // parts[0] is everything before the spin click and parts[1] everything after, so the
            // spin count text can be compared before and after.
            string[] parts = output.Split("[click] CashTurnTablePanel.TurnClick");
            Assert.Contains("leftTimeTxt: 剩余6次", parts[0]);
            Assert.Contains("leftTimeTxt: 剩余5次", parts[1]);
            Assert.Contains("== CashReward1Panel", parts[1]);
            Assert.DoesNotContain("[error]", output);

            // The pointer stops on the sector whose reward the panel shows and the claim grants.
            float z = CashTurnTablePanel.Instance.cashTurnTable.pointer.eulerAngles.z;
            // Rounds the pointer angle to the nearest 60° sector. For example, z = 359.5 rounds to
            // 6, which wraps to sector 0.
            int sector = Mathf.RoundToInt(z / 60f) % 6;
            // Distance from the sector's centre, folded into -180..180. For z = 359.5 and sector
            // 0: (359.5 + 540) % 360 - 180 = -0.5, within 1°.
            Assert.True(Math.Abs((z - sector * 60f + 540f) % 360f - 180f) <= 1f, "pointer between sectors: " + z);
            PropType won = CashTurnTableSetting.Instance.cashRewardLottery[sector].propType;
            string icon = CashTurnTableSetting.Instance.GetCurLoopCashReward(won).iconName;
            Assert.EndsWith(icon, CashReward1Panel.Instance.rewardIcon.sprite.name);
            // The first spin offers the triple claim; the watched ad grants 3 of the won sector.
            Assert.Equal(3, Cash.GetRewardProgressCount(won));
            Assert.Equal(3, CashProgress());
        });
    }

    [Fact]
    public void CashDrawFollowsTheOddsAndStopsOnTheDrawnSector()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            Game.Play("frames 30\n");
            List<CashRewardLottery> lottery = CashTurnTableSetting.Instance.cashRewardLottery;
            // Sector 5's weight is zeroed so it never comes up.
            lottery[5].pb = 0;
            // Fragments collected (of 52) change the odds: from 40% a third stays, from 60% two thirds, from 86.67% none.
            Cash.AddRewardProgressCount(lottery[1].propType, 21);
            Cash.AddRewardProgressCount(lottery[2].propType, 32);
            Cash.AddRewardProgressCount(lottery[3].propType, 46);
            // Expected weights per sector; each sector's share of 6000 draws must land within 0.03
            // of its weight over the total.
            float[] pb = { lottery[0].pb, lottery[1].pb / 3, lottery[2].pb * 2 / 3, 0, lottery[4].pb, 0 };
            float total = pb.Sum();
            var counts = new int[6];
            for (int i = 0; i < 6000; i++)
            {
                // The counts are read right after the loop, so each draw's callback is expected to
                // have run by then.
                MonoSingletonBase<CashTurnTableMgr>.Instance.OnStartTurn((award, angle) =>
                {
                    // The angle maps back to a sector: 300° gives (360 - 300) / 60 = 1, and 360°
                    // gives 0.
                    int sector = (360 - (int)angle) / 60;
                    Assert.Equal(lottery[sector].propType, award.propType);
                    counts[sector]++;
                });
            }
            Assert.Equal(0, counts[3]);
            Assert.Equal(0, counts[5]);
            for (int i = 0; i < 5; i++)
            {
                Assert.InRange(counts[i] / 6000f, pb[i] / total - 0.03f, pb[i] / total + 0.03f);
            }
        });
    }

    [Fact]
    public void TheLuckyRewardAfterAVideoPassesOverNearlyFullRewards()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            BuildSetting.Instance.isOpenFreeToy = false;
            // Every reward but ComB is past 86.67% of its 52, so each of the five lucky rewards is ComB.
            foreach (int id in new[] { 36, 37, 39, 40, 41 }) Cash.AddRewardProgressCount((PropType)id, 46);
            // One video cycle: the jewel ad, its reward, then the lucky reward panel it triggers.
            // It is repeated five times.
            string video = "click TopPage.JewelOnClick\nframes 20\nclick TipsPanel.OnAdClick\nframes 20\nclick RewardPanel.CloseOnClick\nframes 60\n"
                + "click CashLuckyRewardPanel.OnCloseClick\nframes 30\n";
            string output = Game.Play("frames 90\n" + string.Concat(Enumerable.Repeat(video, 5)));
            Assert.Equal(5, Cash.WatchAdCount);
            Assert.Equal(5, Cash.GetRewardProgressCount(PropType.ComB));
            // 5 × 46 seeded plus the 5 lucky fragments, all of one type.
            Assert.Equal(5 * 46 + 5, CashProgress());
        });
    }

    [Fact]
    public void EveryThirdCashSpinNeedsAWatchedAdAndTheClaimFollowsTheSpinCount()
    {
        // A failed ad starts no spin.
        Isolated.Run(() =>
        {
            Game.Returning();
            // Two spins used, so the next is the third and asks for a video. With "ads close" the
            // ad fails, and no spin, count or reward follows.
            Cash.UselotteryCount = 2;
            string output = Game.Play("ads close\n" + OpenCash + "click CashTurnTablePanel.TurnClick\nframes 300\nscreen\n");
            Assert.Contains("[ad] video VideoCashLottery", output);
            Assert.DoesNotContain("== CashReward1Panel", output);
            Assert.Equal(2, Cash.UselotteryCount);
            Assert.Equal(0, CashProgress());
        });
        // A watched ad spins: the 3rd spin claims x1, the 4th (free) offers x2 through an ad.
        Isolated.Run(() =>
        {
            Game.Returning();
            Cash.UselotteryCount = 2;
            // Third spin with a watched ad, claimed at x1. The fourth spin needs no video, but its
            // x2 claim does.
            string output = Game.Play(OpenCash + "click CashTurnTablePanel.TurnClick\nframes 300\nclick CashReward1Panel.OnGet\nframes 5\n"
                + "click CashTurnTablePanel.TurnClick\nframes 300\nclick CashReward1Panel.OnTwoTimeGet\nframes 5\nscreen\n");
            string[] spins = output.Split("[click] CashTurnTablePanel.TurnClick");
            Assert.Contains("[ad] video VideoCashLottery", spins[1]);
            // The newline rules out the plain VideoCashLottery line while still letting the
            // VideoCashLotteryDouble line match.
            Assert.DoesNotContain("[ad] video VideoCashLottery\n", spins[2]);
            Assert.Contains("[ad] video VideoCashLotteryDouble", spins[2]);
            Assert.Equal(4, Cash.UselotteryCount);
            Assert.Equal(1 + 2, CashProgress());
            // 6 spins a day minus 4 used leaves 2.
            Assert.Contains("leftTimeTxt: 剩余2次", spins[2]);
        });
    }

    [Fact]
    public void TheBoxAtFiveSpinsGivesTwoFragmentsOnce()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // Five spins reach the first box but not the second, which needs 10.
            Cash.UselotteryCount = 5;
            // Full fragments are drawn again, so both go to the one type still open.
            foreach (int id in new[] { 36, 37, 39, 40, 41 }) Cash.AddRewardProgressCount((PropType)id, 52);
            string output = Game.Play(OpenCash + "click CashTurnTablePanel.OnBox2Click\nframes 5\nscreen\n"
                + "click CashTurnTablePanel.OnBox1Click\nframes 60\nscreen\nclick CashReward2Panel.OnTwoTimeGet\nframes 5\n"
                + "click CashTurnTablePanel.OnBox1Click\nframes 60\nscreen\n");
            // Three OnBox1Click clicks split the output into three parts. clicks[0] holds the Box2
            // attempt, clicks[1] the first box open, and clicks[2] the repeat click.
            string[] clicks = output.Split("[click] CashTurnTablePanel.OnBox1Click");
            // The second box waits for 10 spins.
            Assert.DoesNotContain("== CashReward2Panel", clicks[0]);
            Assert.False(Cash.IsOpenBox2);
            Assert.Contains("== CashReward2Panel", clicks[1]);
            // The repeat click opens nothing: the box pays once.
            Assert.DoesNotContain("== CashReward2Panel", clicks[2]);
            // Two fragments, doubled by the watched ad, and the box turns to opened.
            Assert.Equal(2 * 2, Cash.GetRewardProgressCount(PropType.ComB));
            Assert.True(Cash.IsOpenBox1);
            Assert.True(CashTurnTablePanel.Instance.box1State[2].gameObject.activeSelf);
        });
    }

    [Fact]
    public void WithNoSpinsLeftTheTimeOutPanelShows()
    {
        // Out of today's spins: the panel offers five more for an ad.
        Isolated.Run(() =>
        {
            Game.Returning();
            // All 6 daily spins used, so a spin shows the timeout panel instead of turning.
            Cash.UselotteryCount = 6;
            string output = Game.Play(OpenCash + "click CashTurnTablePanel.TurnClick\nframes 5\nscreen\n"
                + "click CashTurnTimeOutTipsPanel.OnAdClick\nframes 5\nscreen\n");
            string[] parts = output.Split("[click] CashTurnTimeOutTipsPanel.OnAdClick");
            Assert.Contains("== CashTurnTimeOutTipsPanel", parts[0]);
            Assert.DoesNotContain("== CashReward1Panel", parts[0]);
            Assert.Equal(6, Cash.UselotteryCount);
            Assert.DoesNotContain("== CashTurnTimeOutTipsPanel", parts[1]);
            Assert.Contains("leftTimeTxt: 剩余5次", parts[1]);
            // The ad adds five spins, raising the total from 6 to 11, so 11 - 6 = 5 are left.
            Assert.Equal(11, Cash.LotteryTotalCount);
        });
        // At the cap of 11 spins there is no ad offer.
        Isolated.Run(() =>
        {
            Game.Returning();
            Cash.UselotteryCount = 11;
            // With the total already at 11 the panel hides the ad offer and shows its no-ad state.
            Cash.LotteryTotalCount = 11;
            string output = Game.Play(OpenCash + "click CashTurnTablePanel.TurnClick\nframes 5\nscreen\n");
            Assert.Contains("== CashTurnTimeOutTipsPanel", output);
            Assert.False(CashTurnTimeOutTipsPanel.Instance.adGo.activeSelf);
            Assert.True(CashTurnTimeOutTipsPanel.Instance.noAdGo.activeSelf);
            Assert.Equal(11, Cash.UselotteryCount);
        });
        // The cap holds even with spins left over.
        Isolated.Run(() =>
        {
            Game.Returning();
            Cash.UselotteryCount = 11;
            // A total of 16 leaves 5 unused spins, yet 11 used still blocks the turn.
            Cash.LotteryTotalCount = 16;
            string output = Game.Play(OpenCash + "click CashTurnTablePanel.TurnClick\nframes 300\nscreen\n");
            Assert.Contains("== CashTurnTimeOutTipsPanel", output);
            Assert.DoesNotContain("== CashReward1Panel", output);
            Assert.Equal(11, Cash.UselotteryCount);
        });
    }

    [Fact]
    public void ANewDayRestoresTheSpinsAndANewWeekStartsTheOtherRewards()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // The week marker 8 days back and the day marker yesterday make both the daily and the
            // weekly reset due on opening.
            DateTime week = DateTime.Now.Date.AddDays(-8);
            Cash.CleanDay = DateTime.Now.AddDays(-1);
            Cash.CleanWeek = week;
            Cash.UselotteryCount = 6;
            Cash.IsOpenBox1 = true;
            Cash.AddRewardProgressCount(PropType.ComA, 10);
            string output = Game.Play(OpenCash + "screen\n");
            Assert.Contains("leftTimeTxt: 剩余6次", output);
            Assert.False(Cash.IsOpenBox1);
            // The week reset clears box 1 and all fragment progress; the day reset restores the 6
            // spins.
            Assert.Equal(0, CashProgress());
            Assert.Equal(2, Cash.LoopTime);
            // The week marker moves forward by exactly 7 days from its old value, not to today.
            Assert.Equal(week.AddDays(7), Cash.CleanWeek);
        });
    }

    [Fact]
    public void FreeToyDrawFromHomeLowersTheDrawsAndAddsTheDrawnToy()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // Two free draws: the draw uses one, showing 1 left, and no ad is needed.
            Toy.DrawCount = 2;
            string output = Game.Play(OpenToy + "screen\nclick FreeToyPanel.OnLotteryBtnClick\nframes 100\nscreen\n");
            string[] parts = output.Split("[click] FreeToyPanel.OnLotteryBtnClick");
            Assert.Contains("goBtnCountTxt: (剩余2次)", parts[0]);
            Assert.Contains("goBtnCountTxt: (剩余1次)", parts[1]);
            Assert.Contains("== RewardPanel", parts[1]);
            Assert.DoesNotContain("[ad]", parts[1]);
            // The light stops on the drawn cell, whose toy gains the cell's count.
            int cell = FreeToyPanel.Instance.freeToyLotteries.FindIndex(c => c.lightImg.activeSelf);
            FreeToyLottery drawn = FreeToySetting.Instance.freeToyLottery[cell];
            Assert.Equal(drawn.count, Toy.GetToyProgressCount(drawn.freeToyType));
            Assert.Equal(drawn.count, ToyProgress());
            Assert.Contains("RewardItem0/countText: " + drawn.count, parts[1]);
        });
    }

    [Fact]
    public void FreeToyDrawWithoutDrawsNeedsAWatchedAdAndANearlyDoneToyIsNotDrawn()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // No draws left, so the draw asks for a video. "ads close" fails it, so no toy and no
            // play counter.
            string output = Game.Play("ads close\n" + OpenToy + "click FreeToyPanel.OnLotteryBtnClick\nframes 100\nscreen\n");
            Assert.Contains("[ad] video VideoFreeToy", output);
            Assert.DoesNotContain("== RewardPanel", output);
            Assert.Equal(0, ToyProgress());
            Assert.Equal(0, Toy.WheelPlay_Accumulate);
        });
        // A toy past 80% gets no weight and cell 1 turns empty with weight 50: with only the
        // toy's own cells weighted in the setting, the draw can only land on the empty cell.
        Isolated.Run(() =>
        {
            Game.Returning();
            Toy.DrawCount = 1;
            // 9 of CardA's 10 is past 80%. Zeroing every other toy's cells leaves the draw only
            // the empty cell.
            Toy.AddToyProgressCount(FreeToyType.CardA, 9);
            foreach (FreeToyLottery cell in FreeToySetting.Instance.freeToyLottery)
            {
                if (cell.freeToyType != FreeToyType.CardA) cell.pb = 0;
            }
            string output = Game.Play(OpenToy + "click FreeToyPanel.OnLotteryBtnClick\nframes 60\nscreen\n");
            Assert.Contains("== FreeToyEmptyTipsPanel", output);
            Assert.Contains("titleTxt: 真遗憾，继续加油吧！", output);
            Assert.Equal(9, ToyProgress());
            // The empty draw still uses the one draw and leaves the progress at 9.
            Assert.Equal(0, Toy.DrawCount);
            Assert.True(FreeToyPanel.Instance.freeToyLotteries[1].lightImg.activeSelf);
        });
    }

    [Fact]
    public void AFreeToyIsExchangedOnlyWithEnoughProgress()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // 3 of 10 for CardA shows 7 more needed and keeps its progress. 12 for CardB exchanges
            // 10 and keeps 2.
            Toy.AddToyProgressCount(FreeToyType.CardA, 3);
            Toy.AddToyProgressCount(FreeToyType.CardB, 12);
            string output = Game.Play(OpenToy + "click FreeToyItem[0].OnExchangeBtnClick\nframes 5\nscreen\n"
                + "click FreeToyTipsPanel.OnCloseClick\nframes 30\nclick FreeToyItem[1].OnExchangeBtnClick\nframes 5\nscreen\n");
            string[] parts = output.Split("[click] FreeToyItem[1].OnExchangeBtnClick");
            Assert.Contains("tipsTxt: 再收集7件就能兑换了", parts[0]);
            Assert.Equal(3, Toy.GetToyProgressCount(FreeToyType.CardA));
            // Enough: the toy is made, the surplus stays.
            Assert.Contains("[event] Exchange_Success", parts[1]);
            Assert.DoesNotContain("== FreeToyTipsPanel", parts[1]);
            Assert.Contains("FreeToyItem1/countTxt: 2/10", parts[1]);
            Assert.Equal(2, Toy.GetToyProgressCount(FreeToyType.CardB));
        });
    }

    [Fact]
    public void PropTurntableAwardComesFromTheCurrentCityAndGrantsCurrency()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            Game.Play("frames 30\n");
            // MaxCityIndex 1 selects the second city's award list in the data for key 1.
            SingletonBase<PlayerData>.Instance.MaxCityIndex = 1;
            TurnTableData data = TurnTableSetting.Instance.GetTurnTableData(1);
            List<TurnTableAward> city = data.turnTableAwardCities[1].turnTableAwards;
            var seen = new HashSet<PropType>();
            // 600 spins must each match their sector's slot, and together reach every prop type in
            // the city's list.
            for (int i = 0; i < 600; i++)
            {
                MonoSingletonBase<TurnTableMgr>.Instance.OnStartTurn(data, (award, angle) =>
                {
                    TurnTableAward slot = city[(360 - (int)angle) / 60];
                    Assert.Equal(slot.propType, award.propType);
                    Assert.Equal(slot.count, award.count);
                    seen.Add(award.propType);
                });
            }
            Assert.Equal(city.Select(x => x.propType).ToHashSet(), seen);

            // Outside the first city, flight is swapped for double score.
            SingletonBase<GameData>.Instance.CurRunSceneType = SceneType.SkyCity;
            for (int i = 0; i < 300; i++)
            {
                MonoSingletonBase<TurnTableMgr>.Instance.OnStartTurn(data, (award, angle) =>
                {
                    Assert.NotEqual(PropType.Aircraft, award.propType);
                    if ((360 - (int)angle) / 60 == 5) Assert.Equal(PropType.DoubleScore, award.propType);
                });
            }

            int energy = SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy);
            // Grants a copy of city slot 1 directly; the energy rises by 200.
            MonoSingletonBase<TurnTableMgr>.Instance.GetAward(new TurnTableAward(city[1]));
            Assert.Equal(energy + 200, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy));
        });
    }
}
