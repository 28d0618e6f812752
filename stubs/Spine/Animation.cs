// Plain stand-in for the Spine runtime: only the members this project calls.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>A named animation: its length, its timelines and the events it fires.</summary>
    public class Animation
    {
        public string name;
        public float duration;
        public List<Timeline> timelines = new List<Timeline>();
        public List<Event> events = new List<Event>();

        public List<Timeline> Timelines
        {
            get { return timelines; }
        }
    }
}
