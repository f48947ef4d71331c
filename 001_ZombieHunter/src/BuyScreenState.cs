/*
 * Runs the trial-mode purchase screen. Each Update first leaves for the start menu once
 * Guide.IsTrialMode is false. Pressing A then checks the controlling player's signed-in profile
 * and either opens the Marketplace or raises one of two warning flags, and pressing B returns to
 * the start menu. Draw centers the background texture and prints whichever warning flag is set,
 * and displayCounter links the two methods by clearing the flags after a countdown.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace ZombieHunter
{
    public sealed class BuyScreenState : BaseGameState, IBuyScreenState
    {
        #region Fields
        SpriteFont fontArial;
        bool displayNotSignedin;
        bool displayNotAllowed;
        int displayCounter;
        Texture2D backgroundTexture;
        #endregion

        public BuyScreenState(Game game): base(game)
        {
            // Registers this instance under IBuyScreenState in the game's services so it can be
            // looked up by that interface.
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
            // Once the game is no longer in trial mode there is nothing left to buy, so the player
            // is sent back to the start menu; the rest of this Update still runs afterwards.
            if(!Guide.IsTrialMode)
            {
                OurGame.sound.StopAll();
                GameManager.ChangeState(OurGame.StartMenuState.Value,
				       PlayerIndexInControl);
            }

            PlayerIndex buttonPlayer;

            // This is a post-decrement: after a warning sets 180, the flags clear on the Update
            // that reads -1, which is the 182nd Update later.
            if (displayCounter-- < 0)
            {
                displayNotSignedin = false;
                displayNotAllowed = false;
            }

            int index = -1;
            if (!Guide.IsVisible && Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.A, out buttonPlayer))
            {
                // gamerIndex maps the controlling player to a slot in Gamer.SignedInGamers, with
                // -1 meaning no slot; the -1 tests below guard that lookup.
                index = OurGame.gamerIndex[(int)OurGame.controllingPlayer];
                if (index != -1 && Gamer.SignedInGamers[index].IsSignedInToLive && Gamer.SignedInGamers[index].Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(buttonPlayer);
                }
                else if(index != -1 && Gamer.SignedInGamers[index].IsSignedInToLive && !Gamer.SignedInGamers[index].Privileges.AllowPurchaseContent)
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

            if (!Guide.IsVisible && Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.B, out buttonPlayer))
            {
		OurGame.sound.StopAll();
                GameManager.ChangeState(OurGame.StartMenuState.Value, buttonPlayer);
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime) //Render the popup Dialog
        {
            Vector2 textPosition;

            Viewport viewport = GraphicsDevice.Viewport;

            // Integer division centers the texture: a 1280x720 viewport and an 800x600 texture
            // give (240, 60).
            textPosition = new Vector2((viewport.Width - backgroundTexture.Width) / 2, (
            (GraphicsDevice.Viewport.Height - backgroundTexture.Height) / 2));

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(backgroundTexture, textPosition, Color.White);

            // Because of the else-if, the not-signed-in message wins if both flags happen to be
            // set.
            if (displayNotSignedin)
            {
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "You must be signed into LIVE to purchase the full version", new Vector2(100, 525),
                                        Color.Yellow);
            }
            else if(displayNotAllowed)
            {
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Your profile is not allowed to purchase content.", new Vector2(100, 525),
                                        Color.Yellow);
            }
            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
