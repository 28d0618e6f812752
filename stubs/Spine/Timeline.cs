// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>The base of the keyframe lists of an animation. Timelines are data only here.</summary>
    public abstract class Timeline
    {
    }
}
