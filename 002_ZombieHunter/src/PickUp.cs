/*
 * Adds an integer kind and an integer rotation angle to the 3D sprite state a pick-up inherits.
 * Both are plain read-write properties with no checks. Both constructors run the parameterless
 * Sprite3D constructor, so a new pick-up has no model, no animation player, and starts inactive
 * and not alive. Only the second constructor sets the kind.
 */
#region Using Statements
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Graphics;
    using System.IO.IsolatedStorage;
    using Microsoft.Xna.Framework.Audio;
    using System.Runtime.CompilerServices;
#endregion

namespace ZombieHunter
{
    class PickUp : Sprite3D
    {

        #region Variables

        private int rotationAngle;


        private int type;

        #endregion

        #region Constructors

       

        public PickUp()
        {

        }

        public PickUp(int pickUp)
        {
            type = pickUp;

        }

        #endregion


        #region Properties

        public int RotationAngle
        {
            get
            {
                return rotationAngle;
            }

            set
            {
                rotationAngle = value;
            }
        }

        public int Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }
        #endregion



    }
}
