/*
 * Holds one player's state as plain fields behind properties: position and view angle, health and
 * its timer, footstep and shot counters, clip ammunition, crouch, bounty and a five-slot weapon
 * loadout. WeaponIndex picks a slot and CurrentWeapon reads or writes the weapon number stored in
 * it, while the Dec methods step the counters down.
 */
using Microsoft.Xna.Framework;


namespace ZombieHunter
{
    class Player
    {
        private Vector3 position;
        private Vector3 angle;
        private int health;
        private int healthTimer;
        private int footstepCounter;
        private int shotCounter;
        private int bulletsInClip;
        private int currentWeapon;
        /// <summary>
        /// Five slots; WeaponIndex and ChangeWeapon's index must stay within 0 to 4 or the array
        /// access throws.
        /// </summary>
        private int[] loadOut;
        private bool crouch;
        private int bounty;


        public Player()
        {
            // Start position; angle, health timer, clip count and crouch begin at their defaults
            // of zero or false.
            position = new Vector3(6.0f, 3.0f, 5.0f);
            health = 100;
            footstepCounter = 0;
            shotCounter = 0;
            bounty = 0;

            currentWeapon = 0;
            loadOut = new int[5];

            loadOut[0] = 0;
            loadOut[1] = 1;
            loadOut[2] = 4;
            loadOut[3] = 3;
            loadOut[4] = 2;
        }

        public void ChangeWeapon(int index, int weapon)
        {
            loadOut[index] = weapon;
        }

        /// <summary>
        /// Goes through the active slot, so setting it replaces the weapon in that slot instead of
        /// switching slots.
        /// </summary>
        public int CurrentWeapon 
        {
            get { return loadOut[currentWeapon]; }
            set { loadOut[currentWeapon] = value; } 
        }

        public int WeaponIndex
        {
            get { return currentWeapon; }
            set { currentWeapon = value; } 
        }

        public int ShotCounter
        {
            get { return shotCounter; }
            set { shotCounter = value; }
        }

        public int Bounty
        {
            get { return bounty; }
            set { bounty = value; }
        }

        /// <summary>
        /// Returns the value before decrementing: with 1 it returns 1 and leaves 0, so a caller
        /// testing for above zero still acts on that last count. There is no lower bound.
        /// </summary>
        public int DecShotCounter()
        {
            return shotCounter--;
        }

        public int FootstepCounter
        {
            get { return footstepCounter; }
            set { footstepCounter = value; }
        }

        public int DecFootstepCounter()
        {
            return footstepCounter--;
        }

        public int Health 
        {
            get { return health; }
            set { health = value; }
        }

        public int HealthTimer
        {
            get { return healthTimer; }
            set { healthTimer = value; } 
        }

        public void decHealthTimer()
        {
            healthTimer--;
        }
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        public int BulletsInClip
        {
            get { return bulletsInClip; }
            set { bulletsInClip = value; }
        }

        /// <summary>
        /// Clamped at 0, so firing on an empty clip leaves the count at 0.
        /// </summary>
        public void DecBulletsInClip()
        {
            bulletsInClip--;
            if (bulletsInClip < 0)
                bulletsInClip = 0;
        }

        public bool Crouch
        {
            get { return crouch; }
            set { crouch = value; }
        }
        /// <summary>
        /// Position returns a copy of the Vector3 struct, so assigning Position.X from outside
        /// cannot change this field; these setters change one axis directly.
        /// </summary>
        public void SetX(float x)
        {
            position.X = x;
        }
        public void SetY(float y)
        {
            position.Y = y;
        }
        public void SetZ(float z)
        {
            position.Z = z;
        }
    }
}
