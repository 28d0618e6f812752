// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>The data of an animation event, shared by every place it fires.</summary>
    public class EventData
    {
        public string name;
    }
}
