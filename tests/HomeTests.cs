/*
 * Plays short scripted sessions from the home screen and checks screens, saved counts and button
 * visibility for city choice, building upgrades, heroes, awakening and the offline reward. Each
 * test builds a returning player with Game.Returning, sets PlayerData fields directly, then lets
 * Game.Play click through panels by name. A check line in a script runs the given callback at that
 * point, so the state mid-script can be asserted. Offline tests run twice in one save folder, or
 * move LastQuitTime back, to create elapsed time. SetCityLevels writes a city's levels as a loaded
 * save would hold them.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// What the home screen offers, through the start: reaching it, choosing the city, building, heroes,
/// awakening, settings and the offline reward, with the rules they rest on.
/// </summary>
public class HomeTests
{
    [Fact]
    public void TheStartOpensTheHomeScreenWithThePlayersCounts()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // The counts are added before the first frame, so the home screen's texts show them on
            // its first dump.
            PlayerData.Instance.AddPropNum(PropType.Energy, 120);
            PlayerData.Instance.AddPropNum(PropType.Crystal, 30);
            PlayerData.Instance.AddPropNum(PropType.Jewel, 7);
            PlayerData.Instance.ScoreRecord = 500;
            string output = Game.Play("frames 90\nscreen\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("== HomePanel", output);
            Assert.Contains("titleTxt: 第一章 大都会", output);
            Assert.Contains("scoreMultipleText: x1", output);
            Assert.Contains("scoreRecordText: 500", output);
            Assert.Contains("energyText: 120", output);
            Assert.Contains("crystalText: 30", output);
            Assert.Contains("jewelText: 7", output);
            // A new save counts as just quit: no offline reward on the first start.
            Assert.DoesNotContain("OfflinePanel", output);
            Assert.Equal(HomePageType.MainPage, HomePanel.Instance.GetCurHomePageType());
            Assert.False(LoadingPanel.Instance.gameObject.activeSelf);
            // The loading tip is one of three texts, so only its membership is checked, not which
            // one was chosen.
            Assert.Contains(LoadingPanel.Instance.tipsTxt.text, new[] { "通关宝箱奖励空间可获得装备宝箱", "成长有一系列有趣的挑战任务，完成可获得丰富的奖励", "每拯救一个城市都可获得新的奥特超人！" });
        });
    }

    [Fact]
    public void TheRightArrowMovesToTheNextUnlockedCity()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 1;
            // The check line runs the callback after 90 frames, before the click, while the player
            // is still on city 0.
            string output = Game.Play("frames 90\ncheck\nclick MainPage.RightOnClick\nframes 60\nscreen\n", () =>
            {
                Assert.False(MainPage.Instance.btnLeft.activeSelf);
                Assert.True(MainPage.Instance.btnRight.activeSelf);
            });

            // The click moves the current city to index 1. MaxCityIndex itself is unchanged.
            Assert.Equal(1, PlayerData.Instance.CurCityIndex);
            Assert.Contains("titleTxt: 第二章 丛林城", output);
            // At the highest unlocked city only the left arrow shows.
            Assert.True(MainPage.Instance.btnLeft.activeSelf);
            Assert.False(MainPage.Instance.btnRight.activeSelf);
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            // Clicks on hidden buttons are printed, not performed, so pressing both arrows leaves
            // CurCityIndex at 0.
            string output = Game.Play("frames 90\nclick MainPage.RightOnClick\nclick MainPage.LeftOnClick\nframes 30\n");
            // Only one city unlocked: no arrow at all, so neither can be pressed.
            Assert.False(MainPage.Instance.btnLeft.activeSelf);
            Assert.False(MainPage.Instance.btnRight.activeSelf);
            Assert.Contains("[click] MainPage.RightOnClick is hidden", output);
            Assert.Contains("[click] MainPage.LeftOnClick is hidden", output);
            Assert.Equal(0, PlayerData.Instance.CurCityIndex);
        });
    }

    [Fact]
    public void ABuildingTapPaysItsCostAndRaisesTheBuilding()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.AddPropNum(PropType.Energy, 100);
            // BuildingItem[2] is the third building of city 0. The click spends energy and raises
            // that building from level 0.
            string output = Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 60\nclick BuildingItem[2].PropOnClick\nframes 200\nscreen\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("BuidingUpgrade_Money ID=1_3", output);
            // 100 energy minus a cost of 20 leaves 80, and the home counter shows the same 80.
            Assert.Equal(80, PlayerData.Instance.GetPropNum(PropType.Energy));
            Assert.Contains("energyText: 80", output);
            Assert.Equal(1, PlayerData.Instance.GetBuildingLevel(0, 2));
            // The first building level doubles ScoreMultiple, from the x1 shown at the start to 2.
            Assert.Equal(2, PlayerData.Instance.ScoreMultiple);
        });
    }

    [Fact]
    public void BuildingCostsGrowWithLevelAndTooLittleOffersAnAd()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // City 0, building 2 at level 1 is row 122: 40 energy.
            PlayerData.Instance.playerData.cityInfo.CityList[0].buildingLevels[2] = 1;
            // totalLevel is kept equal to the sum of buildingLevels. Setting only the building's
            // level would leave the city total stale.
            PlayerData.Instance.playerData.cityInfo.CityList[0].totalLevel = 1;
            PlayerData.Instance.AddPropNum(PropType.Energy, 39);
            // At 39 energy against a cost of 40, the tap opens CityUpMatPanel's ad offer instead
            // of upgrading.
            string output = Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 60\nclick BuildingItem[2].PropOnClick\nframes 60\nscreen\n");

            Assert.Contains("== CityUpMatPanel", output);
            Assert.Contains("titleTxt: 是否观看广告获得能量币?", output);
            // Nothing is paid when the offer opens, and the building stays at level 1.
            Assert.Equal(39, PlayerData.Instance.GetPropNum(PropType.Energy));
            Assert.Equal(1, PlayerData.Instance.GetBuildingLevel(0, 2));
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.playerData.cityInfo.CityList[0].buildingLevels[2] = 1;
            PlayerData.Instance.playerData.cityInfo.CityList[0].totalLevel = 1;
            // Exactly 40 energy covers the cost. The upgrade spends all of it, so 0 is left and
            // the level becomes 2.
            PlayerData.Instance.AddPropNum(PropType.Energy, 40);
            Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 60\nclick BuildingItem[2].PropOnClick\nframes 200\n");

            Assert.Equal(0, PlayerData.Instance.GetPropNum(PropType.Energy));
            Assert.Equal(2, PlayerData.Instance.GetBuildingLevel(0, 2));
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            // The second city's last building costs crystals (row 241: 50).
            PlayerData.Instance.MaxCityIndex = 1;
            // The energy is plentiful, so only the 49 crystals fall short of the cost of 50.
            PlayerData.Instance.AddPropNum(PropType.Energy, 1000);
            PlayerData.Instance.AddPropNum(PropType.Crystal, 49);
            string output = Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 60\nclick BuildingItem[4].PropOnClick\nframes 60\nscreen\n");

            Assert.Contains("cityName: 丛林城", output);
            Assert.Contains("titleTxt: 是否观看广告获得星石?", output);
            // The energy is untouched, which shows this building charges crystals only.
            Assert.Equal(1000, PlayerData.Instance.GetPropNum(PropType.Energy));
            Assert.Equal(0, PlayerData.Instance.GetBuildingLevel(1, 4));
        });
    }

    [Fact]
    public void FinishingTheHighestCityUnlocksTheNextWithItsHero()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // City 0's buildings are set to 3, 3, 3, 3 and 2, a total of 14. One more level on the
            // last building finishes the city.
            SetCityLevels(0, 3, 3, 3, 3, 2);
            PlayerData.Instance.AddPropNum(PropType.Energy, 60);
            // The script has a check line after the upgrade, so the callback sees the state before
            // the reveal panel is closed.
            string output = Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 60\nclick BuildingItem.PropOnClick\nframes 200\nscreen\ncheck\n"
                + "click NewRolePanel.OnCloseClick\nframes 60\nscreen\n", () =>
            {
                // Finishing city 0 raises MaxCityIndex to 1 but leaves the player on city 0.
                Assert.Equal(1, PlayerData.Instance.MaxCityIndex);
                Assert.Equal(0, PlayerData.Instance.CurCityIndex);
            });

            Assert.Contains("== NewRolePanel", output);
            // Closing the reveal gives the second city's equipment clips.
            Assert.Contains("RewardItem0/nameText: 烈焰号碎片1", output);
            // Two reward items are listed once the reveal is closed, in slots 0 and 1.
            Assert.Contains("RewardItem1/nameText: 雷之翼碎片1", output);
        });
    }

    [Fact]
    public void SelectingAnUnlockedHeroMakesItTheCurrentOne()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // MaxCityIndex 1 unlocks hero 2. The player starts with hero 1 as CurRoleId.
            PlayerData.Instance.MaxCityIndex = 1;
            string output = Game.Play("frames 90\nclick BottomPage.RolePageOnClick\nframes 60\nclick RolePage.Role2OnClick\nframes 30\nclick RolePage.SelectOnClick\nframes 60\nscreen\n");

            Assert.Equal(2, PlayerData.Instance.CurRoleId);
            // Selecting a hero returns the home screen to MainPage.
            Assert.Equal(HomePageType.MainPage, HomePanel.Instance.GetCurHomePageType());
            Assert.Contains("-- MainPage", output);
        });
    }

    [Fact]
    public void ALockedHeroShowsItsUnlockTipAndCannotBeSelected()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 1;
            // The check line runs after the hidden select click, while hero 3 is still shown.
            // Role2 is clicked only after that.
            string output = Game.Play("frames 90\nclick BottomPage.RolePageOnClick\nframes 60\nclick RolePage.Role3OnClick\nframes 30\nscreen\nclick RolePage.SelectOnClick\ncheck\nclick RolePage.Role2OnClick\nframes 30\n", () =>
            {
                // Hero 3 needs the third city.
                Assert.True(RolePage.Instance.btnLock.activeSelf);
                Assert.False(RolePage.Instance.btnSelect.activeSelf);
            });

            Assert.Contains("tipText: 修复冰雪城解锁火焰超人", output);
            Assert.Contains("[click] RolePage.SelectOnClick is hidden", output);
            // Hero 2 is unlocked by the second city.
            Assert.False(RolePage.Instance.btnLock.activeSelf);
            Assert.True(RolePage.Instance.btnSelect.activeSelf);
            // The hidden select click changed nothing, so hero 1 is still current.
            Assert.Equal(1, PlayerData.Instance.CurRoleId);
        });
    }

    [Fact]
    public void AwakeningSpendsCapsulesAndRaisesTheLevel()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // MaxCityIndex 2 is the third city, which opens awakening.
            PlayerData.Instance.MaxCityIndex = 2;
            PlayerData.Instance.AddPropNum(PropType.Capsule, 12);
            string output = Game.Play("frames 90\nclick BottomPage.RolePageOnClick\nframes 60\nclick RolePage.UpgradeOnClick\nframes 60\nclick RoleUpgradePanel.OnUpgradeClick\nframes 60\nscreen\n");

            Assert.Contains("AwakenUpgrade level=1", output);
            Assert.Equal(1, PlayerData.Instance.RoleEffectLevel);
            // The first awakening costs 1 capsule, so 12 becomes 11. The panel then asks for 10
            // for the next level.
            Assert.Equal(11, PlayerData.Instance.GetPropNum(PropType.Capsule));
            Assert.Contains("curLvTxt: 1", output);
            Assert.Contains("capsuleTxt: 11", output);
            Assert.Contains("needCapsuleTxt: 10", output);
        });
    }

    [Fact]
    public void AwakeningNeedsTheThirdCityAndEnoughCapsules()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 1;
            // With only the second city unlocked, the role page hides the awakening button and
            // shows its lock content instead.
            Game.Play("frames 90\nclick BottomPage.RolePageOnClick\nframes 60\n");

            Assert.False(RolePage.Instance.btnUpgrade.activeSelf);
            Assert.True(RolePage.Instance.lockContent.activeSelf);
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 2;
            // The third city is unlocked but no capsules were added, so the panel shows its lock
            // and the upgrade click does nothing.
            string output = Game.Play("frames 90\nclick BottomPage.RolePageOnClick\nframes 60\nclick RolePage.UpgradeOnClick\nframes 60\nclick RoleUpgradePanel.OnUpgradeClick\nframes 60\nscreen\n");

            Assert.True(RoleUpgradePanel.Instance.btnLock.gameObject.activeSelf);
            Assert.False(RoleUpgradePanel.Instance.btnUpgrade.gameObject.activeSelf);
            Assert.DoesNotContain("AwakenUpgrade", output);
            // No AwakenUpgrade event and a level still at 0 show that nothing was spent or raised.
            Assert.Equal(0, PlayerData.Instance.RoleEffectLevel);
        });
    }

    [Fact]
    public void ARestartAfterAQuitOffersTheOfflineReward()
    {
        string dir = Isolated.NewSaveDir();
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.ScoreRecord = 1000;
            // The quit writes LastQuitTime into the shared folder's save.
            Game.Play("frames 90\nquit\n");
        }, dir);
        Isolated.Run(() =>
        {
            Game.Returning();
            // The quit time was saved on quit; the player now comes back 90 minutes later.
            Assert.InRange((DateTime.Now - PlayerData.Instance.LastQuitTime).TotalMinutes, 0, 1);
            // Moving the stored time back is what creates the absence. Both runs actually take
            // seconds.
            PlayerData.Instance.LastQuitTime = PlayerData.Instance.LastQuitTime.AddMinutes(-90);
            string output = Game.Play("frames 90\nscreen\nclick OfflinePanel.OnGetClick\nframes 60\n");

            Assert.Contains("== OfflinePanel", output);
            Assert.Contains("timeTxt: 1小时30分", output);
            // 90 / 10 * 26 energy and 90 / 10 * 0.67 jewels, at the first city and the second dan.
            Assert.Contains("RewardItem0/countText: 234", output);
            Assert.Equal(234, PlayerData.Instance.GetPropNum(PropType.Energy));
            Assert.Equal(6, PlayerData.Instance.GetPropNum(PropType.Jewel));
        }, dir);
    }

    [Fact]
    public void TheOfflineRewardFollowsCityAndDanAndStopsAt240Minutes()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.ScoreRecord = 3000;
            // ScoreRecord 3000 and the second city change the rates compared with the test above,
            // which has 1000 and the first city.
            PlayerData.Instance.MaxCityIndex = 1;
            // A save from an earlier start, last quit five hours ago.
            PlayerData.Instance.SaveData();
            // 300 minutes are set back, but the reward counts at most 240, which shows as 4 hours.
            PlayerData.Instance.LastQuitTime = DateTime.Now.AddMinutes(-300);
            string output = Game.Play("frames 90\nscreen\n");

            // 240 / 10 * 26 * 2.38095238 * 1.5 and 240 / 10 * 0.67 * 2.38095238 * 1.5.
            Assert.Contains("timeTxt: 4小时0分0秒", output);
            Assert.Contains("danAddTxt: 150%", output);
            // For energy, 24 steps × 26 = 624, × 2.38095238 ≈ 1485.7, × 1.5 ≈ 2228.6, and 2228 is
            // shown. For jewels, 24 × 0.67 = 16.08, × 2.38095238 ≈ 38.3, × 1.5 ≈ 57.4, and 57 is
            // shown.
            Assert.Contains("RewardItem0/countText: 2228", output);
            Assert.Contains("RewardItem1/countText: 57", output);
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            // The first dan earns nothing; the empty jewel item is hidden.
            PlayerData.Instance.SaveData();
            // No ScoreRecord is set here, so the player is in the first dan. An hour away then
            // yields nothing.
            PlayerData.Instance.LastQuitTime = DateTime.Now.AddMinutes(-60);
            string output = Game.Play("frames 90\nscreen\n");

            Assert.Contains("RewardItem0/countText: 0", output);
            // The panel is found through FindObjectOfType, and its second reward item, the jewels,
            // is inactive.
            Assert.False(UnityEngine.Object.FindObjectOfType<OfflinePanel>().rewardItems[1].gameObject.activeSelf);
        });
    }

    /// <summary>Building levels of one city, as a loaded save would hold them.</summary>
    internal static void SetCityLevels(int city, params int[] levels)
    {
        // Only the given city's entry is changed. Other cities keep their levels.
        PlayerCityItem item = PlayerData.Instance.playerData.cityInfo.CityList[city];
        item.buildingLevels.Clear();
        // The levels replace the old list entirely. Its length follows the arguments, so passing
        // fewer levels shortens the list.
        item.buildingLevels.AddRange(levels);
        item.totalLevel = 0;
        foreach (int level in levels)
        {
            // totalLevel is rebuilt as the sum of the levels. For example, 3, 3, 3, 3 and 2 gives
            // 14.
            item.totalLevel += level;
        }
    }
}
