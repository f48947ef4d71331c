/*
 * Shows the purchase screen while the game runs in trial mode. Update sends the game back to the
 * start menu as soon as trial mode is off. Pressing A opens the marketplace when the controlling
 * player's profile is signed in to LIVE and may buy content; otherwise it raises one of two
 * message flags with a countdown. Pressing B stops all sound and returns to the start menu. Draw
 * centres the background and prints whichever message flag is set, and Update clears both flags
 * once the countdown drops below zero.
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
    public sealed class BuyScreenState : BaseGameState, IBuyScreenState
    {
        private SpriteFont fontArial;
        private bool displayNotSignedin = false;
        private bool displayNotAllowed = false;
        /// <summary>
        /// Frames left for the current message. Update decrements it on every call, whether or not
        /// a message is showing.
        /// </summary>
        private int displayCounter = 0;


        private Texture2D backgroundTexture;

        public BuyScreenState(Game game)
            : base(game)
        {
            // Registers this state under IBuyScreenState in the game's services, so other code can
            // look it up by that interface.
            game.Services.AddService(typeof(IBuyScreenState), this);
        }


        protected override void LoadContent()
        {
            backgroundTexture = Content.Load<Texture2D>(@"Textures\BuyScreen");

            fontArial = Content.Load<SpriteFont>(@"Fonts\ArialFont");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // Without trial mode there is nothing to buy, so sound is stopped and the start menu
            // replaces this state.
            if (!Guide.IsTrialMode)
            {
                OurGame.sound.StopAll();
                GameManager.ChangeState(OurGame.StartMenuState.Value, PlayerIndexInControl);
            }
            // Check for exit.

            PlayerIndex playerIndex;

            // The post-decrement compares the old value. A counter set to 180 reaches -1 after 181
            // further updates, and the flags are cleared on the update after that.
            if (displayCounter-- < 0)
            {
                displayNotSignedin = false;
                displayNotAllowed = false;
            }

            // Press the A key to buy the full version
            int gamerIndex = -1;
            // Input is ignored while the system guide overlay is open, so a press meant for the
            // guide does not act here.
            if (!Guide.IsVisible &&
               Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.A, out playerIndex))
            {
                // A gamer index of -1 means no signed-in profile for the controlling player, and
                // it falls through to the not-signed-in message.
                gamerIndex = OurGame.gamerIndex[(int)OurGame.controllingPlayer];
                // There are three outcomes: signed in with purchase privilege opens the
                // marketplace, signed in without it shows the not-allowed text, and anything else
                // shows the sign-in text.
                if (gamerIndex != -1 && Gamer.SignedInGamers[gamerIndex].IsSignedInToLive &&
                                      Gamer.SignedInGamers[gamerIndex].Privileges.AllowPurchaseContent)
                    Guide.ShowMarketplace(playerIndex);
                else if (gamerIndex != -1 && Gamer.SignedInGamers[gamerIndex].IsSignedInToLive &&
                         !Gamer.SignedInGamers[gamerIndex].Privileges.AllowPurchaseContent)
                {
                    displayNotAllowed = true;
                    displayCounter = 180;
                }
                else
                {
                    displayNotSignedin = true;
                    displayCounter = 180;
                }

            }

            if (!Guide.IsVisible &&
                Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.B, out playerIndex))
            {
                OurGame.sound.StopAll();
                GameManager.ChangeState(OurGame.StartMenuState.Value, playerIndex);
            }

            base.Update(gameTime);
        }



        public override void Draw(GameTime gameTime)
        {
            Vector2 pos;
            
            // Centring uses integer division of the spare space. For example, a 1280-wide viewport
            // and a 1024-wide texture give x = 128.
            Viewport viewport = this.GraphicsDevice.Viewport;

            // Center the background on the screen
            pos = new Vector2(
                (viewport.Width - backgroundTexture.Width) / 2,
                (GraphicsDevice.Viewport.Height - backgroundTexture.Height) / 2);

            OurGame.SpriteBatch.Begin();
            OurGame.SpriteBatch.Draw(backgroundTexture,
                                     pos,
                                     Color.White);

            // If both flags were set, the sign-in message wins. Both messages use a fixed screen
            // position rather than one taken from the viewport.
            if (displayNotSignedin)
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "You must be signed into LIVE to purchase the full version",
                        new Vector2(250f, 525f), Color.Yellow);
            else if (displayNotAllowed)
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Your profile is not allowed to purchase content.",
                       new Vector2(250f, 525f), Color.Yellow);
            
            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
