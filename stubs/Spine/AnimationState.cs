// Stand-in for the Spine 2.x runtime (Esoteric Software): animations timed by duration on tracks.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }

        public float Duration { get; set; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }

        public bool Loop { get; set; }

        public float Time { get; set; }

        public float TimeScale { get; set; } = 1f;
    }

    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    // The animations of one skeleton; a name never given a duration lasts DefaultDuration.
    public class SkeletonData
    {
        public const float DefaultDuration = 1f;

        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        /// <summary>
        /// Spine returns null for a name the data lacks, but this stub adds an animation of
        /// DefaultDuration, so a misspelled name never fails here or in SetAnimation, where Spine
        /// throws ArgumentException.
        /// </summary>
        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName");
            }
            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, DefaultDuration);
                animations[animationName] = animation;
            }
            return animation;
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        public SkeletonData Data { get; private set; }

        public Skin Skin { get; private set; }

        /// <summary>
        /// Any non-null name makes a new skin here, whereas Spine looks the name up in the skeleton
        /// data and throws ArgumentException when no such skin exists.
        /// </summary>
        public void SetSkin(string skinName)
        {
            Skin = skinName == null ? null : new Skin(skinName);
        }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event StartEndDelegate Start;

        public event StartEndDelegate End;

        public event CompleteDelegate Complete;

        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop };
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            if (tracks[trackIndex] != null)
            {
                End?.Invoke(this, trackIndex);
            }
            tracks[trackIndex] = entry;
            Start?.Invoke(this, trackIndex);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
            {
                return;
            }
            End?.Invoke(this, trackIndex);
            if (tracks[trackIndex] == current)
            {
                tracks[trackIndex] = null;
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
            tracks.Clear();
        }

        // Advances every track; a loop fires Complete at each pass, a one-shot fires Complete once at
        // its end and stays on its track until cleared or replaced.
        public void Update(float delta)
        {
            // Complete fires from Update in this stub, whereas Spine 2.x advances time in Update
            // and raises Complete when Apply is called with a skeleton.
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }
                float last = current.Time;
                current.Time += delta * current.TimeScale;
                float end = current.Animation.Duration;
                if (current.Loop)
                {
                    if (end > 0 && (int)(current.Time / end) > (int)(last / end))
                    {
                        Complete?.Invoke(this, i, (int)(current.Time / end));
                    }
                }
                else if (last < end && current.Time >= end)
                {
                    Complete?.Invoke(this, i, 1);
                }
            }
        }
    }
}
