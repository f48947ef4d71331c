/*
 * Pairs a camera position with a LookAt vector for scripted camera paths. The title screen reads
 * LookAt.X as yaw and LookAt.Y as pitch, not as a target point; the default constructor zeroes
 * both.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using ZombieHunter;

namespace ZombieHunter
{
    class CameraKey
    {
        #region Fields
        Vector3 position;
        Vector3 lookAt;

        #endregion

        #region Constructor
        public CameraKey()
        {
            position = Vector3.Zero;
            lookAt = Vector3.Zero;
        }

        public CameraKey(Vector3 pos, Vector3 lookA)
        {
            position = pos;
            lookAt = lookA;
        }

        #endregion

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 LookAt
        {
            get { return lookAt; }
            set { lookAt = value; }
        }
    }
}
