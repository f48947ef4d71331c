#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// <para>Advertisement for the game, shown from the main menu.</para>
    /// </summary>
    public sealed class CommercialState : BaseGameState, ICommercialState
    {
        #region Fields
        SpriteFont fontArial;
        Texture2D backgroundTexture;
        #endregion

        #region Initialization

        public CommercialState(Game game) : base(game)
        {
            // Add this GameState as a service.  This is so that states that depend
            // on this service will be able to find a registered instance.
            Game.Services.AddService(typeof(ICommercialState), this);
        }

        protected override void LoadContent()
        {
            //Load the fonts and other resources
            fontArial = Content.Load<SpriteFont>(@"Fonts\ArialFont");
            backgroundTexture = Content.Load<Texture2D>(@"Textures\GameAdvert");

            base.LoadContent();
        }

        #endregion

        #region Updates

        public override void Update(GameTime gameTime)
        {
            // We look to see if B or Back has been pressed. If so, we go back to
            // the main menu.
            PlayerIndex playerIndex;

            // A null player index lets any connected pad or the keyboard trigger the return, and
            // either B or Back/Escape works.
            if (Input.WasPressed(null, Buttons.B, Keys.B, out playerIndex) ||
                Input.WasPressed(null, Buttons.Back, Keys.Escape, out playerIndex))
            {
                // Popping rather than changing state goes back to whatever state pushed this
                // screen, normally the main menu.
                GameManager.PopState();
            }

            // Make sure we call the base version of this function at the end of this loop.
            base.Update(gameTime);
        }
        #endregion

        #region Drawing

        public override void Draw(GameTime gameTime)
        {
            OurGame.SpriteBatch.Begin();

			//Declares the anchor points for the test from the bottom and sides
			int width = GraphicsDevice.Viewport.Width / 2;
			// Half the measured width of "Main Menu", so subtracting it from the viewport centre
			// centres the label horizontally.
			int tempWidth = (int)(OurGame.shlopFont.MeasureString("Main Menu").X / 2);
			int drawingWidth = width - tempWidth;

            OurGame.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);
            
			// The label sits at a fixed y of 600, so it assumes a viewport about 720 pixels tall,
			// the same as the menu size.
			OurGame.SpriteBatch.DrawString(
				OurGame.shlopFont,
                "Main Menu",
				new Vector2(drawingWidth, 600),
				Color.LimeGreen
			);

            //Controller Icons
            OurGame.SpriteBatch.DrawString(
                OurGame.controllerFont,
                ")",
                new Vector2(drawingWidth - 50, 565),
                Color.White,
                0,
                Vector2.Zero,
                .45f,
                SpriteEffects.None,
                1
                );

            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion
    }
}
