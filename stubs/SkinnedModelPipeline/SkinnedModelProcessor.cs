// Replacement for the missing SkinnedModel content processor: builds a model whose Tag is the
// SkinningData (bind pose, inverse bind pose, hierarchy and every named clip) of its skeleton.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using SkinnedModel;

namespace SkinnedModelPipeline
{
    /// <summary>
    /// Meshes draw through SkinnedEffect unless the build asks for another DefaultEffect.
    /// </summary>
    [ContentProcessor(DisplayName = "Skinned Model Processor")]
    public class SkinnedModelProcessor : ModelProcessor
    {
        public SkinnedModelProcessor()
        {
            DefaultEffect = MaterialProcessorDefaultEffect.SkinnedEffect;
        }

        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            BoneContent skeleton = MeshHelper.FindSkeleton(input);
            if (skeleton == null)
                throw new InvalidContentException("Input skeleton not found.");

            // No check against SkinnedEffect.MaxBones and no mesh validation here, unlike the XNA
            // sample processor, which rejects oversized skeletons.
            IList<BoneContent> bones = MeshHelper.FlattenSkeleton(skeleton);
            List<Matrix> bindPose = new List<Matrix>();
            List<Matrix> inverseBindPose = new List<Matrix>();
            List<int> skeletonHierarchy = new List<int>();
            Dictionary<string, int> boneIndices = new Dictionary<string, int>();
            foreach (BoneContent bone in bones)
            {
                bindPose.Add(bone.Transform);
                inverseBindPose.Add(Matrix.Invert(bone.AbsoluteTransform));
                skeletonHierarchy.Add(bones.IndexOf(bone.Parent as BoneContent));
                boneIndices[bone.Name] = boneIndices.Count;
            }

            Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
            foreach (KeyValuePair<string, AnimationContent> animation in skeleton.Animations)
                clips.Add(animation.Key, ProcessAnimation(animation.Value, boneIndices));

            ModelContent model = base.Process(input, context);
            model.Tag = new SkinningData(clips, bindPose, inverseBindPose, skeletonHierarchy);
            return model;
        }

        private static AnimationClip ProcessAnimation(AnimationContent animation, Dictionary<string, int> boneIndices)
        {
            List<Keyframe> keyframes = new List<Keyframe>();
            foreach (KeyValuePair<string, AnimationChannel> channel in animation.Channels)
            {
                int bone;
                // Channels naming no skeleton bone are skipped here; the XNA sample throws
                // InvalidContentException for them.
                if (!boneIndices.TryGetValue(channel.Key, out bone))
                    continue;
                foreach (AnimationKeyframe keyframe in channel.Value)
                    keyframes.Add(new Keyframe(bone, keyframe.Time, keyframe.Transform));
            }
            keyframes.Sort((a, b) => a.Time.CompareTo(b.Time));
            // A zero duration is accepted here; the sample rejects it.
            return new AnimationClip(animation.Duration, keyframes);
        }
    }
}
