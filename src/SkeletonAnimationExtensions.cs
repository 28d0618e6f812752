/*
 * Wrappers over the skeleton's animation state: PlayAnimation clears the track and starts the
 * named animation at once, and AddAnimationInQueue appends it after the entries already queued.
 */
namespace VelviNia.Programming_Teasers.Extensions
{
    /// <summary>
    /// Shortcuts for playing animations on a SkeletonAnimation.
    /// </summary>
    public static class SkeletonAnimationExtensions
    {
        public static void PlayAnimation(this SkeletonAnimation skeletonAnimation, int track, string name, bool loop)
        {
            skeletonAnimation.state.SetAnimation(track, name, loop);
        }

        public static void AddAnimationInQueue(this SkeletonAnimation skeletonAnimation, int track, string name, bool loop, float delay)
        {
            skeletonAnimation.state.AddAnimation(track, name, loop, delay);
        }
    }
}
