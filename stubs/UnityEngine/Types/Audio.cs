// Stand-in for UnityEngine audio: AudioClip, AudioSource, AudioListener. A silent device that keeps its
// state; a source stops playing once its clip's length has passed (unscaled time), unless it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float startAt, pausedAt, oneShotUntil = float.NegativeInfinity;

        static float Now => Time.unscaledTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;

        public float time
        {
            // Position grows with unscaled time at any pitch and keeps growing past the clip's end
            // when looping; in Unity it advances at pitch speed and wraps on loop.
            get => playing ? (paused ? pausedAt : Now) - startAt : 0f;
            set => startAt = (paused ? pausedAt : Now) - value;
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                if (Now <= oneShotUntil) return true;
                return playing && !paused && clip != null && (loop || time <= clip.length);
            }
        }

        public void Play()
        {
            playing = clip != null;
            paused = false;
            startAt = Now;
        }

        public void Pause()
        {
            if (playing && !paused) { paused = true; pausedAt = Now; }
        }

        public void UnPause()
        {
            if (paused) { startAt += Now - pausedAt; paused = false; }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotUntil = float.NegativeInfinity;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
