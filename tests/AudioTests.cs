/*
 * Checks that one MusicPlayer survives scene loads and plays each scene's theme, and that
 * SoundPlayer matches sounds by name or part of a name, throttles repeats and honours the user
 * settings, all read from the "music" and "sound" entries logged in Host.Events.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void OneMusicPlayerLivesOnAndPlaysTheScenesMusic()
    {
        var device = Play.Load("menu");
        Assert.Contains("music menu theme", Host.Events);
        device.Run("load level1");
        device.Step();
        Assert.Single(Object.FindObjectsOfType<MusicPlayer>());
        Assert.StartsWith("music game theme", Host.Events.Last(e => e.StartsWith("music")));

        Host.Events.Clear();
        // After 61 simulated seconds the game theme must have been started again.
        device.Wait(61);
        Assert.Contains(Host.Events, e => e.StartsWith("music game theme"));

        // Switching music off stops the player's AudioSource on the next step; the setting is
        // switched back on so later tests start with music.
        UserSettings.SetMusicEnabled(false);
        device.Step();
        Assert.False(MusicPlayer.Instance.GetComponent<AudioSource>().isPlaying);
        UserSettings.SetMusicEnabled(true);
    }

    [Fact]
    public void SoundsPlayByNameOrPartOfItOncePerQuarterSecondAndNotWhenOff()
    {
        var device = Play.Load("menu");
        device.Wait(0.5f);
        Host.Events.Clear();
        // Two identical calls in one frame log one sound; after 0.3 s the partial name "upgr"
        // plays the upgrade sound again, the click follows, and an unknown name logs nothing,
        // giving exactly three entries.
        SoundPlayer.Instance.Play("upgrade");
        SoundPlayer.Instance.Play("upgrade");
        device.Wait(0.3f);
        SoundPlayer.Instance.Play("upgr");
        SoundPlayer.Instance.PlayClick();
        SoundPlayer.Instance.Play("nothing like it");
        Assert.Equal(new[] { "sound upgrade", "sound upgrade", "sound click" }, Host.Events.ToArray());

        UserSettings.SetSoundEnabled(false);
        device.Wait(0.3f);
        SoundPlayer.Instance.Play("click");
        UserSettings.SetSoundEnabled(true);
        Assert.Equal(3, Host.Events.Count);
    }
}
