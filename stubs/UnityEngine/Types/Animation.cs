// Stand-in for UnityEngine animation: Animator (keeps its state and parameters), the legacy Animation with
// its AnimationStates (a clip plays for its length in game time; a clip with no known length ends at once),
// AnimationClip, RuntimeAnimatorController. Nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer, StopAll }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class Animator : Behaviour
    {
        Dictionary<int, object> parameters = new Dictionary<int, object>();
        int parametersOwner;

        public string currentStateName { get; private set; } = "";

        // A copy made by Instantiate starts with fresh parameters, as in Unity.
        Dictionary<int, object> Params
        {
            get
            {
                if (parametersOwner != instanceId) { parameters = new Dictionary<int, object>(); parametersOwner = instanceId; }
                return parameters;
            }
        }

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261u;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619u;
                return (int)h;
            }
        }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        /// <summary>
        /// Only the state name is kept; the layer and the normalized time are ignored, whereas
        /// Unity starts that state on that layer at that time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { currentStateName = stateName ?? ""; }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// A trigger stays set here because nothing reads or consumes it; Unity resets a trigger
        /// once a transition uses it.
        /// </summary>
        public void SetTrigger(int id) => Params[id] = true;
    }

    public sealed class AnimationState
    {
        float baseTime, startAt;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; }
        public float length => clip != null ? clip.length : 0f;
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public bool enabled { get; set; }

        public float time
        {
            get => enabled ? baseTime + (Time.time - startAt) * speed : baseTime;
            set { baseTime = value; startAt = Time.time; }
        }

        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        internal bool Running => enabled && (speed >= 0f ? time <= length : time >= 0f);

        internal void Start()
        {
            enabled = true;
            baseTime = speed >= 0f ? 0f : length;
            startAt = Time.time;
        }

        internal void Stop()
        {
            enabled = false;
            baseTime = 0f;
        }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        Queue<string> queued = new Queue<string>();
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        int owner;

        public AnimationClip clip { get; set; }

        // A copy made by Instantiate keeps the clips and starts with nothing playing.
        void Own()
        {
            if (owner == instanceId) return;
            states = new Dictionary<string, AnimationState>();
            queued = new Queue<string>();
            clips = new Dictionary<string, AnimationClip>(clips);
            owner = instanceId;
        }

        Dictionary<string, AnimationState> States { get { Own(); return states; } }

        // Any clip name has a state; its length comes from a clip of that name if one is known.
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                // For a name with no clip Unity gives null; here a state is made anyway, and with
                // no clip its length is 0, so it stops at once.
                if (!States.TryGetValue(name, out var s))
                {
                    AnimationClip c = clips.TryGetValue(name, out var known) ? known : clip != null && clip.name == name ? clip : null;
                    s = new AnimationState(name, c);
                    States[name] = s;
                }
                return s;
            }
        }

        /// <summary>
        /// Queued clips move on only when isPlaying or PlayQueued is called, and a clip's time
        /// counts from that call; Unity checks every frame.
        /// </summary>
        void Advance()
        {
            Own();
            while (queued.Count > 0 && !AnyRunning()) Play(queued.Dequeue(), PlayMode.StopAll);
        }

        bool AnyRunning()
        {
            foreach (var s in States.Values) if (s.Running) return true;
            return false;
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                Advance();
                return AnyRunning();
            }
        }

        public bool Play() => clip != null && Play(clip.name, PlayMode.StopSameLayer);

        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            // This returns true for any non-null name, where Unity returns false when no clip of
            // that name exists.
            if (s == null) return false;
            // The play mode is ignored: every other state stops, as with StopAll.
            foreach (var other in States.Values) if (other != s) other.Stop();
            s.Start();
            return true;
        }

        public void PlayQueued(string animation)
        {
            Advance();
            if (AnyRunning()) queued.Enqueue(animation);
            else Play(animation, PlayMode.StopAll);
        }

        public void Blend(string animation) => Blend(animation, 1f, 0.3f);
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            var s = this[animation];
            if (s == null) return;
            // The weight is set at once and fadeLength is ignored, where Unity fades to the target
            // weight over fadeLength seconds.
            s.weight = targetWeight;
            if (!s.Running) s.Start();
        }

        public void Stop()
        {
            Own();
            queued.Clear();
            foreach (var s in States.Values) s.Stop();
        }
    }
}
