// Stand-in for the Spine Unity runtime (namespace Spine.Unity; the runtime is not rebuilt): skeleton assets and the animated component.
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAssetBase : ScriptableObject
    {
        /// <summary>Placeholder skeletons have no atlas art, so no material.</summary>
        public Material PrimaryMaterial { get; set; }
    }

    /// <summary>Loaded from an empty placeholder file: a skeleton of a default size with one atlas asset.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public const float DefaultWidth = 200, DefaultHeight = 300;

        public AtlasAssetBase[] atlasAssets = { new AtlasAssetBase() };

        SkeletonData skeletonData;

        /// <summary>Made on first call; a copy from Instantiate gets its own.</summary>
        public SkeletonData GetSkeletonData(bool quiet) =>
            skeletonData ??= new SkeletonData { Width = DefaultWidth, Height = DefaultHeight };

        internal override Object Copy()
        {
            SkeletonDataAsset copy = (SkeletonDataAsset)base.Copy();
            copy.skeletonData = null;
            return copy;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;
        public Spine.AnimationState state;
        public bool clearStateOnDisable;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        /// <summary>Name of the animation on track 0, or null.</summary>
        public string AnimationName => state?.GetCurrent(0)?.Animation.Name;

        /// <summary>Builds a new skeleton and state from skeletonDataAsset.</summary>
        public void Initialize(bool overwrite)
        {
            skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
            state = new Spine.AnimationState();
        }

        void Update()
        {
            state?.Update(Time.deltaTime);
        }
    }

    public static class SkeletonExtensions
    {
        /// <summary>The bone's skeleton position offset by the transform's position.</summary>
        public static Vector3 GetWorldPosition(this Bone bone, Transform transform) =>
            transform.position + new Vector3(bone.WorldX, bone.WorldY, 0);
    }
}
