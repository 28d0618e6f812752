// Plain stand-in for the Spine runtime: only the members this project calls.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>One instance of a skeleton: a bone for each bone data and a slot for each slot data.</summary>
    public class Skeleton
    {
        public List<Slot> slots = new List<Slot>();
        private readonly SkeletonData data;
        private readonly List<Bone> bones = new List<Bone>();

        public Skeleton(SkeletonData data)
        {
            this.data = data;
            foreach (var boneData in data.bones)
            {
                bones.Add(new Bone(boneData));
            }
            foreach (var slotData in data.slots)
            {
                slots.Add(new Slot(slotData));
            }
        }

        public Bone FindBone(string name)
        {
            return bones.Find(b => b.data.name == name);
        }

        public Slot FindSlot(string name)
        {
            return slots.Find(s => s.data.name == name);
        }

        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            return data.FindAttachment(slotName, attachmentName);
        }
    }
}
