using System;
using System.Linq;
using Xunit;

/// <summary>
/// What a run offers and grants beyond its coins: the declined offers, the
/// jungle city's checkpoint, the sky city's chest, the month card's revive, and no offline reward
/// on the start that made the save.
/// </summary>
public class RunOfferTests
{
    [Fact]
    public void DecliningEitherOfferLetsTheRunGoOnInTheJungleCity()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 1;
            PlayerData.Instance.CurCityIndex = 1;
            float score = 0;
            Action rising = () =>
            {
                Assert.False(GameData.Instance.IsPause);
                Assert.True(GameData.Instance.ScoreCount > score);
                score = GameData.Instance.ScoreCount;
            };
            // Declined at once, over the first section's jump to its checkpoint; the back key declines there.
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.OnCloseClick\nframes 90\ncheck\n"
                + "frames 100\nswipe up\nframes 600\ncheck\nkey Escape\nframes 90\ncheck\n",
                rising,
                () =>
                {
                    // 丛林城 is the jungle, where the checkpoint's offer may hold the flight.
                    Assert.Equal(PanelType.ADReward3Panel, UIManager.Instance.CurPanelType);
                    Assert.Equal(SceneType.Jungle, GameData.Instance.CurRunSceneType);
                    score = GameData.Instance.ScoreCount;
                },
                rising);

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("[event] TWOtoONEpanel_Close", output);
            Assert.Contains("[event] THREEtoONEpanel_Close", output);
        });
    }

    /// <summary>
    /// The run goes on through its deaths (free revives) and declines each checkpoint's offer up to
    /// the first turn door, which leads to the sky city with an equipment chest.
    /// </summary>
    private static readonly string ToTheSky = "frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.OnCloseClick\ncheck\n"
        + string.Concat(Enumerable.Repeat("frames 150\nclick ADReward3Panel.OnCloseClick\n", 20));

    [Fact]
    public void TheSkyCityGivesItsChestOrOffersToOpenItWhenTheBarIsFull()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            string output = Game.Play(ToTheSky, () => GameData.Instance.FreeRebornCount = 99);

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("[event] Level_Sky SkyGameCount=1 SectionID=504 Type=EquipBox", output);
            Assert.Contains("[event] Chest_Prop Type=EquipBox", output);
            // The run's banner showed the equipment chest.
            Assert.EndsWith("icon-zbbx", GameUIPanel.Instance.treasureIcon.sprite.name);
            Assert.Equal(2, PlayerTreasureData.Instance.treasureDataParam.treasureDataParams[0].itemId);
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            foreach (TreasureDataInfo slot in PlayerTreasureData.Instance.treasureDataParam.treasureDataParams)
            {
                slot.itemId = 1;
                slot.state = TreasureState.UnLock;
            }
            string output = Game.Play(ToTheSky + "check\nclick MaxTreasurePanel.OnAdClick\nframes 10\n"
                + "click GetRollChangePanel.OnCloseClick\nframes 200\nclick OpenTreasurePanel.OnContinueCLick\nframes 150\n"
                + "click OpenTreasurePanel.OnContinueCLick\nframes 150\nscreen\nclick RewardPanel.CloseOnClick\nframes 60\ncheck\n",
                () => GameData.Instance.FreeRebornCount = 99,
                () =>
                {
                    Assert.Equal(PanelType.MaxTreasurePanel, UIManager.Instance.CurPanelType);
                    Assert.True(GameData.Instance.IsPause);
                },
                () => Assert.False(GameData.Instance.IsPause));

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("TipsTxt: 是否观看广告直接打开装备宝箱", output);
            Assert.Contains("[ad] video VideoMaxTreasure", output);
            // The equipment chest's awards: energy or crystal, and a clip.
            string awards = output.Substring(output.LastIndexOf("== RewardPanel"));
            Assert.Contains("RewardItem1/nameText: ", awards);
            Assert.DoesNotContain("Chest_Prop", output);
            Assert.Equal(PanelType.GameUIPanel, UIManager.Instance.CurPanelType);
        });
    }

    [Fact]
    public void TheMonthCardsReviveIsSpentWhenTheRunHasNone()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            MonthCardData card = PlayerShopData.Instance.playerShopDataParam.monthCardDate;
            card.endDate = DateTime.Now.AddDays(10);
            card.freeRebornTime = 1;
            // Straight on into the low obstacle at z 47.8.
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.OnCloseClick\nframes 300\n");

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("RebornPanelStart", output);
            Assert.False(GameData.Instance.IsDead);
            Assert.True(PlayerController.Instance.selfTran.position.z > 50f);
            Assert.Equal(0, card.freeRebornTime);
        });
    }

    [Fact]
    public void TheStartThatMadeTheSaveOffersNoOfflineReward()
    {
        Isolated.Run(() =>
        {
            // The guided first run took two minutes since the save was made.
            string output = Game.Play("check\n" + GuideRankTests.FirstRun,
                () => PlayerData.Instance.LastQuitTime = DateTime.Now.AddMinutes(-2));

            Assert.Contains("== HomePanel", output);
            Assert.DoesNotContain("OfflinePanel", output);
        });
    }
}
