// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>The setup data of one bone: its name, its index in the skeleton and its position.</summary>
    public class BoneData
    {
        public string name;
        public int index;
        public float x;
        public float y;
    }
}
