/*
 * Shows the game's story as a column of centered lines that scrolls upward behind a letterbox
 * image, with button hints drawn on top. StateChanged resets the scroll offset to 520 whenever
 * this state becomes current. Update moves the offset up by 0.5 per call, or by 3.0 while A is
 * held, and wraps it back to 520 once it passes -1000. Draw lays the lines out from that offset,
 * and pressing B pops back to the previous state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;


namespace ZombieHunter
{
    /// <summary>
    /// Scrolls the game's story text behind a letterbox overlay.
    /// </summary>
    public sealed class CreditsState : BaseGameState, ICreditsState
    {
        #region Fields

        int scrollDelay;
        SpriteFont fontArial;
        GraphicsDeviceManager graphics;
        Texture2D gameOverScreenTexture;
        Texture2D letterBoxTexture;
        Random rand = new Random();
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public CreditsState(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(ICreditsState), this);
        }
        #endregion

        #region Update and Draw

        float yPos;
        /// <summary>
        /// Each entry is drawn as one line, 35 pixels below the previous one, and empty strings
        /// leave blank rows. The 24 entries span 840 pixels, so at the wrap point of -1000 the last
        /// line sits at -195, above the screen.
        /// </summary>
        string[] credits = new string[]{
      "Alien Hunter",
      "",
      "",
      "As an amateur astronomer, you were",
      "taking pictures of a lunar eclipse.",
      "",
      "As the moon becomes completely darkened",
      "in the shadow of the earth, you see",
      "a bright flash.  Instantly your body",
      "goes numb and your mind goes blank.",
      "",
      "When you awaken, you find yourself",
      "loosely strapped to an examination table.",
      "You struggle and break free.  You pickup",
      "a handgun, rifle, and knife from a less",
      "fortunate abductee.",
      "",
      "You make your way out of the room.",
      "In the next room, you see what looks",
      "to be a broken teleporter.  It is missing",
      "four parts.  Can you collect the missing",
      "parts and repair the teleporter?  If so,",
      "you can teleport to the next level, and",
      "hopefully to safety."
      };

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            fontArial = Content.Load<SpriteFont>(@"Fonts\ArialFont");
            gameOverScreenTexture = Content.Load<Texture2D>(@"Textures\GameOverScreen");
            letterBoxTexture = Content.Load<Texture2D>(@"Textures\LetterBox");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            //check for input to pop back to previous state
            PlayerIndex buttonPlayer;
            // The B check uses OurGame.controllingPlayer, and whichever player pressed becomes
            // PlayerIndexInControl before the pop.
            if (Input.WasPressed(OurGame.controllingPlayer, Buttons.B, Keys.B, out buttonPlayer))
            {
                PlayerIndexInControl = buttonPlayer;
                GameManager.PopState();
            }

            float rate = 0.5f;
            // IsButtonDown reads the held state, so fast scrolling lasts only while A is kept
            // down; PlayerIndexInControl must have a value here, since .Value is read.
            if (Input.GamePads[(int)PlayerIndexInControl.Value].IsButtonDown(Buttons.A))
                rate = 3.0f;

            yPos -= rate;

            // A full pass from 520 down past -1000 covers 1520 pixels, which takes about 3040
            // Updates at the normal rate or about 507 at the fast rate.
            if (yPos < -1000)
                yPos = 520f;

            base.Update(gameTime);
        }

        /// <summary>
        /// Renders the scrolling story text and the button hints.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            OurGame.SpriteBatch.Begin();
            int y = (int)yPos;
            foreach (string s in credits)
            {
                // Each line is centered by subtracting half its measured width from the viewport's
                // horizontal center.
                int x = OurGame.GraphicsDevice.Viewport.Width / 2;
                x -= (int)(OurGame.shlopFont.MeasureString(s).X / 2);
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, s, new Vector2(x, y), Color.LimeGreen);
                y += 35;
            }
            // The letterbox is drawn after the text so that it covers the lines as they scroll;
            // its 1280x720 source is stretched to 750 pixels high.
            Rectangle source = new Rectangle(0, 0, 1280, 720);
            Rectangle dest = new Rectangle(0, 0, 1280, 750);
            OurGame.SpriteBatch.Draw(letterBoxTexture, dest, source, Color.White);
            // The hint glyphs use controllerFont at 0.45 scale, each placed above its green label.
            OurGame.SpriteBatch.DrawString(OurGame.controllerFont, ")", new Vector2(750f, 567f), Color.White, 0f, Vector2.Zero, .45f, SpriteEffects.None, 1.0f);
            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Main Menu", new Vector2(660f, 637f), Color.LimeGreen);
            OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "'", new Vector2(500f, 567f), Color.White, 0f, Vector2.Zero, .45f, SpriteEffects.None, 1.0f);
            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Fast Scroll", new Vector2(400f, 637f), Color.LimeGreen);

            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion

        void drawHUD()
        {
        }

        #region State Management Methods
        protected override void StateChanged(object sender, EventArgs e)
        {
            if (GameManager.State == Value)
            {
                // Restarting at 520 means every visit begins with the text near the bottom of the
                // screen.
                yPos = 520;
            }

            base.StateChanged(sender, e);
        }
        #endregion
    }
}
