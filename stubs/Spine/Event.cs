// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>An event of an animation: which one and at what time of the animation it fires.</summary>
    public class Event
    {
        public float time;

        public Event(float time, EventData data)
        {
            this.time = time;
            Data = data;
        }

        public EventData Data { get; }
    }
}
