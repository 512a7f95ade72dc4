/*
 * Drives the game through scripted frames, clicks, swipes and typed text and checks its printed
 * screens and events for the tutorial, the home-screen chapters and the rank nickname flow. Each
 * test hands a script to Game.Play inside Isolated.Run, which gives the run its own save folder as
 * Application.persistentDataPath. Passing the same folder to two runs makes the second one load
 * what the first one saved. The rank tests point BuildSetting.serverUrl at either a locally built
 * rank server or a loopback port with nothing listening. HomeChapter, Scores, FreePort and
 * StartRankServer are the shared helpers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial (the guided first run, the home-screen chapters and their conditions) and the
/// nickname sent to the rank server, through the start.
/// </summary>
public class GuideRankTests
{
    // The guided first run: the welcome stop, the swipes of guide section 11111, the monster tip,
    // the death, the first settlement.
    internal const string FirstRun =
        "frames 120\nscreen\nframes 45\nscreen\n" +
        "click GuidePanel.OnFirstEnterStartGameClick\nframes 100\nswipe down\nframes 45\nscreen\nframes 45\nscreen\n" +
        "swipe up\nframes 45\nscreen\nframes 55\nswipe down\nframes 100\nswipe left\nframes 100\nswipe right\nframes 100\n" +
        "swipe right\nframes 100\nswipe left\nframes 100\nswipe up\nframes 100\nclick GuidePanel.OnHitMonsterTipClick\nframes 100\n" +
        "swipe down\nframes 100\nswipe up\nframes 100\nswipe down\nframes 1000\n" +
        "click GuidePanel.OnFirstEnterScorClick\nframes 30\nscreen\n";

    /// <summary>
    /// Two runs share one save folder, so the second run starts from what the first one saved when
    /// it quit.
    /// </summary>
    [Fact]
    public void TheFirstRunStopsForEachSwipeAndEndsAtHomeForGood()
    {
        string dir = Isolated.NewSaveDir();
        Isolated.Run(() =>
        {
            // The player leaves the app (PlayerData saves the guide flags with the rest).
            string output = Game.Play(FirstRun + "quit\n");
            // The screen dumps give five scores in order: 0 after 120 frames, 1 after 45 more, 2
            // after the start click and the down swipe, 3 after 45 more, 4 after the up swipe. No
            // later screen shows a game score.
            int[] scores = Scores(output);

            // A click whose target cannot be found is printed rather than thrown, so this assert
            // is the only way a stale script step makes the test fail.
            Assert.DoesNotContain("[click] not found", output);
            // The first GuideProp stops time: the score stands still under the welcome step.
            Assert.Contains("TipsTxt: 欢迎来到跑酷世界，我们先熟悉一下基本操作", output);
            // Screens 0 and 1 are 45 frames apart, so equal scores mean time did not advance
            // between them.
            Assert.Equal(scores[0], scores[1]);
            // The up swipe is shown; a down swipe is ignored and time stays stopped.
            Assert.Equal(2, Regex.Matches(output, "TipsTxt: 试试按照操作提示，避开障碍物吧").Count);
            // Screens 2 and 3 sandwich 45 frames after the down swipe. Equal scores mean the wrong
            // swipe did not release the stop.
            Assert.Equal(scores[2], scores[3]);
            // The shown swipe goes on.
            Assert.True(scores[4] > scores[3]);
            Assert.Contains("[event] Guide Name=引导第13步", output);
            Assert.Contains("[event] Guide Name=第一次结算", output);
            // Home, with the chest chapter.
            Assert.Contains("== HomePanel", output);
            Assert.Contains("TipsTxt: 击败一定数量小怪后，可以获得宝箱哦，现在我们来打开宝箱看看里面有什么宝物", output);
            // The flag must already be cleared in memory before the quit saves it, or the next run
            // would replay the first run.
            Assert.False(PlayerGuideData.Instance.IsFirstEnterGame);
        }, dir);
        Isolated.Run(() =>
        {
            // The second run only idles and dumps the screen. It checks that the saved flags send
            // a restart straight to the home screen and not into a run.
            string output = Game.Play("frames 90\nscreen\n");
            Assert.Contains("== HomePanel", output);
            Assert.DoesNotContain("== GameUIPanel", output);
            Assert.False(GameData.Instance.IsRunning);
        }, dir);
    }

    [Fact]
    public void TheChestChapterLeadsThroughTheCityChapterToTheStartButton()
    {
        // This run gets no folder argument, so it starts from a fresh save shaped by
        // Game.Returning and the fields set below.
        Isolated.Run(() =>
        {
            Game.Returning();
            GuideDataParam guide = PlayerGuideData.Instance.guideData;
            // All three chapter flags are set together, because the script walks the chest chapter
            // and then the city chapter in one go.
            guide.isUnlockTreasure = guide.isOpenTreasure = guide.isCityPageUpgrade = true;
            // The chest won in the first run.
            TreasureDataInfo slot = PlayerTreasureData.Instance.treasureDataParam.treasureDataParams[0];
            // Slot 0 is set up as already unlocked and holding item 1, so the unlock and open
            // clicks have a chest to act on.
            slot.itemId = 1;
            slot.state = TreasureState.UnLock;
            // OpenTreasurePanel's continue button is clicked twice and then RewardPanel is closed
            // before the city chapter, so the reward screens are out of the way when the city-page
            // guide click is reached.
            string output = Game.Play("frames 90\nclick GuidePanel.EnterTreasureOnClick\nframes 30\n" +
                "click GuidePanel.UnlockTreasureOnClick\nframes 30\nclick GuidePanel.OpenTreasureOnClick\nframes 300\n" +
                "click OpenTreasurePanel.OnContinueCLick\nframes 100\nclick OpenTreasurePanel.OnContinueCLick\nframes 100\n" +
                "click RewardPanel.CloseOnClick\nframes 60\nclick GuidePanel.EnterCityPageOnClick\nframes 60\n" +
                "click GuidePanel.CityPageUpgradeOnClick\nframes 180\nclick GuidePanel.OnCityUpgradeFinishClick\nframes 30\n" +
                "click GuidePanel.EnterMainPageOnClick\nframes 30\n");

            Assert.DoesNotContain("[click] not found", output);
            Assert.DoesNotContain("Exception", output);
            // Each chapter step prints a Guide event. Only their presence is checked here, not
            // their order.
            foreach (string step in new[] { "进入宝箱", "解锁宝箱", "打开宝箱", "进入城市页", "修复建筑", "建筑修复完成", "回到主页", "主页开始游戏" })
            {
                Assert.Contains("[event] Guide Name=" + step, output);
            }
            // The chain stops waiting on the start button. Clearing the chest and city flags shows
            // they are finished and will not come back.
            Assert.Equal(GuideStep.MainPageStart, GuidePanel.Instance.CurGuideStep);
            Assert.False(PlayerGuideData.Instance.IsEnterTreasure);
            Assert.False(PlayerGuideData.Instance.IsCityPageUpgrade);
            // One building upgrade from the city chapter is the only level the city has, so its
            // total is 1.
            Assert.Equal(1, PlayerData.Instance.GetCityTotalLevel());
        });
    }

    [Fact]
    public void TheEquipAndRoleChaptersOpenOnlyWhenTheirConditionsHold()
    {
        // Equip: three building levels; role: the second city; role awakening: the third city.
        Assert.Equal(GuideStep.Null, HomeChapter(isEquip: true, buildingLevels: 2, maxCityIndex: 0, isRoleChange: false));
        // Three building levels with the equip flag is the smallest case that opens the equip
        // chapter. The row above shows that two levels are not enough.
        Assert.Equal(GuideStep.EnterEquipPage, HomeChapter(isEquip: true, buildingLevels: 3, maxCityIndex: 0, isRoleChange: false));
        Assert.Equal(GuideStep.Null, HomeChapter(isEquip: false, buildingLevels: 0, maxCityIndex: 0, isRoleChange: true));
        Assert.Equal(GuideStep.EnterRolePage, HomeChapter(isEquip: false, buildingLevels: 0, maxCityIndex: 1, isRoleChange: true));
        Assert.Equal(GuideStep.Null, HomeChapter(isEquip: false, buildingLevels: 0, maxCityIndex: 1, isRoleChange: false));
        Assert.Equal(GuideStep.RoleUpEnterRolePage, HomeChapter(isEquip: false, buildingLevels: 0, maxCityIndex: 2, isRoleChange: false));
    }

    [Fact]
    public void TheRoleChapterSwapsToTheSecondHeroAndSelectsIt()
    {
        // The role chapter needs both its flag and MaxCityIndex 1. HomeChapter shows that neither
        // one alone opens it.
        Isolated.Run(() =>
        {
            Game.Returning();
            PlayerGuideData.Instance.IsRolePageChange = true;
            PlayerData.Instance.MaxCityIndex = 1;
            string output = Game.Play("frames 90\nclick GuidePanel.EnterRolePageOnClick\nframes 30\n" +
                "click GuidePanel.ChangeRoleOnClick\nframes 30\nclick GuidePanel.ChangeRoleSelectOnClick\nframes 60\nscreen\n");

            Assert.DoesNotContain("[click] not found", output);
            Assert.Contains("[event] Guide Name=选择角色", output);
            // Hero 2 is selected by the guide alone, with no RolePage clicks in the script.
            Assert.Equal(2, PlayerData.Instance.CurRoleId);
            Assert.False(PlayerGuideData.Instance.IsRolePageChange);
            Assert.Contains("-- MainPage", output);
        });
    }

    [Fact]
    public void ABadNicknameIsRefusedWithItsReasonAndNothingIsSent()
    {
        // Four attempts run in one script, each followed by a two-frame screen dump. The first
        // submits the field untouched, then come eight letters, a name with an underscore, and a
        // name that is refused for its content.
        Isolated.Run(() =>
        {
            Game.Returning();
            string output = Game.Play("frames 90\nclick MainPage.RankOnClick\nframes 10\n" +
                "click NickNamePanel.SureOnClick\nframes 2\nscreen\n" +
                "type NickNamePanel.nickName abcdefgh\nclick NickNamePanel.SureOnClick\nframes 2\nscreen\n" +
                "type NickNamePanel.nickName ab_c\nclick NickNamePanel.SureOnClick\nframes 2\nscreen\n" +
                "type NickNamePanel.nickName 小傻瓜\nclick NickNamePanel.SureOnClick\nframes 2\nscreen\n");

            // Each refusal prints its own errorTip, so all four reasons must appear somewhere in
            // the combined output.
            Assert.Contains("errorTip: 昵称不能为空！", output);
            Assert.Contains("errorTip: 亲，昵称太长了！", output);
            Assert.Contains("errorTip: 昵称包含非法字符！", output);
            Assert.Contains("errorTip: 昵称包含敏感词！", output);
            // No HttpTool line and no toast mean no request was made. The stored nickname stays
            // empty because nothing was accepted.
            Assert.DoesNotContain("HttpTool", output);
            Assert.DoesNotContain("[toast]", output);
            Assert.Equal("", PlayerData.Instance.NickName);
        });
    }

    [Fact]
    public void WithTheServerDownTheToastShowsAndThePanelStaysOpen()
    {
        // FreePort returns a loopback port that was free a moment ago and that nothing here
        // listens on, so the request fails without a server.
        Isolated.Run(() =>
        {
            Game.Returning();
            // serverUrl is changed on the instance inside the run, before Game.Play starts the
            // scene.
            BuildSetting.Instance.serverUrl = "http://127.0.0.1:" + FreePort();
            // Seven characters: the longest name allowed.
            string output = Game.Play("frames 90\nclick MainPage.RankOnClick\nframes 10\n" +
                "type NickNamePanel.nickName abcdefg\nclick NickNamePanel.SureOnClick\n" + WaitForServer + "screen\n");

            // A failed request shows the maintenance toast, and the nickname panel stays on
            // screen.
            Assert.Contains("[toast] 亲，服务器正在维护哦！", output);
            Assert.Contains("== NickNamePanel", output);
            // The name is kept locally before the server answers.
            Assert.Equal("abcdefg", PlayerData.Instance.NickName);
            // The waiting cover must be hidden again after the failure, or it would keep blocking
            // the home screen.
            Assert.False(WaitForPanel.Instance.gameObject.activeSelf);
        });
    }

    [Fact]
    public void TwoPlayersSeeEachOtherInTheSeasonListByScore()
    {
        // The port is taken before the save folders are made, so the server and both players agree
        // on it.
        int port = FreePort();
        string first = Isolated.NewSaveDir(), second = Isolated.NewSaveDir();
        // The URL goes through an environment variable because Isolated.Run lambdas cannot capture
        // locals. UseRankServer reads it back inside each run.
        Environment.SetEnvironmentVariable("RANK_SERVER_URL", "http://127.0.0.1:" + port);
        // The server is started once and serves both players. Its state is what lets the second
        // player see the first player's score.
        using (Process server = StartRankServer(port))
        {
            // The finally block kills the server even when an assert fails, so no process outlives
            // the test.
            try
            {
                // The first player has no nickname yet: the rank screen asks for one.
                Isolated.Run(() =>
                {
                    Game.Returning();
                    UseRankServer();
                    // ScoreRecord 300 is the score the first player sends along with the nickname.
                    PlayerData.Instance.ScoreRecord = 300;
                    string output = Game.Play("frames 90\nclick MainPage.RankOnClick\nframes 10\n" +
                        "type NickNamePanel.nickName abc\nclick NickNamePanel.SureOnClick\n" + WaitForServer + "screen\n");

                    Assert.DoesNotContain("[toast]", output);
                    Assert.Equal("abc", PlayerData.Instance.NickName);
                    // With only one entry on the server, the first player is both top and rank 1.
                    Assert.Contains("topTxt: 1. abc 300", output);
                    Assert.Contains("myRankTxt: 我的排名：1", output);
                    Assert.DoesNotContain("== NickNamePanel", output);
                }, first);
                Isolated.Run(() =>
                {
                    Game.Returning();
                    UseRankServer();
                    // The second player scores higher (500 against 300), so they should head the
                    // season list.
                    PlayerData.Instance.ScoreRecord = 500;
                    // With a nickname already set, the rank click goes straight to the request.
                    // That is why this script has no typing step.
                    PlayerData.Instance.NickName = "bob";
                    string output = Game.Play("frames 90\nclick MainPage.RankOnClick\n" + WaitForServer + "screen\n");

                    // The list is ordered by score, highest first. The literal backslash-n is how
                    // the dump prints the line break between entries.
                    Assert.Contains("seasonTxt: 1. bob 500\\n2. abc 300", output);
                    // The season list is also written to SeasonJsonData in the run's save folder,
                    // with bob before abc.
                    Assert.Matches("\"season\":\\[.*\"bob\".*\"abc\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "SeasonJsonData")));
                    Assert.False(WaitForPanel.Instance.gameObject.activeSelf);
                }, second);
            }
            finally
            {
                // The process is killed and then waited on for up to 5 s, so the port is released
                // before the third run.
                server.Kill();
                server.WaitForExit(5000);
            }
        }
        // The server is gone: the rank screen shows the toast and the cover goes away.
        Isolated.Run(() =>
        {
            // The third run reuses the second player's folder, so the nickname is still stored and
            // the rank click again sends a request, which now fails.
            Game.Returning();
            UseRankServer();
            PlayerData.Instance.NickName = "bob";
            string output = Game.Play("frames 90\nclick MainPage.RankOnClick\n" + WaitForServer);

            Assert.Contains("[toast] 亲，服务器正在维护哦！", output);
            Assert.False(WaitForPanel.Instance.gameObject.activeSelf);
        }, second);
    }

    // While a request is under way a frame lasts its real 1/45 s: 150 frames outlast the 3 s timeout.
    private const string WaitForServer = "frames 150\n";

    /// <summary>Points the game's serverUrl at the rank server the test started.</summary>
    private static void UseRankServer()
    {
        // GetEnvironmentVariable returns null if the variable was never set. Only the season test
        // sets it before calling this.
        BuildSetting.Instance.serverUrl = Environment.GetEnvironmentVariable("RANK_SERVER_URL");
    }

    /// <summary>A returning player's start with one set of chapter conditions: the step the home screen opens.</summary>
    private static GuideStep HomeChapter(bool isEquip, int buildingLevels, int maxCityIndex, bool isRoleChange)
    {
        // Isolated.Run takes a non-capturing lambda, so the case goes through the save folder.
        string dir = Isolated.NewSaveDir();
        // bool.ToString writes True or False, which bool.Parse reads back. For example, the case
        // true, 3, 0, false becomes the line True 3 0 False.
        File.WriteAllText(Path.Combine(dir, "case.txt"), isEquip + " " + buildingLevels + " " + maxCityIndex + " " + isRoleChange);
        Isolated.Run(() =>
        {
            // Inside the run, persistentDataPath is the folder given to Isolated.Run, so this
            // reads the file written just above.
            string[] args = File.ReadAllText(Path.Combine(Application.persistentDataPath, "case.txt")).Split(' ');
            Game.Returning();
            // The fields in the file are, in order: the equip flag, the building count, the
            // highest city and the role-change flag.
            PlayerGuideData.Instance.IsEquipUpgrade = bool.Parse(args[0]);
            PlayerGuideData.Instance.IsRolePageChange = bool.Parse(args[3]);
            // IsRoleUpgrade is always true, so role awakening can only be held back by
            // MaxCityIndex.
            PlayerGuideData.Instance.IsRoleUpgrade = true;
            // Each pass raises building i of city 0 by one level. For example, 3 raises buildings
            // 0, 1 and 2 to level 1.
            for (int i = 0; i < int.Parse(args[1]); i++)
            {
                PlayerData.Instance.UpgradeBuilding(0, i);
            }
            PlayerData.Instance.MaxCityIndex = int.Parse(args[2]);
            // After 90 frames the home screen has chosen its chapter, and that step is read
            // straight from GuidePanel.
            Game.Play("frames 90\n");
            // The same file is overwritten with the step's name so the result can leave the run.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "case.txt"), GuidePanel.Instance.CurGuideStep.ToString());
        }, dir);
        // Enum.Parse turns the written name back into a GuideStep. It throws if the run never
        // reached the write.
        return Enum.Parse<GuideStep>(File.ReadAllText(Path.Combine(dir, "case.txt")));
    }

    /// <summary>The GameUIPanel score of every screen, in order.</summary>
    private static int[] Scores(string output)
    {
        // \b keeps the match off names that merely end in scoreText, and the group captures the
        // digits. For example, "scoreText: 42" gives 42.
        MatchCollection matches = Regex.Matches(output, @"\bscoreText: (\d+)");
        int[] scores = new int[matches.Count];
        for (int i = 0; i < scores.Length; i++)
        {
            // int.Parse is only ever given digit runs from the group, so it can only fail on a
            // number too big for an int.
            scores[i] = int.Parse(matches[i].Groups[1].Value);
        }
        return scores;
    }

    private static int FreePort()
    {
        // Port 0 lets the system pick an unused loopback port, which is read back and released.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Builds stubs/RankServer and starts it on 127.0.0.1:port; returns once it listens.</summary>
    private static Process StartRankServer(int port, [CallerFilePath] string testFile = "")
    {
        // CallerFilePath fills testFile with this source file's path at compile time, so the
        // project is found relative to the source tree rather than the build output.
        string project = Path.Combine(Path.GetDirectoryName(testFile), "..", "stubs", "RankServer", "RankServer.csproj");
        string outDir = Path.Combine(AppContext.BaseDirectory, "rank-server");
        // The server is built into a folder beside the test binaries, which gives the run step
        // below a fixed path to the dll.
        using (Process build = Process.Start("dotnet", "build \"" + project + "\" -nologo -v:q -o \"" + outDir + "\""))
        {
            // The build may take up to 180 s. A timeout or a non-zero exit code fails the test
            // before anything is started.
            Assert.True(build.WaitForExit(180000), "the rank server's build timed out");
            Assert.Equal(0, build.ExitCode);
        }
        // Standard output is redirected, which requires UseShellExecute false, so the server's
        // first line can be read.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(outDir, "RankServer.dll") + "\" " + port)
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        Process server = Process.Start(start);
        // Only the first output line is awaited, and it must mention listening.
        var listening = server.StandardOutput.ReadLineAsync();
        // A 30 s wait that ends with no line, end of stream or a different first line all count as
        // a failed start.
        if (!listening.Wait(30000) || listening.Result == null || !listening.Result.Contains("listening"))
        {
            // The half-started server is killed before throwing, so it does not outlive the test.
            server.Kill();
            throw new Exception("the rank server did not start");
        }
        return server;
    }
}
