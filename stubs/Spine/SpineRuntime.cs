// Stand-in for the Spine runtime (Spine): skeleton data, skins and animation tracks kept as plain state, no drawing.
// Skeleton data has no file behind it: skins, slots and animations exist for any name asked, every animation lasts
// AnimationDuration seconds, and a skin made by the data holds a placeholder attachment for any slot/key until removed.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }

    public class Attachment
    {
        public string Name { get; private set; }
        public Sprite Sprite { get; internal set; }
        public Material Material { get; internal set; }

        public Attachment(string name)
        {
            Name = name;
        }

        internal Attachment Copy()
        {
            return new Attachment(Name) { Sprite = Sprite, Material = Material };
        }
    }

    public class Skin
    {
        private readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();
        // Skins of the skeleton data hand out a placeholder for a key never set; a removed key stays empty.
        internal bool fromData;

        public string Name { get; private set; }

        public Skin(string name)
        {
            Name = name;
        }

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            if (attachments.TryGetValue((slotIndex, name), out attachment))
                return attachment;
            if (!fromData)
                return null;
            attachment = new Attachment(name);
            attachments[(slotIndex, name)] = attachment;
            return attachment;
        }

        public void SetAttachment(int slotIndex, string name, Attachment attachment)
        {
            attachments[(slotIndex, name)] = attachment;
        }

        public void RemoveAttachment(int slotIndex, string name)
        {
            attachments[(slotIndex, name)] = null;
        }

        internal Skin Clone(string name)
        {
            Skin clone = new Skin(name) { fromData = fromData };
            foreach (KeyValuePair<(int, string), Attachment> pair in attachments)
                clone.attachments[pair.Key] = pair.Value;
            return clone;
        }
    }

    public class SkeletonData
    {
        public const float AnimationDuration = 1f;

        private readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        private readonly List<string> slots = new List<string>();

        public string Name { get; set; }

        /// <summary>
        /// Unlike Spine, whose FindSkin returns null for a name the data lacks, this stub makes a
        /// new skin for an unknown name and keeps it for later calls.
        /// </summary>
        public Skin FindSkin(string skinName)
        {
            if (skinName == null)
                return null;
            Skin skin;
            if (!skins.TryGetValue(skinName, out skin))
            {
                skin = new Skin(skinName) { fromData = true };
                skins[skinName] = skin;
            }
            return skin;
        }

        /// <summary>
        /// Spine returns null for an animation the data lacks, but here any name gets a new
        /// animation lasting AnimationDuration.
        /// </summary>
        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
                return null;
            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, AnimationDuration);
                animations[animationName] = animation;
            }
            return animation;
        }

        /// <summary>
        /// Spine returns -1 for a slot the data lacks, but here an unknown name is appended, so
        /// indices follow the order in which names are first asked for.
        /// </summary>
        public int FindSlotIndex(string slotName)
        {
            if (string.IsNullOrEmpty(slotName))
                return -1;
            int index = slots.IndexOf(slotName);
            if (index < 0)
            {
                slots.Add(slotName);
                index = slots.Count - 1;
            }
            return index;
        }
    }

    public class Skeleton
    {
        // Lower-case fields are the spellings the game's callers use.
        public bool flipX;
        public bool flipY;
        public Skin skin;

        public SkeletonData Data { get; private set; }

        public Skin Skin
        {
            get { return skin; }
            set { skin = value; }
        }

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public int FindSlotIndex(string slotName)
        {
            return Data.FindSlotIndex(slotName);
        }

        /// <summary>
        /// This is empty in the stub, while Spine's version restores each slot's setup attachment
        /// and color.
        /// </summary>
        public void SetSlotsToSetupPose() { }

        /// <summary>
        /// This is empty in the stub, while Spine's version resets bones and slots to the setup
        /// pose.
        /// </summary>
        public void SetToSetupPose() { }
    }

    public class TrackEntry
    {
        public bool loop;
        internal int completions;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;

        public bool IsComplete
        {
            get { return TrackTime >= Animation.Duration; }
        }

        public event AnimationState.TrackEntryDelegate Complete;

        public void ClearCompleteDelegate()
        {
            Complete = null;
        }

        internal void RaiseComplete()
        {
            AnimationState.TrackEntryDelegate handler = Complete;
            if (handler != null)
                handler(this);
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public SkeletonData Data { get; private set; }

        public event TrackEntryDelegate Complete;

        public AnimationState(SkeletonData data)
        {
            Data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry
            {
                Animation = Data.FindAnimation(animationName),
                TrackIndex = trackIndex,
                loop = loop
            };
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        /// <summary>Advances every track; an entry, then the state, raises Complete each time it reaches the end of its animation.</summary>
        public void Update(float delta)
        {
            foreach (TrackEntry entry in tracks.ToArray())
            {
                if (entry == null || (!entry.loop && entry.completions > 0))
                    continue;
                entry.TrackTime += delta * entry.TimeScale;
                float duration = entry.Animation.Duration;
                int reached = duration > 0f ? (int)(entry.TrackTime / duration) : 1;
                if (!entry.loop && reached > 1)
                    reached = 1;
                while (entry.completions < reached)
                {
                    entry.completions++;
                    entry.RaiseComplete();
                    if (Complete != null)
                        Complete(entry);
                }
            }
        }

        /// <summary>
        /// This poses nothing and is true whenever any track position exists, even one holding
        /// null, while Spine's Apply sets the skeleton from the current animations.
        /// </summary>
        public bool Apply(Skeleton skeleton)
        {
            return tracks.Count > 0;
        }
    }
}
