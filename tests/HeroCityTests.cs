using System;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The fifth hero and what the last city opens (maxCityIndex 4: its amounts, awakening past level
/// 10, City5 with its one lane), the guided first awakening, and the falling pieces of the track.
/// </summary>
public class HeroCityTests
{
    /// <summary>Tap Start on the fifth game (the offer's first power-up is the magnet) and take it.</summary>
    private const string Start = "frames 90\nclick MainPage.StartOnClick\nframes 60\n"
        + "click ADReward2Panel.OnReward1Click 1\nframes 10\nclick RewardPanel.CloseOnClick\n";

    /// <summary>The first section's jump obstacle, then its checkpoint's offer.</summary>
    private const string ToTheCheckpoint = "frames 190\nswipe up\nframes 600\n";

    [Fact]
    public void TheLastCityRevealsTheFifthHeroWhoCanThenBeChosen()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 3;
            HomeTests.SetCityLevels(3, 3, 3, 3, 3, 2);
            PlayerData.Instance.AddPropNum(PropType.Crystal, 450);
            string output = Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 60\nclick BuildingItem.PropOnClick\nframes 200\ncheck\n"
                + "click NewRolePanel.OnCloseClick\nframes 60\nclick BottomPage.RolePageOnClick\nframes 60\nclick RolePage.Role5OnClick\nframes 30\n"
                + "click RolePage.SelectOnClick\nframes 60\n", () =>
            {
                Assert.Equal(PanelType.NewRolePanel, UIManager.Instance.CurPanelType);
                Assert.EndsWith("name-role5", UnityEngine.Object.FindObjectOfType<NewRolePanel>().nameImg.sprite.name);
                Assert.Equal(4, PlayerData.Instance.MaxCityIndex);
            });

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(5, PlayerData.Instance.CurRoleId);
        });
    }

    [Fact]
    public void AtTheFifthCityTheVideoTheOfflineRewardAChestAndTheRunsOfferPayItsAmounts()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 4;
            PlayerData.Instance.ScoreRecord = 1000;
            // A save written by an earlier start, an hour ago.
            PlayerData.Instance.SaveData();
            PlayerData.Instance.LastQuitTime = DateTime.Now.AddMinutes(-60);
            TreasureDataInfo slot = PlayerTreasureData.Instance.treasureDataParam.treasureDataParams[0];
            slot.itemId = 3;
            slot.state = TreasureState.Get;
            string output = Game.Play("frames 90\nscreen\nclick OfflinePanel.OnGetClick\nframes 30\nclick RewardPanel.CloseOnClick\nframes 30\n"
                + "click TopPage.EnergyOnClick\nframes 30\nclick TipsPanel.OnAdClick\nframes 30\ncheck\nclick RewardPanel.CloseOnClick\nframes 30\n"
                + "click GetRollChangePanel.OnCloseClick\nframes 30\nclick BoxItem.OnGetClick\nframes 30\n", () =>
            {
                // 60 / 10 * 26 * 3.348 at the second dan, then the fifth city's 500 from the video.
                Assert.Equal(522 + 500, PlayerData.Instance.GetPropNum(PropType.Energy));
            });

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("RewardItem0/countText: 522", output);
            // The awakening chest's fifth-city awards: 1500 or 2000 energy and 25 or 50 capsules.
            Assert.Contains(PlayerData.Instance.GetPropNum(PropType.Energy) - 1022, new[] { 1500, 2000 });
            Assert.Contains(PlayerData.Instance.GetPropNum(PropType.Capsule), new[] { 25, 50 });
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 4;
            PlayerData.Instance.GameCount = 4;
            string output = Game.Play(Start + ToTheCheckpoint + "screen\n");

            Assert.DoesNotContain("Exception", output);
            Assert.Matches("desc2Txt: (能量币x500|星石x100|奥特宝石x25)\n", output);
            Assert.Matches("desc3Txt: (免费复活1次|装备碎片x1|奥特胶囊x25)\n", output);
        });
    }

    [Fact]
    public void AwakeningGoesPastLevelTenOnlyWithTheFifthCity()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 3;
            PlayerData.Instance.RoleEffectLevel = 10;
            PlayerData.Instance.AddPropNum(PropType.Capsule, 55);
            Game.Play("frames 90\nclick BottomPage.RolePageOnClick\nframes 60\nclick RolePage.UpgradeOnClick\nframes 60\n");

            Assert.True(RoleUpgradePanel.Instance.btnLock.gameObject.activeSelf);
            Assert.False(RoleUpgradePanel.Instance.btnUpgrade.gameObject.activeSelf);
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 4;
            PlayerData.Instance.RoleEffectLevel = 10;
            PlayerData.Instance.AddPropNum(PropType.Capsule, 55);
            string output = Game.Play("frames 90\nclick BottomPage.RolePageOnClick\nframes 60\nclick RolePage.UpgradeOnClick\nframes 60\n"
                + "click RoleUpgradePanel.OnUpgradeClick\nframes 60\n");

            Assert.Contains("AwakenUpgrade level=11", output);
            Assert.Equal(11, PlayerData.Instance.RoleEffectLevel);
            Assert.Equal(0, PlayerData.Instance.GetPropNum(PropType.Capsule));
        });
    }

    [Fact]
    public void TheGuidedAwakeningSpendsTheCapsuleTheThirdCityGave()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerGuideData.Instance.IsRoleUpgrade = true;
            PlayerData.Instance.MaxCityIndex = 1;
            HomeTests.SetCityLevels(1, 3, 3, 3, 3, 2);
            PlayerData.Instance.AddPropNum(PropType.Crystal, 150);
            string output = Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 60\nclick BuildingItem.PropOnClick\nframes 200\n"
                + "click NewRolePanel.OnCloseClick\nframes 60\ncheck\nclick GuidePanel.RoleUpRewardTipClick\nframes 30\n"
                + "click GuidePanel.RoleUpEnterRolePageClick\nframes 30\nclick GuidePanel.EnterRoleUpPanelClick\nframes 60\n"
                + "click GuidePanel.RoleUpClick\nframes 60\n",
                () => Assert.Equal(1, PlayerData.Instance.GetPropNum(PropType.Capsule)));

            Assert.Contains("AwakenUpgrade level=1", output);
            Assert.Equal(1, PlayerData.Instance.RoleEffectLevel);
            Assert.Equal(0, PlayerData.Instance.GetPropNum(PropType.Capsule));
        });
    }

    // The second section (from z 103.8) has a fallen pole across the road at 143.8 to roll under,
    // then a big ball that drops from the sky at 181.8 and rolls down the centre lane. The run takes
    // the first checkpoint in the left lane, past the power-up it drops in the centre.
    [Fact]
    public void ARunRollsUnderTheFallenPoleAndMeetsTheBallThatFalls()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.GameCount = 4;
            string output = Game.Play(Start + "frames 190\nswipe up\nframes 140\nswipe left\nframes 460\n"
                + "click ADReward3Panel.OnReward2Click 1\nframes 20\nclick RewardPanel.CloseOnClick\nframes 90\ncheck\n"
                + "frames 50\nswipe right\nframes 44\nswipe down\nframes 30\ncheck\nframes 90\ncheck\n",
                () =>
                {
                    // Within fallDownDistance the ball drops.
                    Transform ball = UnityEngine.Object.FindObjectOfType<BigBallObs>().transform;
                    Assert.InRange(ball.position.y, 1f, 39f);
                    Assert.Equal(181.8f, ball.position.z, 1);
                },
                () =>
                {
                    Assert.Equal(PlayerMoveController.PlayerMoveState.Roll, PlayerController.Instance.playerMoveController.playerState);
                    Assert.Equal(0f, PlayerController.Instance.selfTran.position.x);
                    Assert.True(PlayerController.Instance.selfTran.position.z > 145f);
                    Assert.False(GameData.Instance.IsDead);
                },
                () =>
                {
                    // Still in its lane, the player meets the ball rolling at it.
                    Transform ball = UnityEngine.Object.FindObjectOfType<BigBallObs>().transform;
                    Assert.Equal(PanelType.RebornPanel, UIManager.Instance.CurPanelType);
                    Assert.Equal(0f, ball.position.y);
                    Assert.InRange(ball.position.z - PlayerController.Instance.selfTran.position.z, 0f, 2f);
                    Assert.True(ball.position.z < 170f);
                });

            Assert.DoesNotContain("Exception", output);
        });
    }

    // A one-lane door leads to a random unlocked city; taken to City5 the run keeps to one lane, with
    // the single-run camera and the background particles, until the lane prop of City5's section.
    [Fact]
    public void AOneLaneDoorCanLeadToCity5WhichRunsOnOneLaneUntilItsLaneProp()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerData.Instance.MaxCityIndex = 4;
            PlayerData.Instance.GameCount = 4;
            // The first trip to the sky is over, so doors lead to cities.
            PlayerData.Instance.SkyGameCount = 1;
            HashSet<SceneType> ways = new HashSet<SceneType>();
            string output = Game.Play(Start + "frames 20\ncheck\nframes 120\ncheck\nswipe left\nframes 10\ncheck\n"
                + "frames 124\nswipe up\nframes 60\ncheck\nswipe left\nframes 10\ncheck\n",
                () =>
                {
                    // The door is placed ahead in the player's lane; it leads where TurnDoorManager says.
                    Transform door = PoolManager.Pools["ItemPool"].Spawn("TurnDoorObsSingle");
                    door.position = PlayerController.Instance.selfTran.position + new Vector3(0, 0, 6);
                    TurnDoorProp prop = door.GetComponent<TurnDoorProp>();
                    FieldInfo way = typeof(GateProp).GetField("sceneType", BindingFlags.Instance | BindingFlags.NonPublic);
                    for (int i = 0; i < 100; i++)
                    {
                        prop.InitData(22);
                        ways.Add((SceneType)way.GetValue(prop));
                    }
                    for (int i = 0; i < 100 && (SceneType)way.GetValue(prop) != SceneType.City5; i++)
                    {
                        prop.InitData(22);
                    }
                },
                () =>
                {
                    Assert.Equal(SceneType.City5, GameData.Instance.CurRunSceneType);
                    Assert.Equal(PlayerInputControllor.InputLaneModel.SingleLane, PlayerController.Instance.playerInputController.inputLaneModel);
                    Assert.Equal(PlayerCamera.CameraType.SingleRun, PlayerCamera.Instance.curCameraType);
                    Assert.True(BgCamera.Instance.BgPS.activeSelf);
                },
                // One lane: a side swipe does nothing.
                () => Assert.Equal(0f, PlayerController.Instance.selfTran.position.x),
                () =>
                {
                    Assert.False(GameData.Instance.IsDead);
                    Assert.Equal(PlayerInputControllor.InputLaneModel.MultiLane, PlayerController.Instance.playerInputController.inputLaneModel);
                    Assert.Equal(PlayerCamera.CameraType.Run, PlayerCamera.Instance.curCameraType);
                    Assert.False(BgCamera.Instance.BgPS.activeSelf);
                },
                () => Assert.Equal(-1.8f, PlayerController.Instance.selfTran.position.x));

            Assert.DoesNotContain("Exception", output);
            Assert.Equal(new HashSet<SceneType> { SceneType.City2, SceneType.City3, SceneType.City4, SceneType.City5 }, ways);
            Assert.Contains("[event] Level_Gate Level=City5", output);
        });
    }
}
