// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>The setup data of one slot.</summary>
    public class SlotData
    {
        public string name;
    }
}
