using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs. Music and sound are on until turned off.
/// </summary>
public static class UserSettings
{
    public static bool MusicEnabled
    {
        get { return PlayerPrefs.GetInt("MusicEnabled", 1) == 1; }
    }

    public static bool SoundEnabled
    {
        get { return PlayerPrefs.GetInt("SoundEnabled", 1) == 1; }
    }

    /// <summary>
    /// True once the tutorial has been won: GameMaster.StartWin saves the scene name "tutorial".
    /// </summary>
    public static bool TutorShown
    {
        get { return PlayerPrefs.GetInt("tutorial") == 1; }
    }

    public static void SetMusicEnabled(bool enabled)
    {
        PlayerPrefs.SetInt("MusicEnabled", enabled ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void SetSoundEnabled(bool enabled)
    {
        PlayerPrefs.SetInt("SoundEnabled", enabled ? 1 : 0);
        PlayerPrefs.Save();
    }
}
