/*
 * Tests the IMGUI game menu: pausing and resuming by button or Escape, the music and sound
 * toggles, the confirmation before leaving for the menu or quitting, the tutorial button and hint,
 * and the rate prompt with its saved answer. Taps go through TapGui onto GUI rects, and results
 * are read from Time.timeScale, UserSettings, PlayerPrefs, the loaded level and the GUI.Drawn and
 * Host.Events logs.
 */
using UnityEngine;
using Xunit;

public class GameMenuTests
{
    /// <summary>Taps the centre of a GUI rect (y down) of a unit of 90 px on the 1280 x 720 screen.</summary>
    private static void TapGui(Device device, float x, float y)
    {
        // Adding 45 hits the rect's centre, and y is flipped from GUI to touch coordinates: the
        // pause rect at (1167.5, 22.5) is tapped at (1212.5, 652.5).
        device.Tap(x + 45, 720 - y - 45);
    }

    /// <summary>
    /// Top-left corners of the GUI rects, y down, as TapGui expects.
    /// </summary>
    private const float PauseX = 1280 - 112.5f, PauseY = 22.5f;
    private const float ContinueX = 640 - 45 + 11.25f, ContinueY = 180;
    private const float ToMenuX = 595, ToMenuY = 450;
    private const float MusicX = 460, SoundX = 730, ToggleY = 315;
    private const float DeclineX = 505, AcceptX = 685, ConfirmY = 517.5f;

    [Fact]
    public void PauseContinueTogglesAndEscape()
    {
        var device = Play.Load("tutorial");
        TapGui(device, PauseX, PauseY);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("button Continue"));

        // While paused, the two toggles switch music and sound off, and the music button is then
        // drawn as MusicOff.
        TapGui(device, MusicX, ToggleY);
        TapGui(device, SoundX, ToggleY);
        Assert.False(UserSettings.MusicEnabled);
        Assert.False(UserSettings.SoundEnabled);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("button MusicOff"));

        TapGui(device, ContinueX, ContinueY);
        Assert.Equal(1, Time.timeScale);
        // Escape pauses and resumes just as the buttons do.
        device.Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        device.Key(KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void GoingToTheMenuAsksFirst()
    {
        var device = Play.Load("tutorial");
        TapGui(device, PauseX, PauseY);
        TapGui(device, ToMenuX, ToMenuY);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("button Accept"));
        // Declining the confirmation returns to the pause dialog; accepting loads the menu and
        // leaves time running.
        TapGui(device, DeclineX, ConfirmY);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("button Continue"));

        TapGui(device, ToMenuX, ToMenuY);
        TapGui(device, AcceptX, ConfirmY);
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>The menu built with GameMenu, loaded twice: the first load of a run only uses up
    /// the first-start skip.</summary>
    private static GameMenu Menu(Device device)
    {
        device.Run("load menu");
        device.Step();
        return Play.Find<GameMenu>("GameMenu");
    }

    [Theory]
    [InlineData(2, "", true)]
    [InlineData(3, "later", true)]
    [InlineData(7, "declinedOnce", true)]
    [InlineData(3, "declinedOnce", false)]
    [InlineData(3, "", false)]
    public void TheRatePromptFollowsTheRules(int passed, string state, bool shown)
    {
        // Play.Load with imgui set loads the menu once; the prompt is judged on the second load
        // made by Menu, after the passed levels and the ShowRate state are stored. With nothing
        // saved it shows at 2 passed levels but not at 3, later shows at 3, and declinedOnce shows
        // at 7 but not at 3.
        var device = Play.Load("menu", true);
        for (int i = 1; i <= passed; i++) PlayerPrefs.SetInt("level" + i, 1);
        PlayerPrefs.SetString("ShowRate", state);
        Assert.Equal(shown, Menu(device).InRate);
    }

    [Fact]
    public void TheRatePromptsButtonsSaveTheAnswer()
    {
        var device = Play.Load("menu", true);
        PlayerPrefs.SetInt("level1", 1);
        PlayerPrefs.SetInt("level2", 1);
        var menu = Menu(device);
        Assert.Equal(0, Time.timeScale);
        // Escape on the prompt means later: the answer is saved, the prompt closes and time runs
        // again.
        device.Key(KeyCode.Escape);
        Assert.Equal("later", PlayerPrefs.GetString("ShowRate"));
        Assert.False(menu.InRate);
        Assert.Equal(1, Time.timeScale);

        Menu(device);
        // On the next load the prompt is back; tapping its accept button saves Rated and logs a
        // url event, and the load after shows no prompt.
        device.Tap(898, 226);
        Assert.Equal("Rated", PlayerPrefs.GetString("ShowRate"));
        Assert.Contains(Host.Events, e => e.StartsWith("url "));
        Assert.False(Menu(device).InRate);
    }

    [Fact]
    public void InTheMenuTheTutorialButtonAndHintShowAndAcceptQuits()
    {
        var device = Play.Load("menu", true);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("box TutorialHelper"));
        TapGui(device, 1280 - 90 * 1.35f, 180);
        Assert.Equal("tutorial", Application.loadedLevelName);

        Menu(device);
        TapGui(device, PauseX, PauseY);
        // A tap at (280, 270) while paused leaves the menu loaded, and accepting the confirmation
        // from the menu quits.
        device.Tap(280, 270);
        Assert.Equal("menu", Application.loadedLevelName);
        TapGui(device, ToMenuX, ToMenuY);
        TapGui(device, AcceptX, ConfirmY);
        Assert.Contains("quit", Host.Events);
        // Clears the quit request that the accept raised.
        Host.QuitRequested = false;
    }
}
