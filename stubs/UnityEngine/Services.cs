// Stand-in for the Unity engine's static services (UnityEngine): Time, Input, Screen, Application,
// PlayerPrefs, Resources, Debug, Gizmos and the immediate-mode GUI. The device's part (touches, keys,
// the screen) is set by the start in example/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Space, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, Android }
    public enum SystemLanguage { English, Russian }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Time
    {
        public static float deltaTime, time, realtimeSinceStartup;
        public static float timeScale = 1f;
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();

        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static int touchCount { get { return _touches.Length; } }
        public static bool GetKeyDown(KeyCode key) { return Pressed.Contains(key); }

        /// <summary>The device: the touches of the coming frame.</summary>
        public static void SetTouches(params Touch[] touches) { _touches = touches; }

        /// <summary>The device: a key that goes down in the coming frame.</summary>
        public static void PressKey(KeyCode key) { Pressed.Add(key); }

        internal static void EndFrame() { Pressed.Clear(); }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static float dpi = 0;
    }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static int loadedLevel;
        public static bool isPlaying = true;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;
            }
        }

        /// <summary>At the end of the frame, as in Unity; a scene that is not in the build is
        /// an error, and nothing is loaded.</summary>
        public static void LoadLevel(string name)
        {
            if (Host.Scenes.Contains(name)) Host.PendingLoad = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the build.");
        }
        public static void LoadLevel(int index) { Host.PendingLoad = Host.Scenes[index]; }

        /// <summary>Saves the PlayerPrefs, as Unity does when the application quits.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.QuitRequested = true;
            Host.Events.Add("quit");
        }

        public static void OpenURL(string url) { Host.Events.Add("url " + url); }
    }

    /// <summary>Kept in memory; Save writes key=value lines to PlayerPrefs.txt in the working folder,
    /// read at first use.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, string> _values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FileName))
                        foreach (var line in File.ReadAllLines(FileName))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) _values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                }
                return _values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return int.TryParse(GetString(key), out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> Assets = new List<KeyValuePair<string, Object>>();

        /// <summary>The build: registers an asset under a Resources path.</summary>
        public static void Add(string path, Object asset) { Assets.Add(new KeyValuePair<string, Object>(path, asset)); }

        public static Object Load(string path) { return Assets.FirstOrDefault(a => a.Key == path).Value; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object[] LoadAll(string path)
        {
            return Assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => a.Value).ToArray();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void Break() { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class GUIStyle { }

    /// <summary>Draws nothing: it records what would be drawn, and a button is pressed by a touch
    /// that ends inside its rect (GUI coordinates, y down).</summary>
    public static class GUI
    {
        public static readonly List<string> Drawn = new List<string>();

        public static bool Button(Rect rect, Texture image, GUIStyle style)
        {
            Drawn.Add("button " + image + " " + rect);
            foreach (var t in Input.touches)
                if (t.phase == TouchPhase.Ended && rect.Contains(new Vector2(t.position.x, Screen.height - t.position.y)))
                    return true;
            return false;
        }

        public static void DrawTexture(Rect rect, Texture image) { Drawn.Add("texture " + image + " " + rect); }
        public static void Box(Rect rect, Texture image, GUIStyle style) { Drawn.Add("box " + image + " " + rect); }
    }
}
