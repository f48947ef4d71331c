// Replacement for the missing SkinnedModel library: the skeleton and clips that the content
// processor puts on Model.Tag.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SkinnedModel
{
    public class SkinningData
    {
        private SkinningData() { }

        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        /// <summary>Clips by name.</summary>
        [ContentSerializer]
        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

        /// <summary>Each bone's transform relative to its parent, in the bind pose.</summary>
        [ContentSerializer]
        public List<Matrix> BindPose { get; private set; }

        /// <summary>Mesh space to each bone's space, in the bind pose.</summary>
        [ContentSerializer]
        public List<Matrix> InverseBindPose { get; private set; }

        /// <summary>Parent index of each bone; -1 for the root. Parents come before children.</summary>
        [ContentSerializer]
        public List<int> SkeletonHierarchy { get; private set; }
    }

    public class AnimationClip
    {
        private AnimationClip() { }

        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        [ContentSerializer]
        public TimeSpan Duration { get; private set; }

        /// <summary>Sorted by time.</summary>
        [ContentSerializer]
        public List<Keyframe> Keyframes { get; private set; }
    }

    public class Keyframe
    {
        private Keyframe() { }

        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        [ContentSerializer]
        public int Bone { get; private set; }

        [ContentSerializer]
        public TimeSpan Time { get; private set; }

        /// <summary>The bone's transform relative to its parent from this time on.</summary>
        [ContentSerializer]
        public Matrix Transform { get; private set; }
    }
}
