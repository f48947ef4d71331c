// Replacement for the missing XELibrary: the first-person camera, written from its callers.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XELibrary
{
    /// <summary>
    /// Yaw and pitch are in degrees. A positive yaw turns left and a positive pitch looks up, the
    /// same way the screens turn Vector3.Forward with Matrix.CreateFromYawPitchRoll.
    /// </summary>
    public class Camera : GameComponent
    {
        public Vector3 Position;
        public float cameraYaw;
        public float cameraPitch;
        /// <summary>Recoil kick in degrees, added to the pitch of the view.</summary>
        public float weaponAngle;
        public float SpinRate = 1f;
        public int InvertY = 1;
        public PlayerIndex PlayerIndex = PlayerIndex.One;
        public Matrix Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 16f / 9f, 0.1f, 150f);
        public Matrix View = Matrix.Identity;

        public Camera(Game game)
            : base(game)
        {
            UpdateOrder = -1;
        }

        public override void Update(GameTime gameTime)
        {
            Vector2 stick = GamePad.GetState(PlayerIndex).ThumbSticks.Right;
            cameraYaw -= stick.X * SpinRate;
            cameraPitch += stick.Y * SpinRate * InvertY;

            Matrix rotation = Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(cameraYaw), MathHelper.ToRadians(cameraPitch + weaponAngle), 0);
            Vector3 direction = Vector3.Transform(Vector3.Forward, rotation);
            View = Matrix.CreateLookAt(Position, Position + direction, Vector3.Up);

            base.Update(gameTime);
        }
    }
}
