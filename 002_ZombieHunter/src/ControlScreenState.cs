/*
 * Shows a full-screen controls image until the player presses B. The constructor registers this
 * instance as the IControlScreenState service, and LoadContent loads the font and the controls
 * texture. Update pops this state off the GameManager stack when B is pressed on the controlling
 * pad or the keyboard, and Draw stamps the texture at the top-left corner with a white (untinted)
 * colour.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace ZombieHunter
{
    // A game state that shows the controls.
    public sealed class ControlScreenState : BaseGameState, IControlScreenState
    {

        private SpriteFont fontShlop;
        private Texture2D controlScreenTexture;
       

        public ControlScreenState(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IControlScreenState), this);
        }

        #region Initialization

        protected override void LoadContent()
        {
            fontShlop = Content.Load<SpriteFont>(@"Fonts\ShlopFont");
            controlScreenTexture = Content.Load<Texture2D>(@"Textures\ControlScreen");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            PlayerIndex controllingPlayer;

            // Return to the previous screen when B is pressed.
            if (Input.WasPressed(base.PlayerIndexInControl, Buttons.B,
                                         Keys.B, out controllingPlayer))
            {
                
                GameManager.PopState();

            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            
            OurGame.SpriteBatch.Begin();
           
            // Drawn at the texture's own pixel size from the origin, with no scaling.
            OurGame.SpriteBatch.Draw(controlScreenTexture, Vector2.Zero, Color.White);

            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion

    }
}
