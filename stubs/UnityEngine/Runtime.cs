// Stand-in for the game engine's runtime services (not the engine itself): time, input, prefs,
// application, settings, logging and the yield instructions. Values come from Host.cs.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Static services that read the frame's time, keys and button names, touches, tilt, platform
    /// and level state from Host, and record level loads there as a pending name. Prefs live in an
    /// in-memory dictionary, and logs go through Host.Print.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get { return Host.deltaTime; } }
        public static float time { get { return (float)Host.time; } }
        public static float fixedTime { get { return (float)Host.time; } }
        public static float realtimeSinceStartup { get { return (float)Host.realtime; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, I, O, P, T }

    /// <summary>Keys and default-input buttons are both kept by name.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key.ToString()); }
        public static bool GetKey(KeyCode key) { return Host.keysHeld.Contains(key.ToString()); }
        public static bool GetButtonDown(string name) { return Host.keysDown.Contains(name); }
        public static bool GetButton(string name) { return Host.keysHeld.Contains(name); }
        public static int touchCount { get { return Host.touches.Count; } }
        public static Touch GetTouch(int index) { return Host.touches[index]; }
        public static Touch[] touches { get { return Host.touches.ToArray(); } }
        /// <summary>
        /// Mouse queries always report false and a zero position. Unity reports the real mouse.
        /// </summary>
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector3 acceleration { get { return Host.acceleration; } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// These are kept only in memory for the run, while Unity saves prefs to disk.
        /// </summary>
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { values[key] = value; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Host.platform; } }
        public static bool isEditor { get { return false; } }
        public static int loadedLevel { get { return Host.loadedLevel; } }
        public static string loadedLevelName { get { return Host.loadedLevelName; } }
        public static void LoadLevel(string name) { Host.pendingLevel = name; }
        public static void LoadLevel(int index) { Host.pendingLevel = index >= 0 && index < Host.levels.Length ? Host.levels[index] : null; }
    }

    public static class QualitySettings
    {
        public static int GetQualityLevel() { return Host.qualityLevel; }
    }

    public static class Screen
    {
        public static bool showCursor = true;
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Host.Print("Error: " + message); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public enum FullScreenMovieControlMode { CancelOnInput }
    public enum FullScreenMovieScalingMode { AspectFit }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Host.Print("movie: " + path);
        }
    }
}
