// Plain stand-in for the Spine runtime: only the members this project calls.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>The shared setup of a skeleton, built in code: bones, slots, attachments and animations.</summary>
    public class SkeletonData
    {
        public List<BoneData> bones = new List<BoneData>();
        public List<SlotData> slots = new List<SlotData>();
        private readonly Dictionary<(string, string), Attachment> attachments = new Dictionary<(string, string), Attachment>();

        public List<Animation> Animations { get; } = new List<Animation>();

        public void AddAttachment(string slotName, Attachment attachment)
        {
            attachments[(slotName, attachment.name)] = attachment;
        }

        public Animation FindAnimation(string name)
        {
            return Animations.Find(a => a.name == name);
        }

        internal Attachment FindAttachment(string slotName, string attachmentName)
        {
            Attachment attachment;
            attachments.TryGetValue((slotName, attachmentName), out attachment);
            return attachment;
        }
    }
}
