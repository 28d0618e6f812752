// Plain stand-in for the Spine runtime: only the members this project calls.
using System;

namespace Spine
{
    /// <summary>The handler of a track entry's animation events.</summary>
    public delegate void TrackEntryEventDelegate(AnimationState state, int trackIndex, Event e);

    /// <summary>An animation playing, or queued, on a track of an animation state.</summary>
    public class TrackEntry
    {
        public float time;
        public float endTime;
        public float timeScale = 1f;
        public bool loop;
        private readonly float delay;
        // Events up to this time have fired; it starts below 0 so that an event at 0 fires on the first update.
        private float eventTime = -1f;

        internal TrackEntry(Animation animation, bool loop, float delay)
        {
            Animation = animation;
            endTime = animation.duration;
            this.loop = loop;
            this.delay = delay;
        }

        public event TrackEntryEventDelegate Event;

        public Animation Animation { get; }

        internal void Advance(AnimationState state, int trackIndex, float dt)
        {
            time += dt * timeScale;
            float duration = Animation.duration;
            bool wraps = loop && duration > 0f;
            // A looping entry fires its events once in each pass of its animation.
            float start = wraps ? (float)Math.Floor(Math.Max(eventTime, 0f) / duration) * duration : 0f;
            while (true)
            {
                foreach (var e in Animation.events)
                {
                    float t = start + e.time;
                    if (eventTime < t && t <= time && Event != null)
                    {
                        Event(state, trackIndex, e);
                    }
                }
                start += duration;
                if (!wraps || start > time)
                {
                    break;
                }
            }
            eventTime = time;
        }

        /// <summary>This entry starts once the entry before it has reached this time.</summary>
        internal float StartTime(TrackEntry previous)
        {
            return delay > 0f ? delay : previous.endTime + delay;
        }
    }
}
