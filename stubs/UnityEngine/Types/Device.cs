// Stand-in for the UnityEngine device APIs: Screen, SystemInfo, Input, QualitySettings, Handheld,
// TouchScreenKeyboard, LayerMask, Physics/Physics2D. A fixed 1080x1920 portrait phone with nothing pressed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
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
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public enum BatteryStatus { Unknown }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in Phone";
        /// <summary>
        /// Derived from the machine name: the first 16 hex digits of its SHA-256 hash, lowercased,
        /// so it stays fixed per machine rather than per device as in Unity.
        /// </summary>
        public static string deviceUniqueIdentifier =>
            System.Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(System.Environment.MachineName))).Substring(0, 16).ToLowerInvariant();
        public static string operatingSystem => "Android OS (stand-in)";
        public static string graphicsDeviceName => "Stand-in GPU";
        public static int graphicsMemorySize => 1024;
        public static int systemMemorySize => 4096;
        public static string processorType => "Stand-in CPU";
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 2000;
        public static float batteryLevel => -1f;
        public static BatteryStatus batteryStatus => BatteryStatus.Unknown;
    }

    public enum KeyCode { Escape }

    // No keyboard, mouse or touches: nothing is ever pressed.
    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetKeyDown(KeyCode key) => false;
    }

    // The project's quality levels, named like the game's QualityLevel enum.
    public static class QualitySettings
    {
        static int level;
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class Handheld
    {
        public static void Vibrate() { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    public enum TouchScreenKeyboardType { Default }

    // The on-screen keyboard: keeps its text and active flag; nothing is typed and it is never shown.
    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
        public static bool visible => false;

        public string text { get; set; }
        public bool active { get; set; }

        public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline,
            bool secure, bool alert, string textPlaceholder)
        {
            this.text = text;
            active = true;
        }
    }

    // Layer 0 is "Default"; each other layer name the game asks for gets the next free number.
    public struct LayerMask
    {
        static readonly List<string> layers = new List<string>
        {
            "Default"
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = layers.IndexOf(layerName);
            if (i >= 0) return i;
            if (layers.Count >= 32) return -1;
            // Unity gives -1 for a name not set up in the project; here new names are added until
            // 32 layers exist, and only after that do they get -1.
            layers.Add(layerName);
            return layers.Count - 1;
        }
    }

    public static class Physics
    {
        public static bool autoSimulation { get; set; } = true;
    }

    public static class Physics2D
    {
        public static bool autoSimulation { get; set; } = true;
    }
}
