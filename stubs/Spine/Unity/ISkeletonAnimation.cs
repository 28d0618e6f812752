// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine.Unity
{
    /// <summary>The handler of a skeleton component's update.</summary>
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    /// <summary>A component that animates a skeleton.</summary>
    public interface ISkeletonAnimation
    {
    }
}
