/*
 * Checks audio through the '~ playing:' line of each screen dump. Playing collects those lines in
 * order and each test compares them with one expected entry per screen. The switch test passes one
 * save folder to two runs so the second start reads the first run's settings.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The music and the sounds through the start: home and run music, the return from the
/// background, and the settings' music and sound switches.
/// </summary>
public class AudioTests
{
    [Fact]
    public void HomePlaysItsMusicAgainAfterTheBackground()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // Pause and resume stand for leaving and returning. The dump taken in between shows
            // nothing playing, and the one after resume shows the home music again.
            string output = Game.Play("frames 90\nscreen\npause\nscreen\nresume\nframes 5\nscreen\n");

            Assert.Equal(new[] { "Audio/Music/UIBackground", "none", "Audio/Music/UIBackground" }, Playing(output));
        });
    }

    [Fact]
    public void ARunPlaysItsCitysMusicAndHomeItsOwnAgain()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // The fifth game's offer is the magnet, as in the run tests.
            PlayerData.Instance.GameCount = 4;
            // The run's music is dumped once play has begun. The second dump is taken after
            // leaving through the pause panel while the end panels show, and the third after
            // returning home from the score panel.
            string output = Game.Play("frames 90\nclick MainPage.StartOnClick\nframes 60\nclick ADReward2Panel.OnReward1Click 1\n"
                + "frames 30\nclick RewardPanel.CloseOnClick\nframes 30\nscreen\nclick GameUIPanel.PauseOnClick\nframes 15\n"
                + "click PausePanel.HomeOnClick\nframes 150\nscreen\nclick CashLuckyRewardPanel.OnCloseClick\nframes 30\nclick ScorePanel.HomeOnClick\nframes 60\nscreen\n");

            Assert.Equal(new[] { "Audio/Music/GameBackground1", "none", "Audio/Music/UIBackground" }, Playing(output));
        });
    }

    [Fact]
    public void MusicSwitchedOffIsSilentUntilSwitchedOnAfterARestart()
    {
        string dir = Isolated.NewSaveDir();
        Isolated.Run(() =>
        {
            Game.Returning();
            // The music switch is turned off and dumped with the panel open, then the run ends
            // with quit.
            string output = Game.Play("frames 90\nclick TopPage.SettingOnClick\nframes 30\nclick SettingPanel.musicToggle\nframes 30\n"
                + "screen\nclick SettingPanel.CloseOnClick\nframes 30\nquit\n");

            // The one dump, taken with music off, shows nothing playing, while the sound switch
            // still reads on.
            Assert.Equal(new[] { "none" }, Playing(output));
            Assert.Contains("musicText: 关", output);
            Assert.Contains("soundText: 开", output);
        }, dir);
        Isolated.Run(() =>
        {
            // Returning is not called in this second run. Its first dump shows the switch still
            // off after the restart; switching it on starts the home music.
            string output = Game.Play("frames 90\nscreen\nclick TopPage.SettingOnClick\nframes 30\nclick SettingPanel.musicToggle\nframes 30\nscreen\n");

            Assert.Equal(new[] { "none", "Audio/Music/UIBackground" }, Playing(output));
            Assert.Contains("musicText: 开", output);
        }, dir);
    }

    [Fact]
    public void SoundSwitchedOffPlaysNoSound()
    {
        Isolated.Run(() =>
        {
            Game.Returning();
            // The city page loops the fire and the collapse while it shows.
            string output = Game.Play("frames 90\nclick BottomPage.CityPageOnClick\nframes 60\nscreen\nclick BottomPage.MainPageOnClick\nframes 60\nscreen\n"
                + "click TopPage.SettingOnClick\nframes 30\nclick SettingPanel.soundToggle\nframes 30\nclick SettingPanel.CloseOnClick\nframes 30\n"
                + "click BottomPage.CityPageOnClick\nframes 60\nscreen\n");

            // The first entry lists the music and both city sounds joined by commas; once the
            // sound is off, the city page lists only the music.
            Assert.Equal(new[] { "Audio/Music/UIBackground, Audio/Sound/Fire, Audio/Sound/SceneDestroy", "Audio/Music/UIBackground",
                "Audio/Music/UIBackground" }, Playing(output));
        });
    }

    /// <summary>What each screen shows playing, in order.</summary>
    private static string[] Playing(string output)
    {
        // Multiline makes ^ and $ match at each line, so every '~ playing:' line is captured in
        // output order; output with no screen gives an empty array.
        return Regex.Matches(output, "^~ playing: (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }
}
