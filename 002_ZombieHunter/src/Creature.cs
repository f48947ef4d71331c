using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace ZombieHunter
{
    /// <summary>
    /// An enemy: a skinned model with health, the flags the playing state's AI reads and writes,
    /// and its own blood splatter. Enemies are recycled through Reset.
    /// </summary>
    class Creature : Sprite3D
    {
        int health;
        Sprite3D bloodSplatter;

        public Creature(Model model, Model bloodModel, int level)
        {
            this.model = model;
            SkinningData skinningData = model.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");
            AnimationPlayer = new AnimationPlayer(skinningData);
            AnimationPlayer.StartClip(skinningData.AnimationClips["Idle"]);
            bloodSplatter = new Sprite3D(bloodModel);
            Reset(level);
        }

        /// <summary>
        /// Makes the creature a fresh, inactive enemy whose health grows by 10 a level from 100.
        /// </summary>
        public void Reset(int level)
        {
            health = 100 + 10 * (level - 1);
            isAlive = false;
            IsDying = false;
            DeathCounter = 0;
            WasKilled = false;
            IsAttacking = false;
            IsHitting = false;
            Chasing = false;
            IsShooting = false;
            IsFiring = false;
            AttackCounter = 60;
            AttackDelay = 0;
            ActionCounter = 0;
            ActionStep = 0;
            BloodCounter = 0;
            Animate = true;
        }

        /// <summary>The body sphere, which also holds the head sphere.</summary>
        public void SetBoundSphere()
        {
            boundSphere = new BoundingSphere(Position + new Vector3(0, 1.2f, 0), 1.3f);
        }

        /// <summary>Returns whether the creature still lives.</summary>
        public bool decHealth(int damage)
        {
            health -= damage;
            return health > 0;
        }

        public int Health
        {
            get { return health; }
        }

        public Sprite3D BloodSplatter
        {
            get { return bloodSplatter; }
        }

        public void decBloodCount()
        {
            if (BloodCounter > 0)
                BloodCounter--;
        }

        public void IncActionCounter()
        {
            ActionCounter++;
        }

        public void IncActionStep()
        {
            ActionStep++;
        }

        public BoundingSphere HeadSphere { get; set; }
        public Vector3 BloodOffset { get; set; }
        public int BloodCounter { get; set; }
        public bool IsDying { get; set; }
        public int DeathCounter { get; set; }
        public bool WasKilled { get; set; }
        public bool IsAttacking { get; set; }
        public bool IsHitting { get; set; }
        public bool Chasing { get; set; }
        public int AttackCounter { get; set; }
        public int ActionCounter { get; set; }
        public int ActionStep { get; set; }
        public bool IsShooting { get; set; }
        public bool IsFiring { get; set; }
        public int AttackDelay { get; set; }
    }
}
