#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// <para>This is the help screen, shown until the player backs out of it.</para>
    /// </summary>
    public sealed class HelpState : BaseGameState, IHelpState
    {
        #region Fields

        Texture2D texture;

        #endregion

        #region Initialization

        public HelpState(Game game) : base(game)
        {
            // Add this GameState as a service.  This is so that states that depend
            // on this service will be able to find a registered instance.
            Game.Services.AddService(typeof(IHelpState), this);	
        }

        #endregion

        #region Updates
        public override void Update(GameTime gameTime)
        {
            // We look to see if either B or Escape has been pressed by the controlling player. If so, we go back to
            // the previous screen.
            PlayerIndex playerIndex;

			// Only the controlling player's B button or Escape pops this screen, unlike the
			// advertisement, which accepts any pad.
			if (Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.Escape, out playerIndex))
            {
                GameManager.PopState();
            }

            // Make sure we call the base version of this function at the end of this loop.
            base.Update(gameTime);
        }
        #endregion
        #region Drawing

        public override void Draw(GameTime gameTime)
        {
            //Draw the little box in the first state to show clear menu items.
            Vector2 pos = new Vector2((GraphicsDevice.Viewport.Width - texture.Width) / 2,
                                       (GraphicsDevice.Viewport.Height - texture.Height) / 2);

            OurGame.SpriteBatch.Begin();
            OurGame.SpriteBatch.Draw(texture, pos, Color.White);
            OurGame.SpriteBatch.End();

            // Make sure we call the base version of this function at the end of this loop.
            base.Draw(gameTime);
        }

        /// <summary>
        /// base.LoadContent is not called, unlike the other states.
        /// </summary>
        protected override void LoadContent()
        {
            texture = Content.Load<Texture2D>(@"Textures\help-xbox");
        }

        #endregion
    }
}
