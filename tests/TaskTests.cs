/*
 * Drives the game headlessly through scripted input to test weekly sign-in, main-line quests,
 * achievements and daily tasks, then asserts on the captured screen text, the emitted events and
 * the singleton save data. Each test seeds state after Game.Returning inside Isolated.Run. Tests
 * that share a save directory across two Isolated.Run calls check what survived the restart. Play
 * wraps the host with StepReader so a "settle" script line runs a callback; that callback fakes a
 * run's end through Settle, which opens the settlement panel. CheckTask skips the UI and calls the
 * settlement's task check directly, so many runs can be counted in one test.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Weekly sign-in, main-line quests, achievements and daily tasks. A run's end is the
/// settlement panel (ScorePanel.Show: GameData.CheckTask) shown with the run's totals.
/// </summary>
public class TaskTests
{
    /// <summary>
    /// Signs day one, closes the reward, then clicks sign again. Assert.Single on the DailySign
    /// event shows the second click gives nothing, so energy stays at the single 100 from day one.
    /// </summary>
    [Fact]
    public void SignInMarksDayOneAndIgnoresASecondSignTheSameDay()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // The screen dump sits between the first sign and the reward close, so the sign item
            // and reward texts come from the first sign only.
            string output = Game.Play("frames 90\nclick MainPage.SignOnClick\nframes 30\nclick SignWeekPanel.OnClick\nframes 30\nscreen\n"
                + "click RewardPanel.CloseOnClick\nframes 30\nclick SignWeekPanel.OnClick\nframes 30\n");
            SignWeekDataParam sign = SingletonBase<PlayerSignWeekData>.Instance.signWeekDataParam;
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("SignWeekItem0/itemTipTxt: 能量币 x100", output);
            Assert.Contains("RewardItem0/countText: 100", output);
            Assert.Single(Regex.Matches(output, @"\[event\] DailySign Count=第一天"));
            Assert.Equal(100, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy));
            // lastSignDayId is 1 and only day 1 counts as signed, so the second click did not move
            // on to day 2.
            Assert.Equal(1, sign.lastSignDayId);
            Assert.True(sign.HasSign(1) && !sign.HasSign(2));
        });
    }

    [Fact]
    public void SignInTheNextDayTakesDayTwoAndAfterDaySevenWeekTwo()
    {
        // Two starts on one save: the first signs day 1 and its input ends, which quits; before the
        // second the save's last sign is moved back a day, as if the player came back tomorrow.
        string dir = Isolated.NewSaveDir();
        // The first session only signs. Its output is not checked, only the save it leaves in dir.
        Isolated.Run(() =>
        {
            Game.Returning();
            Game.Play("frames 90\nclick MainPage.SignOnClick\nframes 30\nclick SignWeekPanel.OnClick\nframes 30\n");
        }, dir);
        Isolated.Run(() =>
        {
            Game.Returning();
            // Reading the loaded save before playing shows day 1 was written to disk by the first
            // session.
            SignWeekDataParam sign = SingletonBase<PlayerSignWeekData>.Instance.signWeekDataParam;
            Assert.Equal(1, sign.lastSignDayId);
            // Moving the last sign time more than a day back lets the sign panel treat this start
            // as a later day.
            sign.lastSignTime = DateTime.Now.AddHours(-25);
            string output = Game.Play("frames 90\nclick MainPage.SignOnClick\nframes 30\nclick SignWeekPanel.OnClick\nframes 30\nscreen\n");
            Assert.Contains("[event] DailySign Count=第二天", output);
            Assert.Contains("RewardItem0/nameText: 星石", output);
            Assert.Equal(2, sign.lastSignDayId);
            // Crystal 50 comes from day two alone: the crystal total starts this session at zero.
            Assert.Equal(50, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Crystal));
        }, dir);
        // Day 7 of week 1 was signed yesterday: the panel starts week 2 at day 1.
        Isolated.Run(() =>
        {
            Game.Returning();
            SignWeekDataParam sign = SingletonBase<PlayerSignWeekData>.Instance.signWeekDataParam;
            // No save dir is given here, so this session starts fresh and the sign state is
            // written by hand. isSignToday is left true from yesterday, and the panel has to look
            // past it because lastSignTime is old.
            sign.lastSignDayId = 7;
            sign.signCount = 7;
            sign.isSignToday = true;
            sign.lastSignTime = DateTime.Now.AddHours(-25);
            string output = Game.Play("frames 90\nclick MainPage.SignOnClick\nframes 30\nclick SignWeekPanel.OnClick\nframes 30\nscreen\n");
            Assert.DoesNotContain("Exception", output);
            // After day 7 the week id goes 1 to 2 and the day goes back to 1. Day one of week 2
            // pays 200 energy, against 100 in week 1.
            Assert.Equal(2, sign.weekId);
            Assert.Equal(1, sign.lastSignDayId);
            Assert.Contains("SignWeekItem0/itemTipTxt: 能量币 x200", output);
            Assert.Contains("[event] DailySign Count=第八天", output);
            Assert.Equal(200, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy));
        });
    }

    [Fact]
    public void MainLineQuestMetByARunIsClaimedOnceAndTheNextQuestIsSaved()
    {
        // Quest 2 "完成3次跑酷" with two runs done; one more run meets it.
        string dir = Isolated.NewSaveDir();
        // First session: one settlement raises quest 2 from 2 to 3 runs. The quest is then claimed
        // twice in a row on the task page.
        Isolated.Run(() =>
        {
            Game.Returning();
            SingletonBase<PlayerTaskData>.Instance.TaskId = 2;
            SingletonBase<PlayerTaskData>.Instance.TaskCount = 2;
            // Play, not Game.Play, so the "settle" line calls Settle(0, 0, 0): a run with no
            // coins, score or kills still counts for a run-count quest.
            string output = Play("frames 90\nsettle\n" + Home + "frames 30\nclick BottomPage.TaskPageOnClick\nframes 60\nscreen\n"
                + "click MainLinePage.GetOnClick\nclick MainLinePage.GetOnClick\nframes 120\nscreen\nquit\n", () => Settle(0, 0, 0));
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("descText: 完成3次跑酷", output);
            Assert.Contains("progressText: 3/3", output);
            // Two Get clicks but one reward event: the claim is granted once.
            Assert.Single(Regex.Matches(output, @"MainQuest_GetReward ID=2"));
            Assert.Contains("descText: 累计击败10个怪兽", output);
            Assert.Contains("progressText: 0/10", output);
            Assert.Equal(20, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Crystal));
        }, dir);
        // Second session on the same save without Game.Returning, so it checks only what was
        // persisted: quest 3 with count reset to 0, and the 20 crystal.
        Isolated.Run(() =>
        {
            Assert.Equal(3, SingletonBase<PlayerTaskData>.Instance.TaskId);
            Assert.Equal(0, SingletonBase<PlayerTaskData>.Instance.TaskCount);
            Assert.Equal(20, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Crystal));
        }, dir);
    }

    [Fact]
    public void AQuestMetDuringARunShowsItsBannerInEachRunButNotOverAnother()
    {
        // Quest 5 "单局获得500积分" is met right after the record is beaten: the record's banner
        // plays and the quest's does not start over it. In the next run quest 19 gets its banner.
        Isolated.Run(() =>
        {
            Game.Returning();
            // Record 400 with a 600 score beats the record, and the same score also meets quest
            // 5's 500 target, so both banners want to show at once.
            SingletonBase<PlayerData>.Instance.GameCount = 4;
            SingletonBase<PlayerData>.Instance.ScoreRecord = 400;
            SetTask(5);
            // One run script: start, close the ad offer, then two check lines with frames between
            // them.
            const string run = "frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.OnCloseClick\nframes 15\ncheck\nframes 20\ncheck\n";
            // The script holds five check lines: two in each run and one at home between them.
            // Five actions are passed for them, in that order.
            string output = Game.Play(run + "click GameUIPanel.PauseOnClick\nframes 15\nclick PausePanel.HomeOnClick\n" + Home + "frames 30\ncheck\n" + run,
                () => SingletonBase<GameData>.Instance.ScoreCount = 600,
                () =>
                {
                    // Second action: the record banner is visible and the quest banner has stayed
                    // at alpha 0.
                    Assert.True(GameUIPanel.Instance.HighScoreGo.alpha > 0);
                    Assert.Equal(0, GameUIPanel.Instance.TaskGo.alpha);
                },
                () =>
                {
                    // Third action, at home: switch to quest 19 and raise the record to 100000 so
                    // the next run cannot beat it and show the record banner.
                    SetTask(19);
                    SingletonBase<PlayerData>.Instance.ScoreRecord = 100000;
                },
                () => SingletonBase<GameData>.Instance.ScoreCount = 2500,
                () => Assert.True(GameUIPanel.Instance.TaskGo.alpha > 0));
            Assert.DoesNotContain("Exception", output);
        });
    }

    [Fact]
    public void MainLineProgressFollowsEachTaskTypeAtTheSettlement()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            SingletonBase<PlayerData>.Instance.MaxCityIndex = 1;
            SingletonBase<PlayerData>.Instance.CurCityIndex = 1;
            // A few frames boot the game so the singletons are ready before CheckTask is called
            // directly.
            Game.Play("frames 30\n");
            PlayerTaskData task = SingletonBase<PlayerTaskData>.Instance;
            // RunCount: one per run, whatever the run collected.
            SetTask(2);
            // Quest 2 counts runs: a run with 50 coins, 300 score and 5 kills and an empty run
            // each add 1, giving 2.
            CheckTask(50, 300, 5);
            CheckTask(0, 0, 0);
            Assert.Equal(2, task.TaskCount);
            // CollectCoin and HitMonsterCount add up the runs.
            SetTask(1);
            CheckTask(30, 0, 0);
            CheckTask(30, 0, 0);
            // Quest 1 adds coins: 30 + 30 = 60. Quest 3 adds kills: 4 + 4 = 8.
            Assert.Equal(60, task.TaskCount);
            SetTask(3);
            CheckTask(0, 0, 4);
            CheckTask(0, 0, 4);
            Assert.Equal(8, task.TaskCount);
            // SingleColletScore keeps the best run.
            SetTask(5);
            CheckTask(0, 300, 0);
            CheckTask(0, 200, 0);
            // Quest 5 keeps the best single run: max(300, 200) = 300, not the sum 500.
            Assert.Equal(300, task.TaskCount);
            // SceneColletScore counts only runs in its city: 15 is the second city, 25 the third.
            SetTask(15);
            // CurCityIndex is 1, the second city, so quest 15's score counts, while quest 25's
            // stays 0 from the same 400-point run.
            CheckTask(0, 400, 0);
            Assert.Equal(400, task.TaskCount);
            SetTask(25);
            CheckTask(0, 400, 0);
            Assert.Equal(0, task.TaskCount);
            // CityUpgrade counts the upgrades of the city its 1-based logic id names: 16 is the second.
            SingletonBase<PlayerData>.Instance.UpgradeBuilding(1, 0);
            SetTask(16);
            SingletonBase<TaskCheckManager>.Instance.CheckCurTask();
            Assert.Equal(1, task.TaskCount);
            // Each run also counts towards the run achievement.
            Assert.Equal(10, SingletonBase<PlayerAchievementData>.Instance.GetCount("RunCount"));
        });
    }

    [Fact]
    public void AchievementGetRaisesTheAchievementLevelOnce()
    {
        // 4 runs done and 90 experience: the fifth run finishes "跑酷达人", whose 10 experience
        // reaches achievement level 2.
        Isolated.Run(() =>
        {
            Game.Returning();
            // 90 experience plus the achievement's 10 is exactly 100, the start of level 2, so the
            // level text changes from 1 to 2 and shows 100/200.
            SingletonBase<PlayerAchievementData>.Instance.Experience = 90;
            // Four runs already counted, so the single settle below brings it to 5/5.
            SingletonBase<PlayerAchievementData>.Instance.AddCount("RunCount", 4);
            // The Get button is clicked twice. Assert.Single on Achievement_GetReward shows only
            // one claim.
            string output = Play("frames 90\nsettle\n" + Home + "frames 30\nclick BottomPage.TaskPageOnClick\nframes 30\n"
                + "click TaskPage.AchievementOnClick\nframes 60\nscreen\nclick AchievementItem.GetOnClick\nclick AchievementItem.GetOnClick\nframes 60\nscreen\n"
                + "click RewardPanel.CloseOnClick\nframes 30\nscreen\n", () => Settle(0, 0, 0));
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("progressText: 5/5", output);
            Assert.Contains("levelText: 成就等级：1", output);
            Assert.Contains("levelText: 成就等级：2", output);
            Assert.Contains("progressText: 100/200", output);
            Assert.Single(Regex.Matches(output, @"Achievement_GetReward"));
            Assert.Contains("RewardItem0/countText: 500", output);
            Assert.Equal(1, SingletonBase<PlayerAchievementData>.Instance.GetLevel("RunCount"));
            // The 500 is the achievement reward shown in the reward panel; the other 100 is part
            // of the asserted total too.
            Assert.Equal(100 + 500, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy));
        });
        // 50 runs claim the fourth level; the fifth, 100 runs, is still ahead: the row stays and
        // moves to the bottom of the list.
        Isolated.Run(() =>
        {
            Game.Returning();
            // 50 runs with three levels already claimed: the Get claims the fourth, and the row
            // now tracks the fifth at 50/100.
            SingletonBase<PlayerAchievementData>.Instance.AddCount("RunCount", 50);
            SingletonBase<PlayerAchievementData>.Instance.AddLevel("RunCount", 3);
            string output = Game.Play("frames 90\nclick BottomPage.TaskPageOnClick\nframes 30\nclick TaskPage.AchievementOnClick\nframes 60\n"
                + "click AchievementItem.GetOnClick\nframes 60\nclick RewardPanel.CloseOnClick\nframes 60\nscreen\n");
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("progressText: 50/100", output);
            // The row stays in the list, placed as the last child of the content transform.
            Transform content = AchievementPage.Instance.itemContent;
            Assert.Equal("跑酷达人", content.GetChild(content.childCount - 1).GetComponent<AchievementItem>().titleText1.text);
        });
    }

    [Fact]
    public void DailyTaskCountsUpFromARunAndGetAddsItsReward()
    {
        // Third city reached, best score 50; two of today's tasks are claimed, the third is
        // "在{0}中刷新最高纪录".
        Isolated.Run(() =>
        {
            Game.Returning();
            // MaxCityIndex 2 is the third city, which the third task's description names.
            SingletonBase<PlayerData>.Instance.MaxCityIndex = 2;
            SingletonBase<PlayerData>.Instance.ScoreRecord = 50;
            // Two tasks claimed, so the panel shows slot 2, taskId 1.
            TodaysTasks(2);
            // The panel is viewed before the run (0/50 against the record of 50), then a settle
            // with score 70 beats the record. The panel, reopened, shows 70/70 and its Get is
            // used.
            string output = Play("frames 90\nclick MainPage.TaskOnClick\nframes 60\nscreen\nclick DailyTaskPanel.CloseOnClick\nframes 30\nsettle\n"
                + Home + "frames 30\nclick MainPage.TaskOnClick\nframes 60\nscreen\nclick DailyTaskPanel.GetOnClick\nframes 60\n"
                + "click RewardPanel.CloseOnClick\nframes 60\n", () => Settle(0, 70, 0));
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("descText: 在大都会中刷新最高纪录", output);
            Assert.Contains("progressText: 0/50", output);
            Assert.Contains("progressText: 70/70", output);
            // The event carries the claimed task's id 1, the taskId of slot 2 in TodaysTasks.
            Assert.Contains("[event] DailyQuest_GetReward ID=1", output);
            Assert.Equal(30, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Jewel));
            Assert.Equal(15, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Capsule));
            // All three are done: the panel shows so and offers no more Get.
            Assert.Equal(3, SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex);
            DailyTaskPanel panel = GameObject.Find("DailyTaskPanel").GetComponent<DailyTaskPanel>();
            Assert.True(panel.finishGo.activeSelf);
            Assert.False(panel.btnGet.activeSelf);
        });
        // The pause menu of a run then says so too, instead of showing a task.
        Isolated.Run(() =>
        {
            Game.Returning();
            SingletonBase<PlayerData>.Instance.MaxCityIndex = 2;
            // All three claimed; this session only opens the pause menu mid-run.
            TodaysTasks(3);
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.OnCloseClick\nframes 15\n"
                + "click GameUIPanel.PauseOnClick\nframes 15\nscreen\n");
            Assert.Contains("tipsTaskTxt: 已完成所有每日任务", output);
            Assert.False(GameObject.Find("PausePanel").GetComponent<PausePanel>().dailyTaskGo.activeSelf);
        });
    }

    [Fact]
    public void DailyTaskClaimMovesOnToTheNextTaskAndBox()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            SingletonBase<PlayerData>.Instance.MaxCityIndex = 2;
            // No tasks claimed; slot 0 is taskId 2 with target 5. SetTaskCountId fills its
            // progress to 5, so it is ready to claim on opening.
            TodaysTasks(0);
            SingletonBase<PlayerDailyTaskData>.Instance.SetTaskCountId(2, 5);
            string output = Game.Play("frames 90\nclick MainPage.TaskOnClick\nframes 60\nscreen\nclick DailyTaskPanel.GetOnClick\nframes 60\n"
                + "click RewardPanel.CloseOnClick\nframes 120\nscreen\n");
            Assert.Contains("descText: 滑铲撞碎5个障碍物", output);
            Assert.Contains("progressText: 5/5", output);
            // The 300 energy and 60 crystal are slot 0's reward. The 600 shown afterwards is the
            // next task's reward preview.
            Assert.Equal(300, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Energy));
            Assert.Equal(60, SingletonBase<PlayerData>.Instance.GetPropNum(PropType.Crystal));
            // TaskIndex moves to 1, so the panel now shows taskId 4 at 0/1, and Get is hidden
            // until it is done.
            Assert.Equal(1, SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex);
            Assert.Contains("descText: 使用复活1次", output);
            Assert.Contains("progressText: 0/1", output);
            Assert.Contains("RewardItem0/countText: 600", output);
            DailyTaskPanel panel = GameObject.Find("DailyTaskPanel").GetComponent<DailyTaskPanel>();
            Assert.False(panel.btnGet.activeSelf);
            // One claim puts the box bar at 0.5: the first box is marked got and the second is
            // not.
            Assert.Equal(0.5f, panel.boxProgressBar.GetCurProgress(), 3);
            Assert.True(panel.boxList[0].getImage.activeSelf);
            Assert.False(panel.boxList[1].getImage.activeSelf);
        });
    }

    [Fact]
    public void DailyTasksAreMadeAnewOnANewDayOnly()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            SingletonBase<PlayerData>.Instance.MaxCityIndex = 2;
            // All three claimed and two refreshes used, with the creation time set a day back, so
            // opening the panel has to rebuild the day.
            TodaysTasks(3);
            SingletonBase<PlayerDailyTaskData>.Instance.RefreshCount = 2;
            SingletonBase<PlayerDailyTaskData>.Instance.CreateTime = DateTime.Now.AddDays(-1);
            string output = Game.Play("frames 90\nclick MainPage.TaskOnClick\nframes 60\nscreen\n");
            PlayerDailyTaskData daily = SingletonBase<PlayerDailyTaskData>.Instance;
            // The rebuild stamps today's date and clears the claimed index, the refresh count and
            // every task's progress.
            Assert.Equal(DateTime.Now.Date, daily.CreateTime.Date);
            Assert.Equal(0, daily.TaskIndex);
            Assert.Equal(0, daily.RefreshCount);
            Assert.Equal(3, daily.dailyTaskData.taskList.Count);
            Assert.Empty(daily.dailyTaskData.taskCountDic);
            DailyTaskSetting setting = DailyTaskSetting.Instance;
            // Slots 0 and 1 are drawn from levels up to B with different task types; slot 2 is C
            // or higher. This matches the layout TodaysTasks imitates.
            Assert.True(setting.GetTaskLevel(daily.GetTaskId(0)) <= DailyTaskLevel.B);
            Assert.True(setting.GetTaskLevel(daily.GetTaskId(1)) <= DailyTaskLevel.B);
            Assert.True(setting.GetTaskLevel(daily.GetTaskId(2)) >= DailyTaskLevel.C);
            Assert.NotEqual(setting.GetTaskType(daily.GetTaskId(0)), setting.GetTaskType(daily.GetTaskId(1)));
            Assert.Contains("refreshCountTxt: 2", output);
        });
        // Later the same day the tasks and their progress stay.
        Isolated.Run(() =>
        {
            Game.Returning();
            SingletonBase<PlayerData>.Instance.MaxCityIndex = 2;
            TodaysTasks(1);
            SingletonBase<PlayerDailyTaskData>.Instance.SetTaskCountId(4, 1);
            // Creation time set to midnight today: still the same day, so nothing is rebuilt and
            // slot 1's progress of 1 survives.
            SingletonBase<PlayerDailyTaskData>.Instance.CreateTime = DateTime.Now.Date;
            string output = Game.Play("frames 90\nclick MainPage.TaskOnClick\nframes 60\nscreen\n");
            Assert.Equal(1, SingletonBase<PlayerDailyTaskData>.Instance.TaskIndex);
            Assert.Contains("descText: 使用复活1次", output);
            Assert.Contains("progressText: 1/1", output);
        });
    }

    /// <summary>
    /// Today's three tasks as CreateTask makes them (slots 0-1 of levels A/B with different types,
    /// slot 2 of C/D), with taskIndex of them claimed.
    /// </summary>
    private static void TodaysTasks(int taskIndex)
    {
        // Writes the save's task data directly. The three tasks are appended in slot order, so
        // taskIndex picks which slot is current.
        DailyTaskDataParam daily = SingletonBase<PlayerDailyTaskData>.Instance.dailyTaskData;
        daily.createTime = DateTime.Now;
        daily.taskIndex = taskIndex;
        daily.taskList.Add(new DailyTaskInfo { taskId = 2, targetCount = 5 });
        daily.taskList.Add(new DailyTaskInfo { taskId = 4, targetCount = 1 });
        daily.taskList.Add(new DailyTaskInfo { taskId = 1, targetCount = 1 });
    }

    /// <summary>
    /// Resets the count along with the id, so progress starts from 0 and does not carry over from
    /// the previous quest.
    /// </summary>
    private static void SetTask(int taskId)
    {
        SingletonBase<PlayerTaskData>.Instance.TaskId = taskId;
        SingletonBase<PlayerTaskData>.Instance.TaskCount = 0;
    }

    /// <summary>After the settlement and its lucky reward, which the player closes, back home.</summary>
    private const string Home = "frames 150\nclick CashLuckyRewardPanel.OnCloseClick\nframes 30\nclick ScorePanel.HomeOnClick\n";

    /// <summary>A run's totals handed to the settlement's check, as ScorePanel.Show does.</summary>
    private static void CheckTask(int energy, int score, int kills)
    {
        // Sets the run's energy, score and kills on GameData and calls CheckTask, as
        // ScorePanel.Show does, without the panel. Each call counts as one run.
        GameData data = SingletonBase<GameData>.Instance;
        data.EnergyCount = energy;
        data.ScoreCount = score;
        data.HitMonster = kills;
        data.CheckTask();
    }

    /// <summary>
    /// The end of a run: its totals are set and the settlement panel opens, which adds them up
    /// and checks the tasks.
    /// </summary>
    private static void Settle(int energy, int score, int kills)
    {
        // Unlike CheckTask, this goes through UIManager, so the settlement panel itself adds the
        // totals, checks the tasks and leads on to the lucky reward that Home closes.
        GameData data = SingletonBase<GameData>.Instance;
        data.EnergyCount = energy;
        data.ScoreCount = score;
        data.HitMonster = kills;
        UIManager.Instance.ShowPanel(PanelType.ScorePanel);
    }

    /// <summary>Game.Play, where a line "settle" runs the given step between the commands.</summary>
    private static string Play(string commands, Action settle)
    {
        // Console output is swapped for a StringWriter so everything the host prints is captured
        // and returned.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Player.Host.Run(new StepReader(commands, settle));
        }
        finally
        {
            // Restored in finally, so a failing run does not leave later tests writing into this
            // writer.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    private class StepReader : StringReader
    {
        private readonly Action settle;

        /// <summary>
        /// Feeds the host the command text line by line. Only the exact line "settle" is
        /// intercepted.
        /// </summary>
        public StepReader(string commands, Action settle) : base(commands)
        {
            this.settle = settle;
        }

        public override string ReadLine()
        {
            // At the end of the text base.ReadLine returns null, which is not "settle" and so
            // passes straight through to end the input.
            string line = base.ReadLine();
            if (line != "settle") return line;
            // The callback runs when the host reads this line, so its state changes land at that
            // point in the script. The host gets an empty line in its place.
            settle();
            return "";
        }
    }
}
