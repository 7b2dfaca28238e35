// Stand-in for the Spine runtime (Spine, Spine.Unity): a skeleton renderer reduced to named bones and the animation
// each track plays; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Bone
    {
        public string Name { get; private set; }
        public float Rotation { get; set; }

        internal Bone(string name)
        {
            Name = name;
        }
    }

    public class Skeleton
    {
        private readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        internal IEnumerable<Bone> Bones
        {
            get { return bones.Values; }
        }

        /// <summary>The bone of that name, or null when the skeleton has none.</summary>
        public Bone FindBone(string boneName)
        {
            Bone bone;
            bones.TryGetValue(boneName, out bone);
            return bone;
        }

        /// <summary>Host side: gives the skeleton a bone of that name (the rig's data).</summary>
        public Bone AddBone(string boneName)
        {
            Bone bone = new Bone(boneName);
            bones[boneName] = bone;
            return bone;
        }
    }

    public class Animation
    {
        public string Name { get; private set; }

        internal Animation(string name)
        {
            Name = name;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { Animation = new Animation(animationName), Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>What the track plays, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            tracks.TryGetValue(trackIndex, out entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public interface ISkeletonAnimation
    {
    }

    public class SkeletonAnimation : MonoBehaviour, ISkeletonAnimation
    {
        private readonly Skeleton m_Skeleton = new Skeleton();
        private readonly AnimationState m_State = new AnimationState();

        public Skeleton skeleton
        {
            get { return m_Skeleton; }
        }

        public AnimationState state
        {
            get { return m_State; }
        }

        /// <summary>Raised each frame after the pose is applied, so handlers add to it.</summary>
        public event UpdateBonesDelegate UpdateLocal;

        void Update()
        {
            // Applying the (unkeyed) animation puts each bone back to its setup pose.
            foreach (Bone bone in m_Skeleton.Bones)
                bone.Rotation = 0f;
            if (UpdateLocal != null)
                UpdateLocal(this);
        }
    }
}
