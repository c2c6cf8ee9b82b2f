// Stand-in for UnityEngine.Application: an Android player on a local network, paths from the host.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        internal static string dataFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "player-data");

        public static string persistentDataPath => dataFolder;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static string identifier => "com.standin.game";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            Lifecycle.SendToAll("OnApplicationPause", true);
            Lifecycle.SendToAll("OnApplicationQuit", null);
            try { quitting?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            PlayerPrefs.Save();
            Engine.quitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            try { logMessageReceived?.Invoke(condition, stackTrace, type); } catch (Exception) { }
            try { logMessageReceivedThreaded?.Invoke(condition, stackTrace, type); } catch (Exception) { }
        }
    }
}
