// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>Keyframes that move one bone: three values a frame (time, x, y).</summary>
    public class TranslateTimeline : Timeline
    {
        public float[] frames;
        public int boneIndex;

        public TranslateTimeline(int frameCount)
        {
            frames = new float[frameCount * 3];
        }

        public int BoneIndex
        {
            set { boneIndex = value; }
        }
    }
}
