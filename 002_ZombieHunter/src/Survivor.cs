/*
 * A 3D character with health that starts at 100 and can be set or reduced. When a model is given,
 * its Tag must hold SkinningData, and an animation player starts the "Default Take" clip at once.
 * A null model skips all animation setup.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SkinnedModel;

namespace ZombieHunter
{
    class Survivor:Sprite3D
    {
        int health;

        public Survivor(Model mod)
        {
            model = mod;
            health = 100;

            if (model != null)
            {
                SkinningData skinningData = model.Tag as SkinningData;

                //Check for skinning data
                if (skinningData == null)
                    throw new InvalidOperationException("This model does not contain a SkinningData tag.");

                AnimationPlayer = new AnimationPlayer(skinningData);
                AnimationClip clip = skinningData.AnimationClips["Default Take"];
                AnimationPlayer.StartClip(clip);
            }
        }

        public int Health
        {
            get
            {
                return health;
            }
            set
            {
                health = value;
            }
        }
        /// <summary>
        /// Has no lower bound, so health can go below zero: 100 minus 30 and then 80 leaves -10.
        /// </summary>
        public void DecHealth(int damage)
        {
            health -= damage;
        }
    }
}
