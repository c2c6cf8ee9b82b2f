// Stand-in for UnityEngine.Application: an Android player on a local network, paths from the host.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { English = 10, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Action<bool> focusChanged;

        internal static string dataFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "player-data");

        public static string persistentDataPath => dataFolder;
        public static string temporaryCachePath => System.IO.Path.Combine(dataFolder, "cache");
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => System.IO.Path.Combine(dataPath, "StreamingAssets");
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isFocused => true;
        public static string identifier => "com.standin.game";
        public static string bundleIdentifier => identifier;
        public static string productName => "Game";
        public static string companyName => "";
        public static string version => "1.0";
        public static string unityVersion => "2018.4.0f1";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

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

        internal static void Reset()
        {
            logMessageReceived = null; logMessageReceivedThreaded = null; quitting = null; focusChanged = null;
            targetFrameRate = -1;
        }
    }
}
