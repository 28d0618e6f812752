// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>Keyframes that scale one bone: three values a frame (time, x, y).</summary>
    public class ScaleTimeline : TranslateTimeline
    {
        public ScaleTimeline(int frameCount) : base(frameCount)
        {
        }
    }
}
