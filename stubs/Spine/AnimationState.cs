// Stand-in for the Spine runtime's Spine.AnimationState and TrackEntry: animations on tracks, their time run forward, queued entries, Start/Interrupt/End/Complete events
using System;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start, Interrupt, End, Complete;

        readonly SkeletonData data;
        readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();

        public float TimeScale = 1;

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        public ExposedList<TrackEntry> Tracks
        {
            get { return tracks; }
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks.Items[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // An unknown name reaches the null check below and throws ArgumentNullException here;
            // Spine throws ArgumentException for a name it cannot find.
            return SetAnimation(trackIndex, data.FindAnimation(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null)
            {
                throw new ArgumentNullException(nameof(animation));
            }
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            setCurrent(trackIndex, entry);
            return entry;
        }

        // a delay of 0 or less starts the entry when the one before it ends (or ends a loop), plus the delay
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = delay;
                return first;
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            // The result of FindAnimation is not checked here, so an unknown name queues an entry
            // with a null Animation; Spine's AddAnimation throws ArgumentException for a name it
            // cannot find.
            TrackEntry entry = new TrackEntry(trackIndex, data.FindAnimation(animationName), loop);
            if (delay <= 0)
            {
                // No mix duration is subtracted from the computed delay, unlike Spine, which
                // starts the next entry earlier by the mix time.
                float duration = last.Animation.Duration;
                if (duration == 0)
                {
                    delay += last.TrackTime;
                }
                else if (last.Loop)
                {
                    delay += duration * (1 + (int)(last.TrackTime / duration));
                }
                else
                {
                    delay += Math.Max(duration, last.TrackTime);
                }
            }
            entry.Delay = delay;
            last.Next = entry;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
            tracks.Clear();
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry cur = GetCurrent(trackIndex);
            if (cur == null)
            {
                return;
            }
            tracks.Items[trackIndex] = null;
            cur.Next = null;
            cur.OnEnd();
            End?.Invoke(cur);
        }

        /// <summary>
        /// This stub only advances track times and fires events; it does none of the mixing between
        /// entries that Spine's Update performs.
        /// </summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry cur = tracks.Items[i];
                if (cur == null)
                {
                    continue;
                }
                float d = delta * cur.TimeScale;
                if (cur.Delay > 0)
                {
                    cur.Delay -= d;
                    if (cur.Delay > 0)
                    {
                        continue;
                    }
                    d = -cur.Delay;
                    cur.Delay = 0;
                }
                float before = cur.TrackTime;
                cur.TrackTime += d;
                if (isCompleteNow(cur, before))
                {
                    cur.OnComplete();
                    Complete?.Invoke(cur);
                }
                TrackEntry next = cur.Next;
                if (next != null && tracks.Items[i] == cur && cur.TrackTime >= next.Delay)
                {
                    next.TrackTime = (cur.TrackTime - next.Delay) * next.TimeScale;
                    next.Delay = 0;
                    cur.Next = null;
                    setCurrent(i, next);
                }
            }
        }

        static bool isCompleteNow(TrackEntry entry, float before)
        {
            float duration = entry.Animation.Duration;
            if (entry.Loop)
            {
                if (duration == 0)
                {
                    return entry.TrackTime > before;
                }
                return (int)(Math.Max(before, 0) / duration) < (int)(entry.TrackTime / duration);
            }
            if (entry.TrackTime < duration || entry.bCompleted)
            {
                return false;
            }
            entry.bCompleted = true;
            return true;
        }

        void setCurrent(int trackIndex, TrackEntry entry)
        {
            if (trackIndex >= tracks.Count)
            {
                tracks.Resize(trackIndex + 1);
            }
            TrackEntry old = tracks.Items[trackIndex];
            tracks.Items[trackIndex] = entry;
            if (old != null)
            {
                old.Next = null;
                old.OnInterrupt();
                Interrupt?.Invoke(old);
                old.OnEnd();
                End?.Invoke(old);
            }
            entry.OnStart();
            Start?.Invoke(entry);
        }
    }

    public class TrackEntry
    {
        public event AnimationState.TrackEntryDelegate Start, Interrupt, End, Complete;

        internal bool bCompleted;

        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1;
        public TrackEntry Next { get; internal set; }

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        internal void OnStart()
        {
            Start?.Invoke(this);
        }

        internal void OnInterrupt()
        {
            Interrupt?.Invoke(this);
        }

        internal void OnEnd()
        {
            End?.Invoke(this);
        }

        internal void OnComplete()
        {
            Complete?.Invoke(this);
        }
    }
}
