/*
 * Checks the player data singletons, some through scripted play and some by calling their methods
 * directly with no Game.Play. The save test passes one folder to two runs: the first changes many
 * singletons and pauses, the second only starts and reads them back. The daily-task and offer
 * tests start a run, then drive GameData or the panels themselves and read the counters or the
 * dumped reward panel.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's saves and props, and the rules that the mends of the first-commit calls changed
/// (daily task counters, the in-run reward offers).
/// </summary>
public class DataTests
{
    // The app sent to the background (pause, no quit) writes every save; the next start reads it.
    [Fact]
    public void APauseSavesEveryPlayerDataAndTheNextStartReadsThemBack()
    {
        string dir = Isolated.NewSaveDir();
        Isolated.Run(() =>
        {
            Game.Returning();
            SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Energy, 100);
            SingletonBase<PlayerData>.Instance.AddPropNum(PropType.Plane_Clip_3_1, 1);
            SingletonBase<PlayerTaskData>.Instance.TaskId = 3;
            SingletonBase<PlayerAchievementData>.Instance.AddCount("RunCount", 4);
            SingletonBase<PlayerFreeToyData>.Instance.AddToyProgressCount(FreeToyType.CardA, 2);
            SingletonBase<PlayerCashTurnTableData>.Instance.AddRewardProgressCount(PropType.Crystal, 5);
            PlayerDailyTaskData daily = SingletonBase<PlayerDailyTaskData>.Instance;
            // Today's creation time and three tasks are stored, and task 2 at index 0 is given 3
            // of its target of 5.
            daily.CreateTime = DateTime.Now;
            daily.AddTaskInfo(new DailyTaskInfo { taskId = 2, targetCount = 5 });
            daily.AddTaskInfo(new DailyTaskInfo { taskId = 4, targetCount = 1 });
            daily.AddTaskInfo(new DailyTaskInfo { taskId = 1, targetCount = 1 });
            daily.SetTaskCountId(2, 3);
            // The building prop bought on the city page leaves 80 of the 100 energy added above,
            // and raises building (0, 0) to level 1. The high-quality switch is set before the
            // pause writes the saves.
            Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 30\nclick BuildingItem.PropOnClick\nframes 30\n"
                + "click TopPage.SettingOnClick\nframes 30\nclick SettingPanel.highToggle\nframes 5\npause\n");
        }, dir);
        Isolated.Run(() =>
        {
            // Returning is not called in this run; the dump shows the home panel with no guide,
            // read from the folder's saves.
            string output = Game.Play("frames 90\nscreen\n");
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("== HomePanel", output);
            Assert.DoesNotContain("GuidePanel", output);
            Assert.Contains("energyText: 80", output);
            Assert.Contains("scoreMultipleText: x2", output);
            PlayerData player = SingletonBase<PlayerData>.Instance;
            Assert.Equal(80, player.GetPropNum(PropType.Energy));
            Assert.Equal(1, player.GetBuildingLevel(0, 0));
            Assert.Equal(DeviceQualityLevel.High, SingletonBase<PlayerSettingData>.Instance.QualityLevel);
            // The Plane_Clip_3_1 prop is stored as clip 1 in plane 3's list.
            Assert.Equal(new List<int> { 1 }, SingletonBase<PlayerEquipData>.Instance.GetPlaneClipList(3));
            Assert.Equal(3, SingletonBase<PlayerTaskData>.Instance.TaskId);
            Assert.Equal(4, SingletonBase<PlayerAchievementData>.Instance.GetCount("RunCount"));
            Assert.Equal(2, SingletonBase<PlayerFreeToyData>.Instance.GetToyProgressCount(FreeToyType.CardA));
            Assert.Equal(5, SingletonBase<PlayerCashTurnTableData>.Instance.GetRewardProgressCount(PropType.Crystal));
            // Index 0 still holds task 2, with the count of 3 set before the save.
            Assert.Equal(2, SingletonBase<PlayerDailyTaskData>.Instance.GetTaskId(0));
            Assert.Equal(3, SingletonBase<PlayerDailyTaskData>.Instance.GetTaskCount(0));
        }, dir);
    }

    // Currencies count up and down with their change events; clip ids go to the plane or wing they belong to.
    [Fact]
    public void PropsAddAndReduceWithTheirEventsAndClipsGoToTheirEquipment()
    {
        Isolated.Run(() =>
        {
            PlayerData player = SingletonBase<PlayerData>.Instance;
            List<string> events = new List<string>();
            // Each event receives the new total rather than the change, so reducing 20 from 50
            // reports 30.
            player.EnergyChange += n => events.Add("Energy " + n);
            player.CrystalChange += n => events.Add("Crystal " + n);
            player.JewelChange += n => events.Add("Jewel " + n);
            player.AddPropNum(PropType.Energy, 50);
            player.ReducePropNum(PropType.Energy, 20);
            player.AddPropNum(PropType.Jewel, 5);
            // No event fires for Capsule, so the event list holds only the three currency changes.
            player.AddPropNum(PropType.Capsule, 3);
            Assert.Equal(new[] { "Energy 50", "Energy 30", "Jewel 5" }, events);
            Assert.Equal(30, player.GetPropNum(PropType.Energy));
            Assert.Equal(3, player.GetPropNum(PropType.Capsule));
            // HasProp passes when the count reaches the amount: 30 passes, 31 fails, and 0 passes
            // even with no Crystal.
            Assert.True(player.HasProp(PropType.Energy, 30));
            Assert.False(player.HasProp(PropType.Energy, 31));
            Assert.False(player.HasProp(PropType.Crystal, 1));
            Assert.True(player.HasProp(PropType.Crystal, 0));

            PlayerEquipData equip = SingletonBase<PlayerEquipData>.Instance;
            List<int> planes = new List<int>();
            equip.PlaneClipChange += id => planes.Add(id);
            // Each plane clip raises PlaneClipChange with its plane id: Ice gives 1,
            // Plane_Clip_3_1 gives 3 twice and Clip16 gives 4. The remaining three props raise
            // nothing and fill the wing lists checked below.
            player.AddPropNum(PropType.Ice, 1);
            player.AddPropNum(PropType.Plane_Clip_3_1, 1);
            player.AddPropNum(PropType.Plane_Clip_3_1, 1);
            player.AddPropNum(PropType.Clip16, 1);
            player.AddPropNum((PropType)17, 1);
            player.AddPropNum(PropType.Wing_Clip_2_1, 1);
            player.AddPropNum(PropType.Clip20, 1);
            Assert.Equal(new[] { 1, 3, 3, 4 }, planes);
            Assert.Equal(new List<int> { 1 }, equip.GetPlaneClipList(1));
            // A clip given twice is stored once, so plane 3 keeps the single clip 1.
            Assert.Equal(new List<int> { 1 }, equip.GetPlaneClipList(3));
            Assert.Equal(new List<int> { 3 }, equip.GetPlaneClipList(4));
            Assert.Equal(new List<int> { 1 }, equip.GetWingClipList(1));
            Assert.Equal(new List<int> { 1 }, equip.GetWingClipList(2));
            Assert.Equal(new List<int> { 3 }, equip.GetWingClipList(3));
            Assert.Empty(equip.GetPlaneClipList(2));
            // Clip props go to the equipment lists and never into the prop counts.
            Assert.Equal(0, player.GetPropNum(PropType.Plane_Clip_3_1));
            Assert.Equal(0, player.GetPropNum(PropType.Clip20));
        });
    }

    // Each slide crash, gate, collected chest and revive adds one to today's task of its type, and
    // only to that type.
    [Fact]
    public void EachDailyTaskEventAddsOneToItsOwnTask()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\n");
            GameData data = SingletonBase<GameData>.Instance;
            PlayerDailyTaskData daily = SingletonBase<PlayerDailyTaskData>.Instance;
            // Task ids of DailyTaskSetting: 2 SlidCrash, 3 EnterTransferGate, 5 ColletTreasure, 4 UseReborn.
            int[] ids = { 2, 3, 5, 4 };
            Action[] events = { () => data.SlidCrash += 1, () => data.EnterTransferGate += 1, () => data.ColletTreasure += 1, () => data.UseReborn += 1 };
            for (int t = 0; t < ids.Length; t++)
            {
                // Each pass resets the index and the counts, then puts the pass's task type at
                // index 0.
                daily.dailyTaskData.taskIndex = 0;
                daily.dailyTaskData.taskCountDic.Clear();
                daily.SetTaskInfo(0, new DailyTaskInfo { taskId = ids[t], targetCount = 5 });
                // All four events fire twice per pass. A count of 2 with a single dictionary entry
                // shows that only the matching type counted.
                foreach (Action happen in events)
                {
                    happen();
                    happen();
                }
                Assert.Equal(2, daily.GetTaskCount(0));
                Assert.Single(daily.dailyTaskData.taskCountDic);
            }
        });
    }

    // The pick-of-two offer in a run: one reward picked, or both by a video, shows each with count 1.
    [Fact]
    public void TheRunsPickOfTwoShowsEachRewardOnce()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.OnReward2Click 1\nframes 10\nscreen\n");
            // The log line after TWOtoONEpanelAward Type= names the picked reward, and the last
            // reward panel must show that name with count 1.
            string name = Regex.Match(output, @"TWOtoONEpanelAward Type=(\S+)").Groups[1].Value;
            string shown = output.Substring(output.LastIndexOf("== RewardPanel"));
            Assert.Contains("RewardItem0/countText: 1\n  RewardItem0/nameText: " + name + "\n", shown);
            // A single pick shows only one item.
            Assert.DoesNotContain("RewardItem1", shown);
        });
        Isolated.Run(() =>
        {
            Game.Returning();
            // This run does not use ads close, and the video takes both rewards, each shown with
            // count 1.
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.VideoGetClick\nframes 10\nscreen\n");
            string shown = output.Substring(output.LastIndexOf("== RewardPanel"));
            Assert.Contains("RewardItem0/countText: 1\n", shown);
            Assert.Contains("RewardItem1/countText: 1\n", shown);
        });
    }

    // The pick-of-three's first slot offers the flight only in the Jungle scene.
    [Fact]
    public void ThePickOfThreeOffersFlightOnlyInTheJungle()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // Ninety frames let the start finish before the test sets the scene and calls Show
            // directly.
            Game.Play("frames 90\n");
            GameData data = SingletonBase<GameData>.Instance;
            HashSet<string> jungle = new HashSet<string>();
            HashSet<string> others = new HashSet<string>();
            foreach (SceneType scene in new[] { SceneType.Jungle, SceneType.City, SceneType.City3, SceneType.SkyCity })
            {
                // The scene is set before each of the 60 Show calls per scene, and the first
                // slot's text goes into the jungle set or the others set. The assertions rely on
                // these repeats to see every text the slot offers.
                for (int i = 0; i < 60; i++)
                {
                    data.CurRunSceneType = scene;
                    ADReward3Panel.Instance.Show();
                    (scene == SceneType.Jungle ? jungle : others).Add(ADReward3Panel.Instance.desc1Txt.text);
                }
            }
            Assert.Contains("急速飞行1次", jungle);
            Assert.DoesNotContain("急速飞行1次", others);
            // City, City3 and SkyCity together yield four distinct first-slot texts.
            Assert.Equal(4, others.Count);
        });
    }
}
