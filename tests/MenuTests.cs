/*
 * Tests the UI menu built from UIButton objects: page buttons and scrolling, level spheres that
 * start their level, store-gated extra levels, the pause, quit and confirm dialogs, the tutorial
 * button, and the rate dialog's rules and answers. Menu prepares each run by loading the splash to
 * reset state, writing passed levels and the ShowRate answer to PlayerPrefs, and then loading the
 * menu on a fresh device so the menu starts from those values. Buttons are pressed by object name;
 * results are read from object activity, button colours and sprites, PlayerPrefs, Time.timeScale
 * and Host.Events.
 */
using System.Linq;
using Microcosmum.UI;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Returns the first live object with exactly that name, inactive ones included, as the
    /// activeSelf checks need; First throws if none exists.
    /// </summary>
    private static GameObject Object(string name)
    {
        return Host.LiveObjects.First(go => go.name == name);
    }

    /// <summary>
    /// Play.Load on the splash clears PlayerPrefs and the event log, so the values written after it
    /// are the only saved progress when the menu loads; two frames are stepped before the test
    /// looks.
    /// </summary>
    private static Device Menu(int passedLevels = 0, string showRate = null)
    {
        Play.Load("splash");
        for (int i = 1; i <= passedLevels; i++) PlayerPrefs.SetInt("level" + i, 1);
        if (showRate != null) PlayerPrefs.SetString("ShowRate", showRate);
        var device = new Device(new System.IO.StringWriter());
        device.Run("load menu");
        device.Step();
        device.Step();
        return device;
    }

    [Fact]
    public void PageButtonsShowTheirPageAndTheBuyButtonOffTheFirst()
    {
        var device = Menu();
        // Page 0 shows with neither the buy button nor the scroll-down button.
        Assert.True(Object("Page0").activeSelf);
        Assert.False(Object("BuyBtn").activeSelf);
        Assert.False(Object("ScrollDownBtn").activeSelf);

        device.Press("PageBtn1");
        Assert.False(Object("Page0").activeSelf);
        Assert.True(Object("Page1").activeSelf);
        // PageBtn1, now current, is opaque while PageBtn0 drops to half alpha; page 1 also brings
        // the buy and scroll-up buttons.
        Assert.Equal(0.5f, Play.Find<UIButton>("PageBtn0").defaultColor.a);
        Assert.Equal(1f, Play.Find<UIButton>("PageBtn1").defaultColor.a);
        Assert.True(Object("BuyBtn").activeSelf);
        Assert.True(Object("ScrollUpBtn").activeSelf);
        // The chosen page outlives a menu reload, as the scroll test shows, so tests that change
        // the page return to page 0 at the end.
        device.Press("PageBtn0");
    }

    [Fact]
    public void ScrollingHasInertiaStaysWithinThePageAndIsKeptOnReload()
    {
        var device = Menu();
        device.Press("PageBtn2");
        var page = Object("Page2").transform;
        // A scroll of 50 drags the page up by at least 5, and it keeps moving after release.
        device.Scroll("ScrollTrigger", 50);
        float dragged = page.position.y;
        Assert.True(dragged >= 5);
        device.Wait(1);
        Assert.True(page.position.y > dragged);

        // Holding the scroll-down button for three seconds reaches the page's limit at y = 20,
        // where the button turns grey.
        device.Press("ScrollDownBtn");
        device.Wait(3);
        Assert.Equal(20, page.position.y);
        Assert.Equal(Color.grey, Play.Find<UIButton>("ScrollDownBtn").defaultColor);

        // After a reload, page 2 is still shown at the same scroll position.
        device.Run("load menu");
        device.Step();
        Assert.True(Object("Page2").activeSelf);
        Assert.Equal(20, Object("Page2").transform.position.y);
        device.Press("PageBtn0");
    }

    [Fact]
    public void ATapOnALevelSphereStartsItsLevelUnlessDraggedOrPaused()
    {
        var device = Menu();
        // A drag starting on the level sphere at (280, 270) loads nothing, nor does a tap while
        // paused; after resume, the same tap starts level2.
        device.Drag(280, 270, 380, 330);
        Assert.Equal("menu", Application.loadedLevelName);
        device.Press("PauseBtn");
        device.Press("ResumeBtn");
        device.Press("PauseBtn");
        device.Tap(280, 270);
        Assert.Equal("menu", Application.loadedLevelName);
        device.Press("ResumeBtn");
        device.Tap(280, 270);
        Assert.Equal("level2", Application.loadedLevelName);
    }

    [Fact]
    public void LevelsPastTheOriginalSevenStartOnlyWhenBought()
    {
        var device = Menu();
        device.Press("PageBtn1");
        var errors = new System.IO.StringWriter();
        var stderr = System.Console.Error;
        System.Console.SetError(errors);
        try
        {
            // Without the item, the first tap must not try to open level8; once one unit of
            // Goods[0] is given, the same tap does, which shows up as 'level8' in the captured
            // error stream.
            device.Tap(550, 144);
            Assert.DoesNotContain("'level8'", errors.ToString());
            StoreInventory.GiveItem(MenuManager.Goods[0].ItemId, 1);
            device.Tap(550, 144);
            Assert.Contains("'level8'", errors.ToString());
        }
        finally
        {
            // Restores the error stream, takes the given unit back and returns to page 0, whatever
            // the assertions did.
            System.Console.SetError(stderr);
            StoreInventory.GiveItem(MenuManager.Goods[0].ItemId, -1);
            device.Press("PageBtn0");
        }
    }

    [Fact]
    public void PauseSoundMusicAndResume()
    {
        var device = Menu();
        device.Press("PauseBtn");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Object("PauseDialog").activeSelf);

        // Each press flips its setting and the button's sprite: both off show sound_off and
        // music_off, and a second music press turns music back on.
        device.Press("SoundBtn");
        device.Press("MusicBtn");
        Assert.False(UserSettings.SoundEnabled);
        Assert.False(UserSettings.MusicEnabled);
        Assert.Equal("sound_off", Play.Find<UIButton>("SoundBtn").normalSprite);
        Assert.Equal("music_off", Play.Find<UIButton>("MusicBtn").normalSprite);
        device.Press("MusicBtn");
        Assert.True(UserSettings.MusicEnabled);

        device.Press("ResumeBtn");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Object("PauseDialog").activeSelf);

        // Escape pauses and a second Escape resumes, closing the dialog as well.
        device.Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        device.Key(KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Object("PauseDialog").activeSelf);
    }

    [Fact]
    public void QuitAsksFirstThenQuitsTheMenuOrLeavesALevel()
    {
        var device = Menu();
        device.Press("PauseBtn");
        device.Press("QuitBtn");
        Assert.True(Object("ConfirmDialog").activeSelf);
        device.Press("ConfirmDeclineBtn");
        Assert.False(Object("ConfirmDialog").activeSelf);
        Assert.DoesNotContain("quit", Host.Events);
        device.Press("QuitBtn");
        device.Press("ConfirmAcceptBtn");
        // Accepting in the menu logs quit; the flag is then cleared so later tests run as normal.
        Assert.Contains("quit", Host.Events);
        Host.QuitRequested = false;

        device.Run("load level1");
        device.Wait(1);
        // In a level the tutorial and page buttons are hidden, and accepting quit loads the menu
        // with time running again.
        Assert.False(Object("TutorialBtn").activeSelf);
        Assert.False(Object("PageBtn0").activeSelf);
        device.Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        device.Press("QuitBtn");
        device.Press("ConfirmAcceptBtn");
        device.Step();
        Assert.Equal("menu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheTutorialButtonLoadsTheTutorial()
    {
        var device = Menu();
        Assert.True(Object("TutorialHint").activeSelf);
        device.Press("TutorialBtn");
        Assert.Equal("tutorial", Application.loadedLevelName);
    }

    [Fact]
    public void TheBuyButtonStaysWhileTheStoreAnswersUnpaid()
    {
        var device = Menu();
        device.Press("PageBtn1");
        // Pressing buy and waiting a second leaves the buy button active.
        device.Press("BuyBtn");
        device.Wait(1);
        Assert.True(Object("BuyBtn").activeSelf);
        device.Press("PageBtn0");
    }

    [Theory]
    [InlineData(2, null, true)]
    [InlineData(3, null, false)]
    [InlineData(4, "later", true)]
    [InlineData(7, "declinedOnce", true)]
    [InlineData(5, "declinedOnce", false)]
    [InlineData(2, "Rated", false)]
    public void TheRateDialogFollowsTheRules(int passed, string state, bool shown)
    {
        // With nothing saved, the dialog shows at 2 passed levels but not at 3; later shows at 4,
        // declinedOnce shows at 7 but not at 5, and Rated never shows. An open dialog stops time.
        var device = Menu(passed, state);
        Assert.Equal(shown, Object("RateDialog").activeSelf);
        Assert.Equal(shown ? 0 : 1, Time.timeScale);
    }

    [Fact]
    public void WithNoInternetTheRateDialogStaysHidden()
    {
        Play.Load("splash");
        PlayerPrefs.SetInt("level2", 1);
        // Level 2 is passed, which alone would show the dialog, but with no network it stays
        // hidden.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Load("menu");
        Assert.False(Object("RateDialog").activeSelf);
    }

    [Theory]
    [InlineData("RateAcceptBtn", 2, "Rated")]
    [InlineData("RateDeclineBtn", 2, "declinedOnce")]
    [InlineData("RateDeclineBtn", 7, "false")]
    [InlineData("RateLaterBtn", 2, "later")]
    public void TheRateButtonsSaveTheAnswer(string button, int passed, string saved)
    {
        // The declinedOnce state is preset only for the 7-level row, where a second decline saves
        // "false"; otherwise accept saves Rated, decline saves declinedOnce and later saves later.
        // Each answer closes the dialog and restarts time, and only accept logs a url event.
        var device = Menu(passed, passed == 7 ? "declinedOnce" : null);
        device.Press(button);
        Assert.Equal(saved, PlayerPrefs.GetString("ShowRate"));
        Assert.False(Object("RateDialog").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(button == "RateAcceptBtn", Host.Events.Any(e => e.StartsWith("url ")));
    }

    [Fact]
    public void EscapeOnTheRateDialogMeansLater()
    {
        var device = Menu(2);
        // Escape on the rate dialog saves later and closes it without opening the pause dialog.
        device.Key(KeyCode.Escape);
        Assert.Equal("later", PlayerPrefs.GetString("ShowRate"));
        Assert.False(Object("RateDialog").activeSelf);
        Assert.False(Object("PauseDialog").activeSelf);
    }
}
