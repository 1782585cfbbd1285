// Stand-in for the Spine runtime (namespace Spine; the runtime is not rebuilt): skeleton, slots, skins and attachments as plain data.
// A placeholder skeleton has no data file, so slots, skins, bones and region attachments are made on first lookup by name.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        readonly List<SlotData> slots = new List<SlotData>();
        readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();

        public float Width { get; set; }
        public float Height { get; set; }

        public SlotData FindSlot(string slotName)
        {
            SlotData slot = slots.Find(s => s.Name == slotName);
            if (slot == null) slots.Add(slot = new SlotData(slots.Count, slotName));
            return slot;
        }

        public Skin FindSkin(string skinName)
        {
            if (!skins.TryGetValue(skinName, out Skin skin)) skins.Add(skinName, skin = new Skin());
            return skin;
        }
    }

    public class SlotData
    {
        public SlotData(int index, string name) { Index = index; Name = name; }

        public int Index { get; }
        public string Name { get; }
    }

    public class Skin
    {
        readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();

        /// <summary>A region attachment of that name, made on first lookup.</summary>
        public Attachment GetAttachment(int slotIndex, string name)
        {
            if (!attachments.TryGetValue((slotIndex, name), out Attachment a)) attachments.Add((slotIndex, name), a = new RegionAttachment());
            return a;
        }

        public void SetAttachment(int slotIndex, string name, Attachment attachment) => attachments[(slotIndex, name)] = attachment;
    }

    /// <summary>Nothing is drawn, so the skin, the slots' attachments and the pose are not kept.</summary>
    public class Skeleton
    {
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        public Skeleton(SkeletonData data) { Data = data; }

        public SkeletonData Data { get; }

        public void SetSkin(string skinName) => Data.FindSkin(skinName);

        public void SetAttachment(string slotName, string attachmentName) => Data.FindSlot(slotName);

        public void SetToSetupPose() { }

        public Bone FindBone(string boneName)
        {
            if (!bones.TryGetValue(boneName, out Bone bone)) bones.Add(boneName, bone = new Bone());
            return bone;
        }
    }

    /// <summary>A placeholder skeleton's bones stay at its origin.</summary>
    public class Bone
    {
        public float WorldX { get; }
        public float WorldY { get; }
    }

    public class Attachment
    {
    }

    public class RegionAttachment : Attachment
    {
        public object RendererObject { get; set; }
        public float RegionWidth { get; set; }
        public float RegionHeight { get; set; }
        public float RegionOriginalWidth { get; set; }
        public float RegionOriginalHeight { get; set; }
        public float RegionOffsetX { get; set; }
        public float RegionOffsetY { get; set; }
        public float ScaleX { get; set; } = 1;

        /// <summary>Nothing is drawn, so the region's quad is not computed.</summary>
        public void SetUVs(float u, float v, float u2, float v2, bool rotate)
        {
        }

        public void UpdateOffset()
        {
        }
    }

    public enum TextureWrap
    {
        ClampToEdge
    }

    public class AtlasPage
    {
        public string name;
        public int width, height;
        public TextureWrap uWrap, vWrap;
        public object rendererObject;
    }

    public class AtlasRegion
    {
        public AtlasPage page;
        public int width, height, originalWidth, originalHeight;
        public bool rotate;
    }
}
