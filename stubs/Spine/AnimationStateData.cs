// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>The settings of an animation state. There is no mixing: DefaultMix is only a value.</summary>
    public class AnimationStateData
    {
        public SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            this.skeletonData = skeletonData;
        }

        public float DefaultMix { get; }
    }
}
