/*
 * Holds a pickup's world position, a bounding sphere for hit tests and an age counter. The sphere
 * is built from the position only in the constructors, so setting Position later does not move it;
 * a caller that relocates a drop has to assign BoundSphere as well.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using ZombieHunter;

namespace ZombieHunter
{
    class AmmoDrop
    {
        // this class simply sets up a bounding sphere we can scale from with our Ammodrop
        // to see if the bullet has hit it.

        #region Fields
        Vector3 position;

        BoundingSphere boundSphere;
        int age;

        #endregion

        #region Constructor
        public AmmoDrop()
        {
            position = Vector3.Zero;
            boundSphere = new BoundingSphere(position, 1.0f);
            age = 0;
        }

        public AmmoDrop(Vector3 pos)
        {
            position = pos;
            // The positioned constructor uses radius 4, four times the default constructor's
            // radius of 1.
            boundSphere = new BoundingSphere(position, 4.0f);
            age = 0;
        }

        #endregion

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

            public BoundingSphere BoundSphere
            {
                get { return boundSphere; }
                set { boundSphere = value; }
            }

            public int Age
            {
                get { return age; }
                set { age = value; }
            }

        /// <summary>
        /// Returns the age after adding one, so a new drop returns 1 on its first call.
        /// </summary>
        public int incAge()
        {
            age++;
            return age;
        }
    }
}
