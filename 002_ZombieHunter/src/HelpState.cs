/*
 * Shows one help image centred on the screen. Pressing B or Escape pops this state off the
 * GameManager stack, so control returns to whatever state pushed it. Draw uses the texture that
 * LoadContent loads.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public sealed class HelpState : BaseGameState, IHelpState
    {

        private Texture2D texture;

        public HelpState(Game game)
            : base(game)
        {
            // Registers this state under IHelpState in the game's services.
            game.Services.AddService(typeof(IHelpState), this);
        }


        public override void Update(GameTime gameTime)
        {
            PlayerIndex playerIndex;

            if ( Input.WasPressed(PlayerIndexInControl, Buttons.B,
                                Keys.Escape, out playerIndex) )
            {
                // PopState returns to the state underneath on the stack, where ChangeState would
                // replace it.
                GameManager.PopState();
            }

            
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 pos;

            // The texture is centred by halving the leftover width and height with integer
            // division.
            Viewport viewport = GraphicsDevice.Viewport;

            // Center the texture on the screen
            pos = new Vector2(
                (viewport.Width - texture.Width) / 2,
                (GraphicsDevice.Viewport.Height - texture.Height) / 2);

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(texture,
                                     pos,
                                     Color.White);

            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }

        protected override void LoadContent()
        {
            texture = Content.Load<Texture2D>(@"Textures\help-xbox");
        }
    }
}
