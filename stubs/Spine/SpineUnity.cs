// Stand-in for spine-unity (Spine.Unity): the skeleton component and data asset, keeping state without rendering.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        [NonSerialized] private SkeletonData skeletonData;

        /// <summary>
        /// This reads no file and ignores the quiet flag: the first call makes an empty
        /// SkeletonData named after the asset, which later calls return, while spine-unity loads
        /// the exported skeleton data.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
                skeletonData = new SkeletonData { Name = name };
            return skeletonData;
        }
    }

    /// <summary>Holds a Skeleton and AnimationState; its Update advances the tracks by the frame's game time.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        public float timeScale = 1f;

        [NonSerialized] public Skeleton skeleton;
        [NonSerialized] private AnimationState state;
        [NonSerialized] private SkeletonData blankData;

        public Skeleton Skeleton
        {
            get { Initialize(false); return skeleton; }
        }

        public AnimationState AnimationState
        {
            get { Initialize(false); return state; }
        }

        public void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite)
                return;
            SkeletonData data;
            if (skeletonDataAsset != null)
                data = skeletonDataAsset.GetSkeletonData(false);
            else
                data = blankData ?? (blankData = new SkeletonData { Name = name });
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName))
                skeleton.Skin = data.FindSkin(initialSkinName);
            state = new AnimationState(data);
        }

        private void Awake()
        {
            Initialize(false);
        }

        private void Update()
        {
            if (state == null)
                return;
            state.Update(Time.deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }

    // Editor pickers: nothing reads their settings, so the constructors take what the game passes and keep nothing.
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : PropertyAttribute
    {
        public SpineSlot(params object[] pickerSettings) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAttachment : PropertyAttribute
    {
        public SpineAttachment(bool currentSkinOnly, string slotField) { }
        public SpineAttachment(params object[] pickerSettings) { }
    }
}
