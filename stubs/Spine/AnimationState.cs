// Stand-in for the Spine runtime (namespace Spine): animation tracks that play for their duration of simulated time and raise Start/Complete/End.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; set; }
    }

    public class SkeletonData
    {
        /// <summary>
        /// This is the length given to any name missing from durations, null included; the Spine
        /// runtime's FindAnimation returns null for an unknown name.
        /// </summary>
        public const float DefaultDuration = 1f;
        internal readonly Dictionary<string, float> durations = new Dictionary<string, float>();

        // Unknown names get an animation of the default length, so callers that read Duration keep working.
        public Animation FindAnimation(string animationName)
            => new Animation(animationName, animationName != null && durations.TryGetValue(animationName, out var d) ? d : DefaultDuration);
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get; set; }
        public float Delay { get; set; }
        public float MixDuration { get; set; }
        public TrackEntry Next { get; internal set; }
        public float AnimationEnd => Animation.Duration;
        public bool IsComplete => TrackTime >= AnimationEnd;
        public event AnimationState.TrackEntryDelegate Start, End, Complete;

        internal bool started, ended;
        internal int completions;

        internal void RaiseStart() => Start?.Invoke(this);
        internal void RaiseEnd() => End?.Invoke(this);
        internal void RaiseComplete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start, End, Complete;
        public float TimeScale { get; set; } = 1f;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly Func<SkeletonData> data;
        readonly Func<bool> alive;

        static readonly List<AnimationState> states = new List<AnimationState>();
        static readonly Func<bool> pending = () => states.Exists(s => s.alive() && s.Busy);

        internal AnimationState(Func<SkeletonData> data, Func<bool> alive)
        {
            this.data = data;
            this.alive = alive;
            states.Add(this);
            EngineHost.Tick -= TickAll;
            EngineHost.Tick += TickAll;
            if (!EngineHost.PendingSources.Contains(pending)) EngineHost.PendingSources.Add(pending);
        }

        // A one-shot animation still playing keeps the frame loop busy; looping ones do not.
        bool Busy => TimeScale > 0 && tracks.Exists(e => e != null && e.TimeScale > 0 && (!e.Loop && e.completions == 0 || e.Next != null));

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // The replaced entry ends here at once with no mixing, although MixDuration is kept.
            // Spine mixes out of it and raises End later, and it throws for an unknown animation
            // name.
            ClearTrack(trackIndex);
            var entry = NewEntry(trackIndex, animationName, loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
        }

        public void ClearTrack(int trackIndex)
        {
            var entry = GetCurrent(trackIndex);
            if (entry == null) return;
            tracks[trackIndex] = null;
            for (var e = entry; e != null; e = e.Next) if (e.started) EndEntry(e);
        }

        TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
            => new TrackEntry { Animation = (data() ?? new SkeletonData()).FindAnimation(animationName), TrackIndex = trackIndex, Loop = loop };

        void EndEntry(TrackEntry e)
        {
            if (e.ended) return;
            e.ended = true;
            e.RaiseEnd();
            End?.Invoke(e);
        }

        static void TickAll()
        {
            states.RemoveAll(s => !s.alive());
            foreach (var s in states.ToArray()) s.Update(Time.deltaTime);
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var e = tracks[i];
                if (e == null) continue;
                if (!e.started)
                {
                    e.started = true;
                    e.RaiseStart();
                    Start?.Invoke(e);
                    if (tracks[i] != e) continue;
                }
                e.TrackTime += delta * e.TimeScale;
                float d = e.AnimationEnd;
                int done = d <= 0 ? 1 : e.Loop ? (int)(e.TrackTime / d) : e.TrackTime >= d ? 1 : 0;
                if (e.completions < done)
                {
                    e.completions = done;
                    e.RaiseComplete();
                    if (tracks[i] == e) Complete?.Invoke(e);
                }
                if (tracks[i] == e && e.Next != null && e.TrackTime >= e.Next.Delay)
                {
                    tracks[i] = e.Next;
                    EndEntry(e);
                }
            }
        }
    }
}
