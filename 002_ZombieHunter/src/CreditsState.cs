/*
 * Scrolls a block of story and gameplay text up the screen in a loop, under a letterbox overlay
 * with labels for leaving and for fast scrolling. StateChanged resets the scroll position to 520
 * each time this state becomes the current one. Update moves that position up every frame and
 * wraps it after it passes -2400. Draw lays out each line of the credits array 35 pixels below the
 * one before, starting from that position. Pressing B records which player pressed it and pops the
 * state, and holding A on the controlling pad speeds the scroll.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace ZombieHunter
{
    // A game state that rolls the story credits.
    public sealed class CreditsState : BaseGameState, ICreditsState
    {
        private int scrollDelay = 0;
        private SpriteFont fontArial;
        private GraphicsDeviceManager graphics;
        private Texture2D gameOverScreenTexture;
        private Texture2D letterBoxTexture;
        /// <summary>
        /// Screen y of the first credits line. Every other line is offset from it, so lowering it
        /// moves the whole block up.
        /// </summary>
        private float yPos;

        /// <summary>
        /// Each entry is one centred line of text. Empty strings leave a blank 35-pixel row.
        /// </summary>
        string[] credits = new string[] 
        {
            "Zombie Hunter",
            "",
            "",
            "After years of experimenting with biological warfare,",
            "scientists finally discovered the ultimate weapon...",
            "",
            "",
            "Unfortunately, this was a weapon against all of mankind, not just",
            "the enemy of one nation or an alliance of nations.",
            "",
            "",
            "",
            "When unleashed, it not only attacked the enemy, but it",
            "attacked all who occupied the planet.",
            "",
            "",
            "",
            "Most people died when coming into contact with the virus.",
            "Others were given a hunger for human flesh and a taste for blood.",
            "A small few were spared death or a horrible life as a flesh hungry",
            "zombie, but those numbers were few.",
            "",
            "",
            "",
            "You received communication that a group of survivors had",
            "secured themselves in an underground bunker.",
            "",
            "",
            "",
            "Your mission:",
            "Save the survivors, and hunt down and kill as many of",
            "the infected zombies as possible.",
            "",
            "",
            "",
            "",
            "",
            "Gameplay:",
            "",
            "",
            "Exlpore an unlimited  number of levels.",
            "",
            "",
            "As you complete levels, you will unlock weapons, but the zombies",
            "will grow stronger also.",
            "",
            "You earn money for every zombie killed, but every reload of",
            "your ammunition will cost you depending on what type of bullets you use.",
            "",
            "",
            "You will come upon pick-up items that",
            "will aid you in your hunt until the end of the level, or until",
            "you pick up another item.",
            "",
            "",
            "These items include:",
            "Double Sized Clip",
            ".38 Caliber Revolver",
            "Scope for your semi-automatic rifle",
            "Extra Money",
            "Health Pack",
            "",
            "",
            "",
            "Happy Hunting...",
            
        };
        Random rand = new Random();

        public CreditsState(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(ICreditsState), this);
        }

        #region Initialization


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
            PlayerIndex controllingPlayer;

            // Return to the main menu when B is pressed.
            if (Input.WasPressed(OurGame.controllingPlayer, Buttons.B,
                                         Keys.B, out controllingPlayer))
            {
                // Stores the player who actually pressed B as the one in control before leaving.
                base.PlayerIndexInControl = controllingPlayer;

                GameManager.PopState();
                
            }

            // The normal speed is half a pixel per frame, so the speed depends on the frame count
            // rather than on elapsed time.
            float addToY = 0.5f;

            // Holding A moves the message faster
            if (Input.GamePads[(int)base.PlayerIndexInControl].IsButtonDown(Buttons.A))
            {
                addToY = 3;
            }
            // Credits roll up the screen
            yPos -= addToY;
            // The position wraps once the first line is 2400 pixels above the top. At 0.5 pixels
            // per frame, the run from 520 down to -2400 takes 2920 / 0.5 = 5840 frames.
            if (yPos < -2400)
            {
                yPos = 520;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            base.GraphicsDevice.Clear(Color.Black);
            OurGame.SpriteBatch.Begin();

            // Truncating to an int puts the text on whole pixels, and each line then adds 35.
            int y = (int)yPos;
            foreach (string s in credits)
            {
                // Centres each line by taking half the viewport width minus half the measured
                // width. For a 1280-wide viewport and a 400-pixel line, x = 640 - 200 = 440. The
                // line is measured with the same font it is drawn with, which the centring relies
                // on.
                int x = OurGame.GraphicsDevice.Viewport.Width / 2;
                x -= (int)(OurGame.shlopFont.MeasureString(s).X / 2f);

                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, s, new Vector2(x, y), Color.Red);
                y += 35;
            } // foreach
            // The source rectangle takes the top 1280x720 of the letterbox texture, and the
            // 1280x750 destination stretches it vertically by 750/720. It is drawn after the
            // credits, so it sits over them.
            Rectangle rect = new Rectangle(0, 0, 1280, 720);
            Rectangle rect2 = new Rectangle(0, 0, 1280, 750);

            OurGame.SpriteBatch.Draw(letterBoxTexture, rect2, rect, Color.White);
            // Glyphs from controllerFont are drawn at 45% scale above the two labels that follow.
            // Under the default Begin, sprites are drawn in call order, so the depth argument has
            // no effect here.
            OurGame.SpriteBatch.DrawString(OurGame.controllerFont, ")", new Vector2(750, 567), Color.White, 0, Vector2.Zero, .45f, SpriteEffects.None, 1);

            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Main Menu", new Vector2(710, 637), Color.Red);

            OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "'", new Vector2(500, 567), Color.White, 0, Vector2.Zero, .45f, SpriteEffects.None, 1);

            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Fast Scroll", new Vector2(460, 637), Color.Red);

            OurGame.SpriteBatch.End();
            base.Draw(gameTime);
        }

        private void drawHUD()
        {
        }

        protected override void StateChanged(object sender, EventArgs e)
        {
            // StateChanged fires on any state change. This check limits the reset to the moment
            // this state becomes current, so every visit starts the credits at y = 520.
            if (GameManager.State == base.Value)
            {
                yPos = 520;
            }

            base.StateChanged(sender, e);
        }

        #endregion

    }
}
