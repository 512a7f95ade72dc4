using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The run through the start: start, steer, collect, die, revive, pause and settle,
/// with the rules they rest on. The first section (City section 1) lies from z 23.8: centre coins
/// at z 27.8-39.8, a low obstacle across the centre at 47.8, a wall on the left at 67.8, a high
/// obstacle on the right at 79.8.
/// </summary>
public class RunTests
{
    /// <summary>
    /// Tap Start, take the first power-up of the offer that opens with the run, close the reward.
    /// On the player's fifth game that power-up is the magnet, so every run here is the same.
    /// </summary>
    private const string Start = "frames 90\nclick MainPage.StartOnClick\nframes 60\n"
        + "click ADReward2Panel.OnReward1Click 1\nframes 30\nclick RewardPanel.CloseOnClick\n";

    [Fact]
    public void ARunScoresItsCoinsDiesAndSettlesIntoTheEnergy()
    {
        Isolated.Run(() =>
        {
            Returning();
            PlayerData.Instance.ScoreRecord = 20;
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\ncheck\nframes 60\nclick MainPage.StartOnClick\n"
                + "click ADReward2Panel.OnReward1Click 1\nframes 30\nclick RewardPanel.CloseOnClick\n"
                + "frames 150\ncheck\nframes 80\ncheck\nframes 160\nclick RebornPanel.OnCostRebornClick\nframes 15\ncheck\n"
                + "click TipsPanel.OnCloseClick\nframes 15\ncheck\nframes 400\ncheck\nscreen\nclick CashLuckyRewardPanel.OnCloseClick\nframes 30\n"
                + "click ScorePanel.HomeOnClick\nframes 60\nscreen\n",
                () =>
                {
                    // Raycasts are off during the intro, so a second Start tap reaches nothing.
                    Assert.False(UIManager.Instance.GetComponent<GraphicRaycaster>().enabled);
                },
                () =>
                {
                    Assert.True(GameData.Instance.ScoreCount > 20);
                    Assert.InRange(GameData.Instance.EnergyCount, 3, 5);
                    Assert.Equal(GameData.Instance.EnergyCount.ToString(), GameUIPanel.Instance.energyText.text);
                },
                () =>
                {
                    // Straight on into the low obstacle: dead, the revive screen opens.
                    Assert.True(GameData.Instance.IsDead);
                    Assert.Equal(PanelType.RebornPanel, UIManager.Instance.CurPanelType);
                    Assert.Equal("6", GameUIPanel.Instance.energyText.text);
                    Assert.Equal("47", GameUIPanel.Instance.scoreText.text);
                },
                () => Assert.Equal(PanelType.TipsPanel, UIManager.Instance.CurPanelType),
                () =>
                {
                    // Closing the tips gives the countdown its 6 s again.
                    Assert.Equal(PanelType.RebornPanel, UIManager.Instance.CurPanelType);
                    Assert.Equal("5", UnityEngine.Object.FindObjectOfType<RebornPanel>().countDownTxt.text);
                },
                () =>
                {
                    // Behind the score screen the run's curve has flattened, though the death's fall stops the pushes.
                    Assert.Equal(0f, Shader.GetGlobalFloat("_TurnOnCurve"));
                    Assert.Equal(Vector4.zero, Shader.GetGlobalVector("_UVOffset"));
                });

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("[event] AD_NoEnoughJewel_Show", output);
            Assert.Contains("== ScorePanel\n  scoreMultipleText: x1\n  scoreRecordText: 47\n  energyText: 6\n", output);
            // Once the run has begun, home and its Start button are gone.
            Assert.Contains("[click] not found: MainPage.StartOnClick", output);
            Assert.Contains("scoreRecordText: 47\n  titleTxt", output);
            Assert.Contains("-- TopPage\n  energyText: 6\n", output);
            Assert.Equal(6, PlayerData.Instance.GetPropNum(PropType.Energy));
            Assert.Equal(47, PlayerData.Instance.ScoreRecord);
        });
    }

    [Fact]
    public void PauseStopsTheScoreCloseLetsItGoOnAndHomeSettles()
    {
        Isolated.Run(() =>
        {
            Returning();
            float paused = 0;
            string output = Game.Play(Start + "frames 60\nclick GameUIPanel.PauseOnClick\nframes 15\ncheck\nframes 60\ncheck\n"
                + "click PausePanel.CloseOnClick\nframes 60\ncheck\nclick GameUIPanel.PauseOnClick\nframes 15\n"
                + "click PausePanel.ContinueOnClick\nframes 15\ncheck\nclick GameUIPanel.PauseOnClick\nframes 15\n"
                + "click PausePanel.HomeOnClick\nframes 30\nscreen\nframes 65\nclick CashLuckyRewardPanel.OnCloseClick\nframes 5\n"
                + "click ScorePanel.HomeOnClick\nframes 150\ncheck\n",
                () =>
                {
                    Assert.True(GameData.Instance.IsPause);
                    Assert.Equal(PanelType.PausePanel, UIManager.Instance.CurPanelType);
                    paused = GameData.Instance.ScoreCount;
                },
                () =>
                {
                    Assert.Equal(paused, GameData.Instance.ScoreCount);
                    Assert.Equal(Mathf.RoundToInt(paused).ToString(), GameUIPanel.Instance.scoreText.text);
                },
                () =>
                {
                    Assert.False(GameData.Instance.IsPause);
                    Assert.True(GameData.Instance.ScoreCount > paused + 5);
                },
                () =>
                {
                    // Continue closes the pause menu as Close does.
                    Assert.False(GameData.Instance.IsPause);
                    Assert.Equal(PanelType.GameUIPanel, UIManager.Instance.CurPanelType);
                },
                () =>
                {
                    // Home within the 3 s that the run's curve takes to flatten keeps the home curve.
                    Assert.Equal(SceneCurveData.Instance.homeCurveConfig.curveOffset, SceneCurveController.Instance.curveOffset);
                    Assert.True(SceneCurveController.Instance.turnOnCurve);
                });

            Assert.DoesNotContain("Exception", output);
            // Home from the pause menu ends the run through the score screen.
            string last = output.Substring(output.LastIndexOf("[click] PausePanel.HomeOnClick"));
            Assert.Contains("== ScorePanel", last);
            Assert.DoesNotContain("== GameUIPanel", last);
            Assert.False(GameData.Instance.IsRunning);
            Assert.Equal(5, PlayerData.Instance.GameCount);
        });
        Isolated.Run(() =>
        {
            // The guided first run has no pause.
            string output = Game.Play("frames 30\nclick GameUIPanel.PauseOnClick\nframes 15\ncheck\n", () =>
            {
                Assert.False(GameData.Instance.IsPause);
                Assert.Equal(PanelType.GameUIPanel, UIManager.Instance.CurPanelType);
            });
            Assert.DoesNotContain("PausePanelStart", output);
        });
    }

    [Fact]
    public void APowerUpBarTakesTheFreeSlotWhenAnEarlierOneEnds()
    {
        Isolated.Run(() =>
        {
            Returning();
            PlayerPropControl props = null;
            // The offer's magnet runs; double coins start, the magnet ends, double score starts;
            // a short shield flashes in its last three seconds.
            string output = Game.Play(Start + "frames 10\ncheck\nframes 10\ncheck\nframes 10\ncheck\nframes 10\ncheck\nframes 60\ncheck\n",
                () =>
                {
                    props = PlayerController.Instance.playerPropController;
                    props.StartDoubleCoin(false);
                },
                () => props.EndMagnet(),
                () => props.StartDoubleScore(),
                () =>
                {
                    Assert.Equal(120, GameUIPanel.Instance.doublecoinFillAmount.transform.localPosition.x);
                    Assert.Equal(340, GameUIPanel.Instance.doublescoreFillAmount.transform.localPosition.x);
                    GameData.Instance.totalProtextShieldTime = 0;
                    props.StartProtectShield(3.5f);
                },
                () => Assert.True(props.transform.Find("tx_hudun_01").GetComponent<Renderer>().material.GetFloat("_Brightness") >= 1));
            Assert.DoesNotContain("Exception", output);
        });
    }

    [Fact]
    public void SwipesChangeLaneWithinThreeLanesBounceOffASideAndJumpAndRollPastObstacles()
    {
        Isolated.Run(() =>
        {
            Returning();
            string output = Game.Play(Start + "frames 20\nswipe left\nframes 8\ncheck\nswipe left\nframes 8\ncheck\n"
                + "swipe right\nswipe right\nswipe right\nframes 8\ncheck\nswipe left\nframes 100\n"
                + "swipe up\ncheck\nframes 104\nswipe left\nframes 8\ncheck\nswipe right\nframes 18\nswipe down\ncheck\nframes 30\ncheck\n",
                () => Assert.Equal(-1.8f, X()),
                // The left lane is the last one.
                () => Assert.Equal(-1.8f, X()),
                () => Assert.Equal(1.8f, X()),
                () =>
                {
                    // Up jumps, over the low obstacle across the centre at z 47.8.
                    Assert.Equal(0f, X());
                    Assert.Equal(PlayerMoveController.PlayerMoveState.Jump, State());
                    Assert.InRange(PlayerController.Instance.selfTran.position.z, 41f, 44f);
                },
                () =>
                {
                    // A swipe into the side of the wall on the left bounces back to the centre.
                    Assert.Equal(0f, X());
                    Assert.InRange(PlayerController.Instance.selfTran.position.z, 67f, 70f);
                    Assert.False(GameData.Instance.IsDead);
                },
                // Down rolls, under the high obstacle on the right at z 79.8.
                () => Assert.Equal(PlayerMoveController.PlayerMoveState.Roll, State()),
                () =>
                {
                    Assert.True(PlayerController.Instance.selfTran.position.z > 81f);
                    Assert.False(GameData.Instance.IsDead);
                });

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("RebornPanelStart", output);
        });
    }

    [Fact]
    public void TheCameraCatchesUpAfterTwoQuickLaneChanges()
    {
        Isolated.Run(() =>
        {
            Returning();
            string output = Game.Play(Start + "frames 20\nswipe left\nframes 40\nswipe right\nswipe right\nframes 60\ncheck\n", () =>
            {
                Assert.Equal(1.8f, X());
                Assert.Equal(1.8f, (float)Math.Round(PlayerCamera.Instance.transform.position.x, 1));
            });
            Assert.DoesNotContain("Exception", output);
        });
    }

    [Fact]
    public void OnAPhoneWithCommaDecimalsTheTrackStillStandsInItsThreeLanes()
    {
        Isolated.Run(() =>
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Returning();
                // The section table writes 1.8 for the side lanes, with a dot.
                Game.Play(Start + "frames 20\ncheck\n", () =>
                    Assert.All(UnityEngine.Object.FindObjectsOfType<ItemBase>(), item => Assert.InRange(Math.Abs(item.transform.position.x), 0f, 1.81f)));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        });
    }

    [Fact]
    public void AFreeReviveIsSpentOnAFrontHitInsteadOfTheReviveScreen()
    {
        Isolated.Run(() =>
        {
            Returning();
            // A free revive, as the checkpoint offer's third slot gives one.
            string output = Game.Play(Start + "check\nframes 260\ncheck\n",
                () => GameData.Instance.FreeRebornCount = 1,
                () =>
                {
                    Assert.False(GameData.Instance.IsDead);
                    Assert.Equal(0, GameData.Instance.FreeRebornCount);
                    Assert.Equal(PanelType.GameUIPanel, UIManager.Instance.CurPanelType);
                    Assert.True(PlayerController.Instance.selfTran.position.z > 50f);
                });

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("RebornPanelStart", output);
        });
    }

    [Fact]
    public void TheScoreIsTheDistanceTimesTheCityMultiple()
    {
        Isolated.Run(() =>
        {
            Returning();
            PlayerData.Instance.UpgradeBuilding(0, 0);
            float z0 = 0, score0 = 0;
            string output = Game.Play(Start + "check\nframes 150\ncheck\n",
                () =>
                {
                    z0 = PlayerController.Instance.selfTran.position.z;
                    score0 = GameData.Instance.ScoreCount;
                },
                () =>
                {
                    float run = PlayerController.Instance.selfTran.position.z - z0;
                    Assert.Equal("x2", GameUIPanel.Instance.scoreMultipleText.text);
                    // Score is added every third frame, so it trails the distance by up to 3 frames.
                    Assert.InRange(GameData.Instance.ScoreCount - score0, 2 * (run - 0.7f), 2 * (run + 0.7f));
                    Assert.Equal(Mathf.RoundToInt(GameData.Instance.ScoreCount).ToString(), GameUIPanel.Instance.scoreText.text);
                });
            Assert.DoesNotContain("Exception", output);
        });
    }

    [Fact]
    public void KillsTurnIntoChestsByTheSettingAndTheRemainderIsCarried()
    {
        Isolated.Run(() =>
        {
            Returning();
            PlayerData.Instance.HitMonster = 30;
            int empty = TreasureMgr.Instance.GetEmptyCount();
            Game.Play(Start + "frames 30\ncheck\n" + EndByPause, () => GameData.Instance.HitMonster = 45);

            // (30 + 45) / 50: one chest, 25 kept for the next.
            Assert.Equal(25, PlayerData.Instance.HitMonster);
            Assert.Equal(empty - 1, TreasureMgr.Instance.GetEmptyCount());
        });
        Isolated.Run(() =>
        {
            Returning();
            PlayerData.Instance.HitMonster = 10;
            int empty = TreasureMgr.Instance.GetEmptyCount();
            Game.Play(Start + "frames 30\ncheck\n" + EndByPause, () => GameData.Instance.HitMonster = 5);

            Assert.Equal(15, PlayerData.Instance.HitMonster);
            Assert.Equal(empty, TreasureMgr.Instance.GetEmptyCount());
        });
        Isolated.Run(() =>
        {
            // A chest and a new dan: the chest's panel opens once, after the new dan panel, however
            // quickly the player closes them.
            Returning();
            PlayerData.Instance.HitMonster = 30;
            string output = Game.Play(Start + "frames 30\ncheck\nclick GameUIPanel.PauseOnClick\nframes 15\nclick PausePanel.HomeOnClick\nframes 105\n"
                + "click NewDanPanel.OnCloseClick\nframes 5\nclick NewTreasurePanel.OnCloseClick\nframes 60\ncheck\n",
                () =>
                {
                    GameData.Instance.HitMonster = 45;
                    GameData.Instance.ScoreCount = 1500;
                },
                () => Assert.Equal(PanelType.CashLuckyRewardPanel, UIManager.Instance.CurPanelType));
            Assert.DoesNotContain("Exception", output);
        });
    }

    [Fact]
    public void TheMultiplierAdPaysFiveThreeOrTwoTimesTheRunEnergy()
    {
        Isolated.Run(() => AssertMultiplied(299, 5));
        Isolated.Run(() => AssertMultiplied(300, 3));
        Isolated.Run(() => AssertMultiplied(500, 3));
        Isolated.Run(() => AssertMultiplied(501, 2));
    }

    [Fact]
    public void APaidReviveCostsTheLoginDaysTimesFiveToThePaidRevivesOfTheDay()
    {
        Isolated.Run(() =>
        {
            Returning();
            PlayerRebornInfo info = PlayerData.Instance.playerData.rebornInfo;
            // Seven login days count as five; one revive already paid today: 5 x 5^1.
            info.loginTime = 7;
            info.costRebornTime = 1;
            info.lastLoginDay = DateTime.Now.Date;
            PlayerData.Instance.AddPropNum(PropType.Jewel, 30);
            string output = Game.Play(Start + "frames 400\ncheck\nclick RebornPanel.OnCostRebornClick\nframes 30\ncheck\n",
                () => Assert.Equal("25", UnityEngine.Object.FindObjectOfType<RebornPanel>().costBtnTxt.text),
                () =>
                {
                    Assert.Equal(5, PlayerData.Instance.GetPropNum(PropType.Jewel));
                    Assert.Equal(2, info.costRebornTime);
                    Assert.False(GameData.Instance.IsDead);
                    Assert.Equal(PanelType.GameUIPanel, UIManager.Instance.CurPanelType);
                });
            Assert.DoesNotContain("Exception", output);
        });
        Isolated.Run(() =>
        {
            Returning();
            PlayerRebornInfo info = PlayerData.Instance.playerData.rebornInfo;
            // Three paid revives today: no more offered.
            info.loginTime = 1;
            info.costRebornTime = 3;
            info.lastLoginDay = DateTime.Now.Date;
            Game.Play(Start + "frames 400\ncheck\n",
                () => Assert.False(UnityEngine.Object.FindObjectOfType<RebornPanel>().costRebornBtn.gameObject.activeSelf));
        });
    }

    /// <summary>Pause at once and go home from the pause menu: the score screen settles the run.</summary>
    private const string EndByPause = "click GameUIPanel.PauseOnClick\nframes 15\nclick PausePanel.HomeOnClick\nframes 150\n";

    /// <summary>A run that has collected the given energy ends; the score screen's ad multiplies it.</summary>
    private static void AssertMultiplied(int runEnergy, int times)
    {
        Returning();
        Game.Play(Start + "frames 30\ncheck\n" + EndByPause + "click CashLuckyRewardPanel.OnCloseClick\nframes 30\nclick ScorePanel.OnMultBtnClick\nframes 5\n",
            () => GameData.Instance.EnergyCount = runEnergy);
        Assert.Equal(times + "倍奖励", ScorePanel.Instance.multRewardTxt.text);
        Assert.Equal(runEnergy * times, PlayerData.Instance.GetPropNum(PropType.Energy));
    }

    private static float X()
    {
        return (float)Math.Round(PlayerController.Instance.selfTran.position.x, 1);
    }

    private static PlayerMoveController.PlayerMoveState State()
    {
        return PlayerController.Instance.playerMoveController.playerState;
    }

    /// <summary>A player who has been through the tutorial, on their fifth game (see Start).</summary>
    private static void Returning()
    {
        Game.Returning();
        PlayerData.Instance.GameCount = 4;
    }
}
