/*
 * Static logging helpers that put Time.realtimeSinceStartup in parentheses before every message
 * and then format it with string.Format. Assert and PauseBreak run in every build and act only
 * when their condition is false. The rest carry Conditional("UNITY_EDITOR"), so their calls are
 * kept only where that symbol is defined.
 */
using System.Diagnostics;

using UnityEngine;

public static class Log
{
    /// <summary>
    /// Returns true only when the check failed and an error was logged, and false when comparison
    /// holds.
    /// </summary>
    public static bool Assert(bool comparison, string message = "", params object[] values)
    {
        if (comparison)
        {
            return false;
        }
        // The timestamp is joined in before formatting, so braces in message are read as
        // placeholders for values and a literal brace must be doubled.
        UnityEngine.Debug.LogError(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
        return true;
    }
    public static void PauseBreak(bool comparison, string message = "", params object[] values)
    {
        if (comparison)
        {
            return;
        }
        UnityEngine.Debug.LogError(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
        // Debug.Break pauses play in the editor after the error has been logged.
        UnityEngine.Debug.Break();
    }

    [Conditional("UNITY_EDITOR")]
    public static void Error(string message, params object[] values)
    {
        UnityEngine.Debug.LogError(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
    }
    [Conditional("UNITY_EDITOR")]
    public static void Warning(string message, params object[] values)
    {
        UnityEngine.Debug.LogWarning(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
    }
    [Conditional("UNITY_EDITOR")]
    public static void Debug(string message = "")
    {
        // Even with no values the text goes through string.Format, so an unpaired brace in message
        // throws FormatException.
        UnityEngine.Debug.Log(string.Format("(" + Time.realtimeSinceStartup + ") " + message));
    }
    [Conditional("UNITY_EDITOR")]
    public static void Debug(string message, params object[] values)
    {
        UnityEngine.Debug.Log(string.Format("(" + Time.realtimeSinceStartup + ") " + message, values));
    }
    [Conditional("UNITY_EDITOR")]
    public static void Debug(object obj)
    {
    }
}
