/*
 * Shows the end-of-game screen: an array of text lines scrolls upward over black while a fixed
 * prompt offers the main menu. Each Update writes the level reached, zombies killed and survivors
 * saved from the playing state into fixed slots of the array. It also moves the scroll up one
 * pixel. Pressing A returns to the start menu and pushes the high-score screen (saving the score)
 * in the full version, or the buy screen in trial mode. StateChanged restarts the scroll each time
 * this state becomes active.
 */
#region Using Statements
using System;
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
    public sealed class WinnerCircleState : BaseGameState, IWinnerCircleState
    {
        private SpriteFont fontArial;

        private GraphicsDeviceManager graphics;

        private Texture2D gameOverScreenTexture;

        /// <summary>
        /// Screen Y of the first scrolling line, in pixels. It decreases by one per Update.
        /// </summary>
        private int yPos;

        /// <summary>
        /// Blank strings give vertical gaps. Slots 5, 14 and 19 sit two lines under their labels
        /// and are overwritten in Update, so inserting lines before them breaks that pairing.
        /// </summary>
        private string[] credits = { "Zombie Hunter", "", "", "You reached Level", "", "", "", "Before falling victim", "to the zombie hoard.", "", "", "", "Total zombies killed:", "", "", "", "", "Total survivors saved:", "", "", "", "", "", "", "", "", "", "Credits", "", "", "Alex Carter", "Programming", "Zombie Voices", "Graphics", "Title Screen Music", "", "", "Sam Carter", "Playtesting", "Zombie Voices", "", "", "Jordan Reyes", "Music", "composer@mail.example", "composer.example", "", "", "Additional 3D-Textures",
            "free-3d-textures.com", "www.turbosquid.com"};

        Random rand = new Random();

        public WinnerCircleState(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IWinnerCircleState), this);
        }

        /// <summary>
        /// Allows the state to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }


        protected override void LoadContent()
        {
            fontArial = Content.Load<SpriteFont>(@"Fonts\ArialFont");

            gameOverScreenTexture = Content.Load<Texture2D>(@"Textures\GameOverScreen");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            //update max level
            credits[5] = OurGame.PlayingState.MaxLevel.ToString();
            // The statistics are refreshed every frame, so the lines show current values whenever
            // this state runs.
            credits[14] = OurGame.PlayingState.TotalZombiesKilled.ToString();
            credits[19] = OurGame.PlayingState.TotalSurvivorsSaved.ToString();

            // Check for exit.
            PlayerIndex playerIndex;

            if (Input.WasPressed(OurGame.controllingPlayer, Buttons.A, Keys.A, out playerIndex))
            {
                OurGame.sound.StopAll();
                // The player who pressed A becomes the controlling player for the screens that
                // follow.
                PlayerIndexInControl = playerIndex;
                // ChangeState installs the start menu first, so the screen pushed next sits on top
                // of it and popping returns to the start menu.
                GameManager.ChangeState(OurGame.StartMenuState.Value, this.PlayerIndexInControl);

                if (!Guide.IsTrialMode)
                {
                    GameManager.PushState(OurGame.HighScoresState.Value, this.PlayerIndexInControl);
                    // The high score is saved after the high-score screen is pushed.
                    OurGame.HighScoresState.SaveHighScore();
                }
                else
                    GameManager.PushState(OurGame.BuyScreenState.Value, this.PlayerIndexInControl);
            }

            // The 51 lines at 35 pixels each span 1785 pixels. By -1820 the last line's top is at
            // -70, off the screen, and the list restarts at 720.
            if (yPos-- < -1820)
                yPos = 720;
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // The screen is cleared to black each frame, since the scrolling text leaves nothing
            // behind to cover.
            GraphicsDevice.Clear(Color.Black);

            Vector2 pos;

            OurGame.SpriteBatch.Begin();


            // Draw controller icon
            OurGame.SpriteBatch.DrawString(OurGame.controllerFont,
                "'",
                new Vector2(950,530),
                Color.White, 0f, Vector2.Zero, .45f, SpriteEffects.None, 1);

            // Draw the text
            OurGame.SpriteBatch.DrawString(OurGame.shlopFont,
                "Main Menu",
                new Vector2(910, 600),
                Color.Red);

            
            // Only Y comes from the scroll position; X is recomputed for each line below.
            pos.Y = yPos;
            
            foreach (String line in credits)
            {
                pos.X = OurGame.GraphicsDevice.Viewport.Width / 2;
                // Each line is centred by subtracting half its measured width, truncated to whole
                // pixels, from half the viewport width.
                pos.X -= (int)(OurGame.shlopFont.MeasureString(line).X / 2);
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, line, pos, Color.Red);
                pos.Y += 35;
            }

            OurGame.SpriteBatch.End();

            base.Draw(gameTime);

        }

        private void drawHUD()
        {

        }

        /// <summary>
        /// This is called when the game state is activated or deactivated.  It can be
        /// triggered by a call to ChangeState() or by a push/pop operation.
        /// </summary>
        protected override void StateChanged(object sender, EventArgs e)
        {
            // StateChanged runs for both activation and deactivation, so the scroll is reset only
            // when this state becomes the current one.
            if (GameManager.State == this.Value)
            {
                //setup credits to scroll the beginning
                yPos = 720;
            }
            base.StateChanged(sender, e);
        }


    }
}
