// Plain stand-in for the Spine runtime: only the members this project calls.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// Plays animations on numbered tracks. Each track has a current entry and a queue; there is no
    /// mixing, so the next entry simply takes over when its start comes.
    /// </summary>
    public class AnimationState
    {
        // Per track: the current entry first, then the queued ones.
        private readonly List<List<TrackEntry>> tracks = new List<List<TrackEntry>>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var track = GetTrack(trackIndex);
            track.Clear();
            track.Add(NewEntry(animationName, loop, 0f));
            return track[0];
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = NewEntry(animationName, loop, delay);
            GetTrack(trackIndex).Add(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count && tracks[trackIndex].Count > 0 ? tracks[trackIndex][0] : null;
        }

        public void Update(float dt)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var track = tracks[i];
                if (track.Count == 0)
                {
                    continue;
                }
                var current = track[0];
                current.Advance(this, i, dt);
                if (track.Count > 1 ? current.time >= track[1].StartTime(current) : !current.loop && current.time >= current.endTime)
                {
                    track.RemoveAt(0);
                }
            }
        }

        private List<TrackEntry> GetTrack(int trackIndex)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(new List<TrackEntry>());
            }
            return tracks[trackIndex];
        }

        private TrackEntry NewEntry(string animationName, bool loop, float delay)
        {
            var animation = Data.skeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("No animation named " + animationName);
            }
            return new TrackEntry(animation, loop, delay);
        }
    }
}
