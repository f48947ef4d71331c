/*
 * A Sprite3D that also carries an integer type code, set by the int constructor or the Type
 * property, and a settable integer rotation angle.
 */
using Microsoft.Xna.Framework;

namespace ZombieHunter
{
    class PickUp : Sprite3D
    {
        int rotationAngle;
        int type;
        public PickUp()
        {
        }
        public PickUp(int pickUp)
        {
            this.type = pickUp;
        }
        public int RotationAngle
        {
            get { return rotationAngle; }
            set { rotationAngle = value; }
        }
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
