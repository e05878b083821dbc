// Stand-in for UnityEngine.Debug: logs go to standard output; isDebugBuild is the host's --debug.
using System;
using StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => Engine.DebugBuild;

        /// <summary>Where the log goes; the host's console by default.</summary>
        public static Action<string> Sink = Console.WriteLine;

        public static void Log(object message) => Sink(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Sink("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Sink("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Sink("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }
}
