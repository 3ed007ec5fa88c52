// Stand-in for UnityEngine.Debug: log lines go to standard error only when ASTREA_LOG=1; Application.logMessageReceived is raised either way.
// isDebugBuild is true when the start program runs as a development build (ASTREA_DEBUG_BUILD=1).
using System;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("ASTREA_DEBUG_BUILD") == "1";

        internal static void Write(LogType type, object message, string stackTrace = "")
        {
            string text = message is Object o && !o ? "Null" : message?.ToString() ?? "Null";
            if (Environment.GetEnvironmentVariable("ASTREA_LOG") == "1")
                Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace);
    }
}
