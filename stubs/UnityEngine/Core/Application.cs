// Stand-in for UnityEngine.Application, Screen, Resolution, QualitySettings, Display and Cursor: headless values kept in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every value in memory: persistentDataPath comes from an environment variable or a
    /// folder under the user profile, OpenURL only records links, Quit raises quitting and flags
    /// EngineHost instead of exiting, and screen and display sizes start at a fixed 1920 by 1080
    /// rather than the real monitor's.
    /// </summary>
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, Windowed = 3 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        static string persistentPath;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("ASTREA_DATA_PATH");
                    persistentPath = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Astrea");
                }
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
        }
        internal static void ResetPaths() => persistentPath = null;
        public static int targetFrameRate { get; set; } = -1;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) => OpenedUrls.Add(url);
        public static void Quit() { quitting?.Invoke(); EngineHost.QuitRequested = true; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static Resolution current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static int width => current.width;
        public static int height => current.height;
        public static Resolution currentResolution => current;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static void SetResolution(int width, int height, FullScreenMode mode) { current.width = width; current.height = height; fullScreenMode = mode; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        static int level = 2;
        public static void SetQualityLevel(int index) => level = index;
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
