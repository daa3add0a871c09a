using System.Linq;
using UnityEngine;
using Xunit;

public class GameMenuTests
{
    /// <summary>Taps the centre of a GUI rect (y down) of a unit of 90 px on the 1280 x 720 screen.</summary>
    private static void TapGui(Device device, float x, float y)
    {
        device.Tap(x + 45, 720 - y - 45);
    }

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

        TapGui(device, MusicX, ToggleY);
        TapGui(device, SoundX, ToggleY);
        Assert.False(UserSettings.MusicEnabled);
        Assert.False(UserSettings.SoundEnabled);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("button MusicOff"));

        TapGui(device, ContinueX, ContinueY);
        Assert.Equal(1, Time.timeScale);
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
        TapGui(device, DeclineX, ConfirmY);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("button Continue"));

        TapGui(device, ToMenuX, ToMenuY);
        TapGui(device, AcceptX, ConfirmY);
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>The menu scene holds the NGUI views; a GameMenu put there runs its menu-only
    /// branches. The first one of a run only uses up the first-start skip.</summary>
    private static GameMenu MenuWithGameMenu(Device device)
    {
        GameMenu menu = null;
        for (int i = 0; i < 2; i++)
        {
            if (menu != null) Object.Destroy(menu.gameObject);
            menu = new GameObject("GameMenu").AddComponent<GameMenu>();
            menu.UnitSize = 8;
            foreach (var field in typeof(GameMenu).GetFields().Where(f => f.FieldType == typeof(Texture2D)))
                field.SetValue(menu, new Texture2D(200, 100) { name = field.Name });
            device.Step();
        }
        return menu;
    }

    [Theory]
    [InlineData(2, "", true)]
    [InlineData(3, "later", true)]
    [InlineData(7, "declinedOnce", true)]
    [InlineData(3, "declinedOnce", false)]
    [InlineData(3, "", false)]
    public void TheRatePromptFollowsTheRules(int passed, string state, bool shown)
    {
        var device = Play.Load("menu");
        for (int i = 1; i <= passed; i++) PlayerPrefs.SetInt("level" + i, 1);
        PlayerPrefs.SetString("ShowRate", state);
        Assert.Equal(shown, MenuWithGameMenu(device).InRate);
    }

    [Fact]
    public void TheRatePromptsButtonsSaveTheAnswer()
    {
        var device = Play.Load("menu");
        PlayerPrefs.SetInt("level1", 1);
        PlayerPrefs.SetInt("level2", 1);
        var menu = MenuWithGameMenu(device);
        Assert.Equal(0, Time.timeScale);
        device.Key(KeyCode.Escape);
        Assert.Equal("later", PlayerPrefs.GetString("ShowRate"));
        Assert.False(menu.InRate);
        Assert.Equal(1, Time.timeScale);

        menu.InRate = true;
        device.Step();
        var rect = GUI.Drawn.First(d => d.StartsWith("button AcceptTexture")).Split('(', ',');
        TapGui(device, float.Parse(rect[1]) + 55, float.Parse(rect[2]) + 5);
        Assert.Equal("Rated", PlayerPrefs.GetString("ShowRate"));
        Assert.Contains(Host.Events, e => e.StartsWith("url "));
    }

    [Fact]
    public void InTheMenuSceneTheTutorialButtonAndHintShow()
    {
        var device = Play.Load("menu");
        MenuWithGameMenu(device);
        Assert.Contains(GUI.Drawn, d => d.StartsWith("box TutorialHelperTexture"));
        TapGui(device, 1280 - 90 * 1.35f, 180);
        Assert.Equal("tutorial", Application.loadedLevelName);
    }
}
