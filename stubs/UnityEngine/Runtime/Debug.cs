// Stand-in for UnityEngine.Debug: logs go to standard output and raise Application's log events.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        [ThreadStatic] static bool inLog;

        // As in Unity, a logged line's stack trace starts at the Debug call that wrote it.
        public static void Log(object message) => Write(LogType.Log, message, "UnityEngine.Debug:Log (object)");
        public static void LogWarning(object message) => Write(LogType.Warning, message, "UnityEngine.Debug:LogWarning (object)");
        public static void LogError(object message) => Write(LogType.Error, message, "UnityEngine.Debug:LogError (object)");
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.GetType().Name + ": " + exception?.Message, exception?.ToString());

        static void Write(LogType type, object message, string stack)
        {
            string text = message is null ? "Null" : message.ToString();
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : type == LogType.Assert ? "Assert: " : "Error: ";
            lock (typeof(Debug)) Console.Out.WriteLine(type == LogType.Exception && stack != null ? prefix + stack : prefix + text);
            if (inLog) return;
            inLog = true;
            try { Application.RaiseLog(text, stack ?? "", type); }
            finally { inLog = false; }
        }
    }
}
