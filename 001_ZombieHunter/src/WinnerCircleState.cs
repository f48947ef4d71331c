/*
 * Shows the player's final totals inside a scrolling credits roll and leaves for the menus when
 * Back is pressed. The constructor registers the object as the IWinnerCircleState service.
 * Entering the state sets the scroll offset yPos to 720. Each Update copies the playing state's
 * totals into the credits array, moves the roll up one pixel and checks input, and Draw renders
 * every line from that offset.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
#endregion

namespace ZombieHunter
{
    public sealed class WinnerCircleState : BaseGameState, IWinnerCircleState
    {
        #region Fields

        /// <summary>
        /// Rows drawn top to bottom, 35 pixels apart; empty strings are spacer rows, and entries 5,
        /// 14 and 19 are blank slots that Update fills with the totals.
        /// </summary>
        private string[] credits = { "Alien Hunter","","","You reached Level","","","",
                                 "Before being erradicated","by the alien alliance.","","","",
                                 "Total aliens killed:","","","","",
                                 "Total parts acquired:","","","","","","",
                                  "","","","",
                                "Credits","","","Alex Morgan","Programming",
                                 "Alien Voices", "Graphics", "", "","Jamie Morgan","Playtesting",
                                 "","","Casey Reed","Music","composer@composer.example","composer.example","","","Additional 3D-Textures",
                                 "free-3d-textures.com","www.turbosquid.com", 
                                 "Jordan Blake"};
        SpriteFont fontArial;

        GraphicsDeviceManager graphics;
        Texture2D gameOverScreenTexture;

        /// <summary>
        /// Screen y of the first credits row; lowered by one each Update and set to 720 on entering
        /// the state.
        /// </summary>
        private int yPos;
        private Random rand = new Random();

        #endregion

        #region Constructor


        public WinnerCircleState(Game game)
            : base(game)
        {
            //Register the IWinnerCircleState service so we can access
            //this object from anywhere else in our game.
            Game.Services.AddService(typeof(IWinnerCircleState), this);
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Initializes the winner circle state.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Load the content from the content manager.
        /// </summary>
        protected override void LoadContent()
        {
            fontArial = Content.Load<SpriteFont>(@"Fonts\ArialFont");

            gameOverScreenTexture = Content.Load<Texture2D>(@"Textures\GameOverScreen");
            base.LoadContent();
        }

        #endregion

        #region Update and Input Handling


        // Update the credits roll
        public override void Update(GameTime gameTime)
        {
            // Rewritten every frame, each value two rows below its label at index 3, 12 or 17.
            credits[5] = OurGame.PlayingState.MaxLevel.ToString();
            credits[14] = OurGame.PlayingState.TotalZombiesKilled.ToString();
            credits[19] = OurGame.PlayingState.TotalSurvivorsSaved.ToString();

            // Lookup our current player
            PlayerIndex playerIndex;

            // If Select is pressed, return to the start state
            if (Input.WasPressed(OurGame.controllingPlayer, Buttons.Back,
                Keys.Back, out playerIndex))
            {
                // Silence all sounds and record which controller pressed Back before switching to
                // the start menu.
                OurGame.sound.StopAll();
                PlayerIndexInControl = playerIndex;
                GameManager.ChangeState(OurGame.StartMenuState.Value, PlayerIndexInControl);
                // Full games push the high-score screen and save the score; trial games push the
                // buy screen instead.
                if (!Guide.IsTrialMode)
                {
                    GameManager.PushState(OurGame.HighScoresState.Value, PlayerIndexInControl);
                    OurGame.HighScoresState.SaveHighScore();
                }
                else
                {
                    GameManager.PushState(OurGame.BuyScreenState.Value, PlayerIndexInControl);
                }
            }
            // With 51 entries the last row sits 1750 pixels below yPos, so when yPos passes -1820
            // that row is at -71, above the top edge, and the roll restarts at 720.
            if (--yPos < -(1820))
                yPos = 720;
            base.Update(gameTime);
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draw the scrolling credits and the main menu prompt.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            OurGame.SpriteBatch.Begin();

            // Draw controller button glyph
            OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "'", new Vector2(1000f, 530f), Color.White, 0, Vector2.Zero, .45f, 0, 1);
            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Main Menu", new Vector2(910, 600), Color.LimeGreen);

            int yPosition = yPos;
            foreach (string line in credits)
            {
                // Centers each line, e.g. a 200-pixel line on a 1280-wide viewport starts at x
                // 540.
                int xPosition = OurGame.GraphicsDevice.Viewport.Width / 2;
                xPosition -= (int)(OurGame.shlopFont.MeasureString(line).X / 2);
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, line, new Vector2(xPosition, yPosition), Color.LimeGreen);
                yPosition += 35;
            }

            OurGame.SpriteBatch.End();
            base.Draw(gameTime);
        }


        private void drawHUD()
        {

        }

        #endregion

        #region Misc Methods


        ///<summary>
        ///Resets yPos value when this state is entered
        ///</summary>
        protected override void StateChanged(object sender, EventArgs e)
        {
            // Only becoming the active state restarts the roll; other state changes keep the
            // current offset.
            if (GameManager.State == this.Value)
            {
                yPos = 720;
            }

            base.StateChanged(sender, e);
        }

        #endregion
    }
}
