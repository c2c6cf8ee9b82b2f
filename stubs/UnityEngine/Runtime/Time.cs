// Stand-in for UnityEngine.Time: clocks advanced by the stand-in's fixed frame step.
namespace UnityEngine
{
    /// <summary>
    /// Unity's fixedDeltaTime and fixedTime do not exist here.
    /// </summary>
    public static class Time
    {
        internal static float scale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }
    }
}
