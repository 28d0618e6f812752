// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>Keyframes that turn one bone: two values a frame (time, angle).</summary>
    public class RotateTimeline : Timeline
    {
        public float[] frames;
        public int boneIndex;

        public RotateTimeline(int frameCount)
        {
            frames = new float[frameCount * 2];
        }

        public int BoneIndex
        {
            set { boneIndex = value; }
        }
    }
}
