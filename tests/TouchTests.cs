using System.Linq;
using Xunit;

/// <summary>
/// The person at the phone touches only what the screen shows: the shown buttons of the panel in
/// front, nothing under an open panel and nothing outside the UI.
/// </summary>
public class TouchTests
{
    [Fact]
    public void AFingerReachesOnlyTheShownButtonsOfTheFrontPanel()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            int empty = TreasureMgr.Instance.GetEmptyCount();
            string output = Game.Play("frames 90\nclick PlayerController.Reborn\nclick TreasureMgr.AddTreasure 2\n"
                + "click BottomPage.TaskPageOnClick\nframes 60\nclick MainLinePage.GetOnClick\n"
                + "click TopPage.JewelOnClick\nframes 20\nclick TipsPanel.OnAdClick\nframes 20\nclick TipsPanel.OnAdClick\nclick BottomPage.MainPageOnClick\n");

            Assert.Contains("[click] PlayerController.Reborn is out of reach (not on the screen's UI)", output);
            Assert.Contains("[click] TreasureMgr.AddTreasure is out of reach (not on the screen's UI)", output);
            Assert.Equal(empty, TreasureMgr.Instance.GetEmptyCount());
            // The first quest is not done: its Get button is hidden.
            Assert.Contains("[click] MainLinePage.GetOnClick is hidden", output);
            Assert.Equal(1, PlayerTaskData.Instance.TaskId);
            // The reward shows over the tips panel: nothing under it takes the touch.
            Assert.Contains("[click] TipsPanel.OnAdClick is out of reach (under RewardPanel)", output);
            Assert.Contains("[click] BottomPage.MainPageOnClick is out of reach (under RewardPanel)", output);
            Assert.Equal(BuildSetting.Instance.adGetJewelCounts[0], PlayerData.Instance.GetPropNum(PropType.Jewel));
            Assert.Equal(HomePageType.TaskPage, HomePanel.Instance.GetCurHomePageType());
        });
    }

    // A swipe read just before the sky door locks the input moves once; the lock then holds the
    // player in the centre lane where the door puts them for the trip.
    [Fact]
    public void TheDoorsInputLockDoesNotRepeatTheLastSwipe()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.OnCloseClick\ncheck\n"
                + string.Concat(Enumerable.Repeat("frames 150\nclick ADReward3Panel.OnCloseClick\n", 17)) + "frames 95\nswipe left\nframes 30\ncheck\n",
                () => GameData.Instance.FreeRebornCount = 99,
                () =>
                {
                    Assert.Equal(SceneType.SkyCity, GameData.Instance.CurRunSceneType);
                    Assert.False(PlayerController.Instance.playerInputController.isCanTouch);
                    Assert.Equal(LaneType.Center, PlayerController.Instance.playerLaneController.curLaneType);
                    Assert.Equal(0f, PlayerController.Instance.selfTran.position.x);
                });
            Assert.DoesNotContain("Exception", output);
        });
    }
}
