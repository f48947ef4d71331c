#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// This is a weapon class.
    /// </summary>
    class Weapon
    {
        private int damage;
        private int headShotDamage;
        private int clipSize;
        private int bulletsInClip;
        private string name;
        private Model model;
        //Sniper zoomed FOV / NORMAL FOV (equipped)
        private float zoomFactor;
        private bool isAutomatic;
        //How quickly can they shoot each successive bullet
        private int shotDelay;
        private string audioCue;
        private int clipCost;

        /// <summary>
        /// Allows the game to create a weapon.
        /// </summary>
        /// <param name="dmg">Base damage for the weapon.</param>
        /// <param name="hShotDmg">Damage for a True Head Shot for the weapon.</param>
        /// <param name="size">Number of bullets in the clip for the weapon.</param>
        /// <param name="nme">Name of the weapon.</param>
        /// <param name="mod">Model representing the weapon.</param>
        /// <param name="delay">Time between shots for the weapon.</param>
        /// <param name="cue">Sound effect associated with shooting the weapon.</param>
        /// <param name="cost">How much an additional clip costs for the weapon.</param>
        /// <param name="auto">Boolean representing if the weapon is automatic or single shot.</param>
        public Weapon(int dmg, int hShotDmg, int size, string nme, Model mod, int delay, string cue, int cost, bool auto)
        {
            this.damage = dmg;
            this.headShotDamage = hShotDmg;
            // A new weapon starts with a full clip.
            this.clipSize = size;
            this.bulletsInClip = size;
            this.name = nme;
            this.model = mod;
            // Every weapon starts with the same zoom factor of 4 whatever its other arguments are;
            // changeZoomFactor and the setter change it later.
            this.zoomFactor = 4;
            this.isAutomatic = auto;
            this.shotDelay = delay;
            this.audioCue = cue;
            this.clipCost = cost;
        }

        public string AudioCue
        {
            get { return this.audioCue; }
        }

        public int ClipCost
        {
            get { return this.clipCost; }
            set { this.clipCost = value; }
        }

        public int ShotDelay
        {
            get { return this.shotDelay; }
            set { this.shotDelay = value; }
        }

        public int Damage
        {
            get { return this.damage; }
            set { this.damage = value; }
        }

        public int HeadShotDamage
        {
            get { return this.headShotDamage; }
            set { this.headShotDamage = value; }
        }

        public bool IsAutomatic
        {
            get { return this.isAutomatic; }
            set { this.isAutomatic = value; }
        }

        public int ClipSize
        {
            get { return this.clipSize; }
            set { this.clipSize = value; }
        }

        public int BulletsInClip
        {
            get { return this.bulletsInClip; }
            set { this.bulletsInClip = value; }
        }

        /// <summary>
        /// There is no lower bound, so calling this on an empty clip drives the count negative;
        /// callers have to check BulletsInClip first.
        /// </summary>
        public void DecBulletsInClip()
        {
            this.bulletsInClip--;
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public Model Model
        {
            get { return this.model; }
            set { this.model = value; }
        }

        public float ZoomFactor
        {
            get { return this.zoomFactor; }
            set { this.zoomFactor = value; }
        }

        /// <summary>
        /// Adds delta without clamping, so repeated changes can push the factor to zero or below.
        /// </summary>
        public void changeZoomFactor(float delta)
        {
            this.zoomFactor += delta;
        }

    }
}
