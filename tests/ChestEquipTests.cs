using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Treasure chests (won in a run, unlocked, opened, their awards) and equipment (planes and wings
/// combined, upgraded, equipped for the run), through the start, with the rules they rest on.
/// </summary>
public class ChestEquipTests
{
    [Fact]
    public void AChestWonInARunOpensWithTheVideoAndGivesItsAwards()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // 50 kills carried over from earlier runs: this run's settlement fills the bar.
            PlayerData.Instance.HitMonster = 50;
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 90\n" +
                "click ADReward2Panel.OnReward1Click 1\nframes 10\nclick RewardPanel.CloseOnClick\nframes 5\n" +
                "click GameUIPanel.PauseOnClick\nframes 10\nclick PausePanel.HomeOnClick\nframes 300\nscreen\n" +
                "click CashLuckyRewardPanel.OnCloseClick\nframes 30\nclick ScorePanel.HomeOnClick\nframes 60\nscreen\n" +
                "click BoxItem.OnTreasureClick\nframes 30\nclick TreasurePanel.OnUnlockClick\nframes 10\nscreen\n" +
                "click TreasurePanel.OnOpenClick\nframes 30\nclick GetRollChangePanel.OnCloseClick\nframes 200\n" +
                "click OpenTreasurePanel.OnContinueCLick\nframes 100\nclick OpenTreasurePanel.OnContinueCLick\nframes 60\nscreen\n");

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("not found", output);
            Assert.Contains("treasureSliderTxt: 50/50", output);
            Assert.Contains("[event] Chest_Prop Type=CommonBox", output);
            Assert.Contains("TreasureBox/BoxItem0/UnLockGo/TimeTxt: 1小时", output);
            // Unlocking starts the one-hour timer; one video (adReduceTime 3600 s) opens it now.
            Assert.Contains("TreasureBox/BoxItem0/RemaningTimeGo/TimeTxt: 00:59:5", output);
            Assert.Contains("[ad] video VideoTreasureOpen", output);
            Assert.Contains("[event] Chest_Open_AD Name=普通宝箱", output);
            Assert.Contains("== OpenTreasurePanel", output);
            Assert.Contains("== RewardPanel", output);
            Assert.Contains(RewardPanelText(output, "RewardItem0/countText"), new[] { "100", "150", "200" });
            Assert.Equal(0, PlayerData.Instance.HitMonster);
            // Every slot is empty again, so the first offers a chest to buy.
            Assert.Equal(TreasureState.Buy, Slots()[0].state);
        });
    }

    [Fact]
    public void OpeningNowCostsJewelsAndTooFewOpensTheTips()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.AddPropNum(PropType.Jewel, 25);
            SetSlot(0, 1, TreasureState.RemianingTime, 0);
            SetSlot(1, 3, TreasureState.RemianingTime, 0);
            // No video ad to show: the open-now button shows its price in jewels.
            string output = Game.Play("ads none\nframes 90\nclick BoxItem.OnTreasureClick\nframes 30\nclick TreasurePanel.OnOpenClick\nframes 30\n" +
                "click BoxItem[1].OnTreasureClick\nframes 30\nclick TreasurePanel.OnOpenClick\nframes 30\nscreen\n" +
                "click TipsPanel.OnCloseClick\nframes 10\nclick TreasurePanel.OnCloseClick\nframes 30\n" +
                "click BoxItem.OnGetClick\nframes 30\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("[event] Chest_Open_Money Name=普通宝箱", output);
            Assert.Contains("OpenBtn/OpenCostTxt: 30", output);
            // The second chest costs 30, more than the 15 left: the tips offer jewels, nothing is paid.
            Assert.Contains("== TipsPanel", output);
            Assert.Contains("AdGo/AdTitleTxt: 是否观看广告获得奥特宝石?", output);
            Assert.Contains("jewelText: 15", output);
            Assert.Equal(TreasureState.RemianingTime, Slots()[1].state);
            // The chest opened with jewels waits for its award until BoxItem.OnGetClick: energy,
            // and crystal or jewels.
            Assert.Contains(PlayerData.Instance.GetPropNum(PropType.Energy), new[] { 100, 150, 200 });
            Assert.Contains(PlayerData.Instance.GetPropNum(PropType.Jewel), new[] { 15, 20, 25 });
            Assert.True(OpenTreasurePanel.Instance.gameObject.activeSelf);
        });
    }

    [Fact]
    public void TimersRunOnTheClockAndASecondTimerNeedsTheVideo()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            SetSlot(0, 1, TreasureState.RemianingTime, 3601);
            SetSlot(1, 2, TreasureState.Lock, 0);
            SetSlot(2, 3, TreasureState.Lock, 0);
            string output = Game.Play("frames 60\nscreen\n" +
                "click BoxItem[1].OnTreasureClick\nframes 20\nclick TreasurePanel.OnUnlockClick\nframes 10\nclick TreasurePanel.OnCloseClick\nframes 30\nscreen\n" +
                "click BoxItem[2].OnTreasureClick\nframes 20\nclick TreasurePanel.OnUnlockClick\nframes 10\n");

            Assert.DoesNotContain("Exception", output);
            // An hour has passed since the unlock, even with the game closed: the chest is ready.
            Assert.Contains("[event] Chest_Open_Natural Name=普通宝箱", output);
            Assert.Equal(TreasureState.Get, Slots()[0].state);
            Assert.True(Slots()[0].natureUnlock);
            // With no timer running the locked chests unlock for free (the awaken chest: 4 hours);
            // the equip chest's 2-hour timer starts.
            Assert.Contains("TreasureBox/BoxItem2/UnLockGo/TimeTxt: 4小时", output);
            Assert.Contains("TreasureBox/BoxItem1/RemaningTimeGo/TimeTxt: 01:59:5", output);
            // One timer at a time: only the next unlock takes the video.
            Assert.Equal(2, output.Split("[ad] video VideoTreasureUnLock").Length);
            Assert.Equal(TreasureState.RemianingTime, Slots()[1].state);
            Assert.Equal(TreasureState.RemianingTime, Slots()[2].state);
        });
    }

    [Fact]
    public void AwardsUseTheCitysCountsAndOnlyClipsNotOwned()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // The second city: the equip chest gives 400/600 energy or 80/120 crystal, and a clip.
            PlayerData.Instance.MaxCityIndex = 1;
            OwnAllClipsBut(15);
            SetSlot(0, 2, TreasureState.Get, 0);
            string output = Game.Play("frames 90\nclick BoxItem.OnGetClick\nframes 30\n");

            Assert.DoesNotContain("Exception", output);
            int energy = PlayerData.Instance.GetPropNum(PropType.Energy);
            int crystal = PlayerData.Instance.GetPropNum(PropType.Crystal);
            Assert.True((new[] { 400, 600 }.Contains(energy) && crystal == 0) || (new[] { 80, 120 }.Contains(crystal) && energy == 0), energy + "/" + crystal);
            // The only clip not owned (Clip 15: plane 4, clip 2) is the one drawn.
            Assert.Equal(new[] { 1, 2, 3 }, PlayerEquipData.Instance.GetPlaneClipList(4).OrderBy(c => c));
            Assert.Equal(TreasureState.Buy, Slots()[0].state);
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            OwnAllClipsBut(0);
            SetSlot(0, 2, TreasureState.Get, 0);
            string output = Game.Play("frames 90\nclick BoxItem.OnGetClick\nframes 30\n");

            // Every clip owned: the clip award is dropped, the other one still comes.
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("EquipUnitGet", output);
            Assert.True(PlayerData.Instance.GetPropNum(PropType.Energy) + PlayerData.Instance.GetPropNum(PropType.Crystal) > 0);
            Assert.Equal(3, PlayerEquipData.Instance.GetPlaneClipList(4).Count);
        });
    }

    [Fact]
    public void APlaneCombinesUpgradesAndLengthensItsPropsInTheNextRun()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.AddPropNum(PropType.Jewel, 25);
            for (int clip = 1; clip <= 3; clip++)
            {
                PlayerEquipData.Instance.AddPlaneClip(1, clip);
                PlayerEquipData.Instance.AddWingClip(1, clip);
            }
            string output = Game.Play("frames 90\nclick BottomPage.EquipPageOnClick\nframes 60\n" +
                "click PlaneItem.GetOnClick\nframes 150\nscreen\nclick EquipInfoPanel.ContinueOnClick\nframes 30\n" +
                "click PlaneItem.UpgradeOnClick\nframes 30\nclick EquipUpgradePanel.UpgradeOnClick\nframes 90\nscreen\n" +
                "click EquipUpgradePanel.CloseOnClick\nframes 30\nclick PlaneItem.SelectOnClick\nframes 30\n" +
                "click EquipPage.WingOnClick\nframes 60\nclick WingItem.GetOnClick\nframes 150\nclick EquipInfoPanel.ContinueOnClick\nframes 30\n" +
                "click WingItem.SelectOnClick\nframes 30\nscreen\n" +
                "click BottomPage.MainPageOnClick\nframes 30\nclick MainPage.StartOnClick\nframes 60\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("[event] EquipCombine Name=疾风号", output);
            Assert.Contains("== EquipInfoPanel", output);
            Assert.Contains("[event] EquipUpgrade Name=疾风号", output);
            // Level 1: the effect is 2 + 1 s and the next star costs 10 × 2.
            Assert.Contains("jewelText: 15", output);
            Assert.Contains("upCostTxt: 20", output);
            Assert.Contains("equipEffectText: 装备后磁铁、护盾道具的效果时间延长3秒", output);
            Assert.Equal(1, PlayerEquipData.Instance.GetPlaneLevel(1));
            Assert.Equal(0, PlayerEquipData.Instance.GetWingLevel(1));
            Assert.Equal(1, PlayerEquipData.Instance.PlaneId);
            Assert.Equal(1, PlayerEquipData.Instance.WingId);
            Assert.Contains("equipEffectText1: 磁铁、护盾道具效果 +3秒", output);
            // The run: the plane adds 3 s to magnet and shield, the wing 2 s to flight and double
            // coins, and the pair adds 1 to the score multiple.
            GameData data = GameData.Instance;
            Assert.Equal(BuildSetting.Instance.magnetTime + 3, data.magnetTime);
            Assert.Equal(BuildSetting.Instance.protectShieldTime + 3, data.protectShieldTime);
            Assert.Equal(BuildSetting.Instance.aircraftTime + 2, data.aircraftTime);
            Assert.Equal(BuildSetting.Instance.doubleCoinTime + 2, data.doubleCoinTime);
            Assert.Equal(PlayerData.Instance.ScoreMultiple + 1, data.ScoreMultiple);
        });
    }

    [Fact]
    public void AnUpgradeCostsTheBaseTimesTheNextLevel()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            for (int clip = 1; clip <= 3; clip++)
            {
                PlayerEquipData.Instance.AddPlaneClip(2, clip);
            }
            // Level 2: the third star costs 10 × 3 jewels; 29 are one short.
            PlayerEquipData.Instance.AddPlaneLevel(2, 3);
            PlayerData.Instance.AddPropNum(PropType.Jewel, 29);
            string output = Game.Play("frames 90\nclick BottomPage.EquipPageOnClick\nframes 60\n" +
                "click PlaneItem[1].UpgradeOnClick\nframes 30\nclick EquipUpgradePanel.UpgradeOnClick\nframes 30\nscreen\n" +
                "click TipsPanel.OnAdClick\nframes 30\nclick RewardPanel.CloseOnClick\nframes 30\nclick GetRollChangePanel.OnCloseClick\nframes 30\n" +
                "click EquipUpgradePanel.UpgradeOnClick\nframes 90\nscreen\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("upCostTxt: 30", output);
            Assert.Contains("== TipsPanel", output);
            // The video gives 10 jewels: 39, then 9 after the upgrade.
            Assert.Contains("[ad] video VideoGetJewel", output);
            Assert.Equal(9, PlayerData.Instance.GetPropNum(PropType.Jewel));
            Assert.Equal(3, PlayerEquipData.Instance.GetPlaneLevel(2));
            Assert.Contains("upCostTxt: 40", output);
            // The new star lights on the panel and on the card.
            Assert.Equal(3, EquipUpgradePanel.Instance.starList.Count(s => s.activeSelf));
            PlaneItem card = UnityEngine.Object.FindObjectsOfType<PlaneItem>().First(p => p.nameText.text == "雷霆号");
            Assert.Equal(3, card.starList.Count(s => s.activeSelf));
            // The jewel changes refreshed every card; each still listens once.
            Assert.Single(PlayerEquipData.Instance.PlaneLevelChange.GetInvocationList(), d => d.Target == card);
        });
    }

    [Fact]
    public void ALockedWingIsPreviewedWithItsUnlockHintWhenNoPlaneIsSelected()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            string output = Game.Play("frames 90\nclick BottomPage.EquipPageOnClick\nframes 60\nclick EquipPage.WingOnClick\nframes 30\n" +
                "click WingItem.SelectOnClick\nframes 30\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(1, PlayerEquipData.Instance.SelectWingId);
            Assert.Equal(0, PlayerEquipData.Instance.WingId);
            Assert.Equal("获得条件：", EquipPage.Instance.equipEffectTitleTxt.text);
            Assert.True(EquipPage.Instance.equipELContent.activeSelf);
        });
    }

    private static List<TreasureDataInfo> Slots()
    {
        return PlayerTreasureData.Instance.treasureDataParam.treasureDataParams;
    }

    /// <summary>A chest in a slot of the save, its timer started the given seconds ago.</summary>
    private static void SetSlot(int index, int itemId, TreasureState state, int startedSecondsAgo)
    {
        TreasureDataInfo slot = Slots()[index];
        slot.itemId = itemId;
        slot.state = state;
        slot.remainingTime = DateTime.Now.AddSeconds(-startedSecondsAgo);
    }

    /// <summary>Every plane and wing clip (PropType 5..25) but the one given (0: none).</summary>
    private static void OwnAllClipsBut(int missing)
    {
        for (int clip = (int)PropType.Ice; clip <= (int)PropType.Clip20; clip++)
        {
            if (clip != missing)
            {
                PlayerData.Instance.AddPropNum((PropType)clip, 1);
            }
        }
    }

    private static string RewardPanelText(string output, string field)
    {
        string block = output.Substring(output.LastIndexOf("== RewardPanel"));
        string line = block.Split('\n').First(l => l.Trim().StartsWith(field + ":"));
        return line.Substring(line.IndexOf(':') + 1).Trim();
    }
}
