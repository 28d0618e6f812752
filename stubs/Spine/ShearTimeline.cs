// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>Keyframes that shear one bone: three values a frame (time, x, y).</summary>
    public class ShearTimeline : TranslateTimeline
    {
        public ShearTimeline(int frameCount) : base(frameCount)
        {
        }
    }
}
