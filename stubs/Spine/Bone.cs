// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>A bone of a skeleton, starting at its data's position.</summary>
    public class Bone
    {
        public BoneData data;
        public float worldX;
        public float worldY;
        public float rotation;

        public Bone(BoneData data)
        {
            this.data = data;
            worldX = data.x;
            worldY = data.y;
        }
    }
}
