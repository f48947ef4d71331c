/*
 * Holds a blood pool's world position and whether it is active, both freely settable.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZombieHunter
{
    class BloodPool
    {

        // POSITION OF THE BLOOD POOL
        private Vector3 position;
        private bool isActive;

        public BloodPool(Vector3 pos)
        {
            position = pos;
            // Every pool starts inactive, whatever its position.
            isActive = false;
        }


        // PROPERTIES
        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }
    }
}
