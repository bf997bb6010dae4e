// Stand-in for spine-unity (Spine and Spine.Unity), which these machines can't have: a plain
// skeleton whose animations (with their durations), skins and bones are data the host gives in
// SkeletonData. Its events fire as a runtime's would; nothing is posed or drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class SkeletonData
    {
        public readonly Dictionary<string, float> Animations = new Dictionary<string, float>();
        public readonly List<string> Skins = new List<string>();
        public readonly List<string> Bones = new List<string>();
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data) { Data = data; }
        public SkeletonData Data { get; private set; }
        public string Skin { get; private set; }

        /// <summary>
        /// This stand-in keeps no pose, so there is nothing to reset.
        /// </summary>
        public void SetToSetupPose() { }
        public void SetSkin(string skinName)
        {
            if (!Data.Skins.Contains(skinName)) throw new ArgumentException("Skin not found: " + skinName);
            Skin = skinName;
        }
    }

    public class TrackEntry
    {
        public int TrackIndex;
        public string AnimationName;
        public float Duration;
        public bool Loop;
        public float TrackTime;
    }

    /// <summary>
    /// Start when an entry begins; Interrupt, End and Dispose for an entry replaced; End and
    /// Dispose for one cleared; Complete each time a track's time passes its duration.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Interrupt;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Dispose;
        public event TrackEntryDelegate Complete;

        private readonly SkeletonData m_Data;
        private readonly Dictionary<int, TrackEntry> m_Tracks = new Dictionary<int, TrackEntry>();

        public AnimationState(SkeletonData data) { m_Data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            float duration;
            if (!m_Data.Animations.TryGetValue(animationName, out duration)) throw new ArgumentException("Animation not found: " + animationName);
            return Begin(new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Duration = duration, Loop = loop });
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            return Begin(new TrackEntry { TrackIndex = trackIndex, AnimationName = "<empty>" });
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return m_Tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }

        public void ClearTracks()
        {
            foreach (TrackEntry entry in new List<TrackEntry>(m_Tracks.Values)) Clear(entry, false);
        }

        public void Update(float delta)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(m_Tracks.Values))
            {
                float before = entry.TrackTime;
                entry.TrackTime += delta;
                if (entry.Duration <= 0) continue;
                bool complete = entry.Loop
                    ? Math.Floor(entry.TrackTime / entry.Duration) > Math.Floor(before / entry.Duration)
                    : before < entry.Duration && entry.TrackTime >= entry.Duration;
                if (complete && Complete != null) Complete(entry);
            }
        }

        private TrackEntry Begin(TrackEntry entry)
        {
            TrackEntry current = GetCurrent(entry.TrackIndex);
            if (current != null) Clear(current, true);
            m_Tracks[entry.TrackIndex] = entry;
            if (Start != null) Start(entry);
            return entry;
        }

        private void Clear(TrackEntry entry, bool interrupted)
        {
            m_Tracks.Remove(entry.TrackIndex);
            if (interrupted && Interrupt != null) Interrupt(entry);
            if (End != null) End(entry);
            if (Dispose != null) Dispose(entry);
        }
    }
}

namespace Spine.Unity
{
    /// <summary>
    /// Builds its Skeleton and AnimationState from the host's data, again for each instance, and
    /// advances the animations on the frames.
    /// </summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        [SerializeField] private SkeletonData m_Data;
        public Skeleton Skeleton { get; private set; }
        public AnimationState AnimationState { get; private set; }

        public void Initialize(SkeletonData data)
        {
            m_Data = data;
            Skeleton = new Skeleton(data);
            AnimationState = new AnimationState(data);
        }

        void Awake()
        {
            if (m_Data != null) Initialize(m_Data);
        }

        void Update()
        {
            if (AnimationState != null) AnimationState.Update(Time.deltaTime);
        }
    }

    public class BoneFollowerGraphic : MonoBehaviour
    {
        public SkeletonGraphic SkeletonGraphic { get; set; }
        public string BoneName { get; private set; }

        /// <summary>
        /// False when the skeleton has no bone of that name.
        /// </summary>
        public bool SetBone(string name)
        {
            if (!SkeletonGraphic.Skeleton.Data.Bones.Contains(name)) return false;
            BoneName = name;
            return true;
        }
    }
}
