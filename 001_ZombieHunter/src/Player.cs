/*
 * Holds one player's state: position, view angle, health and its timer, footstep and shot
 * counters, ammunition, a bounty value and a four-slot weapon loadout. Values are read and written
 * through properties, while the Dec methods count timers and the clip down by one step per call.
 */
using Microsoft.Xna.Framework;

namespace ZombieHunter
{
    class Player
    {
        Vector3 position;
        Vector3 angle;

        int health;
        int healthTimer;
        int footstepCounter;
        int shotCounter;
        int bulletsInClip;
        int totalAmmo;
        int currentWeapon;
        /// <summary>
        /// Four slots, each holding a weapon number; currentWeapon indexes into this array rather
        /// than naming a weapon.
        /// </summary>
        int[] loadOut;

        bool crouch;
        int bounty;

        public Player()
        {
            // healthTimer, bulletsInClip, angle and crouch are not set here, so they start at
            // their defaults of zero or false.
            position = new Vector3(6, 3, 5);
            health = 100;
            footstepCounter = 0;
            shotCounter = 0;
	    bounty = 0;
            currentWeapon = 0;
            totalAmmo = 0;
            loadOut = new int[4];
            loadOut[0] = 0;
            loadOut[1] = 1;
            // Slots 2 and 3 hold weapons 3 and 2.
            loadOut[2] = 3;
            loadOut[3] = 2;
        }

        public void ChangeWeapon(int index, int weapon)
        {
            // index must be 0 to 3, or the array access throws.
            loadOut[index] = weapon;
        }

        //accessor and mutator functions
        public int TotalAmmo
        {
            get { return totalAmmo; }
            set { totalAmmo = value; }
        }
        public int CurrentWeapon
        {
            // Returns the weapon in the active slot, so with WeaponIndex 2 and the default loadout
            // this gives 3. Setting it replaces the weapon in that slot.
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
        public int DecShotCounter()
        {
            // Returns the value from before the decrement: with 1 stored, it returns 1 and leaves
            // 0. There is no floor, so the counter can go negative.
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
        public void DecBulletsInClip()
        {
            // The count is clamped at zero, so firing with an empty clip leaves it at 0.
            bulletsInClip--;
            if (bulletsInClip < 0)
                bulletsInClip = 0;
        }

        public bool Crouch
        {
            get { return crouch; }
            set { crouch = value; }
        }
        public void SetX(float x)
        {
            // Position is a Vector3 struct, so assigning Position.X through the property would not
            // compile; these setters change the field directly.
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
