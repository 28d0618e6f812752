// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>A slot of a skeleton: the attachment it shows and its alpha.</summary>
    public class Slot
    {
        public SlotData data;
        public Attachment attachment;
        public float A = 1f;

        public Slot(SlotData data)
        {
            this.data = data;
        }

        public Attachment Attachment
        {
            get { return attachment; }
            set { attachment = value; }
        }
    }
}
