// Replacement for the missing SkinnedModel library: plays a clip on a skeleton.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class AnimationPlayer
    {
        private readonly SkinningData skinningData;
        private readonly Matrix[] boneTransforms;
        private readonly Matrix[] worldTransforms;
        private readonly Matrix[] skinTransforms;
        private TimeSpan currentTime;
        private int currentKeyframe;

        public AnimationPlayer(SkinningData skinningData)
        {
            if (skinningData == null)
                throw new ArgumentNullException("skinningData");
            this.skinningData = skinningData;
            int bones = skinningData.BindPose.Count;
            boneTransforms = new Matrix[bones];
            worldTransforms = new Matrix[bones];
            skinTransforms = new Matrix[bones];
            skinningData.BindPose.CopyTo(boneTransforms);
            // Skin transforms start as identity here; the XNA sample leaves them zeroed until the
            // first Update.
            for (int i = 0; i < bones; i++)
                skinTransforms[i] = Matrix.Identity;
        }

        public AnimationClip CurrentClip { get; private set; }

        public void StartClip(AnimationClip clip)
        {
            if (clip == null)
                throw new ArgumentNullException("clip");
            CurrentClip = clip;
            currentTime = TimeSpan.Zero;
            currentKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms);
        }

        /// <summary>
        /// Advances the clip (looping at its end) and computes bone, world and skin transforms.
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            UpdateBoneTransforms(time, relativeToCurrentTime);
            UpdateWorldTransforms(rootTransform);
            UpdateSkinTransforms();
        }

        private void UpdateBoneTransforms(TimeSpan time, bool relativeToCurrentTime)
        {
            if (CurrentClip == null)
                throw new InvalidOperationException("AnimationPlayer.Update was called before StartClip");

            if (relativeToCurrentTime)
                time += currentTime;

            // Absolute times wrap as well, and negatives or a zero-length clip give zero; the XNA
            // sample wraps only relative times and throws ArgumentOutOfRangeException for a time
            // outside the clip.
            TimeSpan duration = CurrentClip.Duration;
            if (duration > TimeSpan.Zero)
            {
                while (time >= duration)
                    time -= duration;
            }
            else
            {
                time = TimeSpan.Zero;
            }
            if (time < TimeSpan.Zero)
                time = TimeSpan.Zero;

            // Going back in time replays the clip from its start.
            if (time < currentTime)
            {
                currentKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms);
            }
            currentTime = time;

            var keyframes = CurrentClip.Keyframes;
            while (currentKeyframe < keyframes.Count && keyframes[currentKeyframe].Time <= currentTime)
            {
                Keyframe keyframe = keyframes[currentKeyframe];
                boneTransforms[keyframe.Bone] = keyframe.Transform;
                currentKeyframe++;
            }
        }

        private void UpdateWorldTransforms(Matrix rootTransform)
        {
            for (int bone = 0; bone < worldTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                worldTransforms[bone] = parent < 0
                    ? boneTransforms[bone] * rootTransform
                    : boneTransforms[bone] * worldTransforms[parent];
            }
        }

        private void UpdateSkinTransforms()
        {
            for (int bone = 0; bone < skinTransforms.Length; bone++)
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }
}
