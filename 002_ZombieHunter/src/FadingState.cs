/*
 * Fades a full-screen tinted overlay in over the current view, shows a message chosen by FadeCode,
 * and moves on after four seconds. Color and FadeCode are set from outside through their
 * properties. StateChanged zeroes the fade when this state becomes current. Update takes the start
 * time on its first frame, raises the overlay alpha and, after 4000 ms, changes to the buy screen
 * (-2), changes to the winner circle (-1), or pops back with NewLevel set for any other code. Draw
 * reads the same FadeCode to choose between a trial-expired message, the game-over banner and a
 * level-completed line.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
#endregion
     
namespace ZombieHunter
{
    // A game state fading screen.
    public sealed class FadingState : BaseGameState, IFadingState
    {
        private Texture2D fadeTexture;
        private Texture2D gameOverTexture;
        /// <summary>
        /// Overlay alpha. It grows by 0.25 per second, so it reaches 1 (fully opaque) after four
        /// seconds, matching the 4000 ms delay before the state switches.
        /// </summary>
        private float fadeAmount;
        /// <summary>
        /// Total game time in milliseconds when the fade began. A value of 0 means the fade has not
        /// started yet.
        /// </summary>
        private double fadeStartTime;

        private int tempVolume;

        private Color color;
        private int fadeCode;
        /// <summary>
        /// Set when the fade pops back after a completed level, so the state underneath can read
        /// it. Nothing in this class clears it.
        /// </summary>
        private bool newLevel;

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public int FadeCode
        {
            get
            {
                return fadeCode;
            }

            set
            {
                fadeCode = value;
            }
        }

        public bool NewLevel
        {
            get
            {
                return newLevel;
            }

            set
            {
                newLevel = value;
            }
        }

        public FadingState(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IFadingState), this);
        }



        #region Update and Draw
        public override void Update(GameTime gameTime)
        {

           // StateChanged has no GameTime, so the start time is taken on the first Update after it
           // resets the value to 0.
           if (fadeStartTime == 0)
            {
                fadeStartTime = gameTime.TotalGameTime.TotalMilliseconds;
            }

            // Stops rumble on the controlling pad on every frame of the fade.
            GamePad.SetVibration(OurGame.controllingPlayer, 0, 0);
            fadeAmount += 0.25f * (float)gameTime.ElapsedGameTime.TotalSeconds;

            // For example, a fade that started at 10000 ms switches on the first frame after 14000
            // ms. Until then the overlay keeps darkening.
            if (gameTime.TotalGameTime.TotalMilliseconds > fadeStartTime + 4000)
            {
                switch (fadeCode)
                {
                    case -2:
                        GameManager.ChangeState(OurGame.BuyScreenState.Value, base.PlayerIndexInControl);
                        break;

                    case -1:

                        GameManager.ChangeState(OurGame.WinnerCircleState.Value, base.PlayerIndexInControl);
                        break;

                    default:

                        newLevel = true;
                        GameManager.PopState();
                        break;

                }


            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.GraphicsDevice.BlendState = BlendState.NonPremultiplied;

            // Keeps the RGB of Color and replaces its alpha with the fade amount. Components above
            // 1 are clamped when the vector is turned back into a Color.
            Vector4 oldFadeColor = color.ToVector4();
            oldFadeColor.W = fadeAmount;

            // Centres the banner at the viewport centre minus half the banner size. For example, a
            // 600x200 banner on a 1280x720 viewport gets its top-left corner at (340, 260).
            Vector2 textLocation = new Vector2(base.GraphicsDevice.Viewport.Width / 2, base.GraphicsDevice.Viewport.Height / 2);
            textLocation.X = textLocation.X - gameOverTexture.Width / 2;
            textLocation.Y = textLocation.Y - gameOverTexture.Height / 2;


            OurGame.SpriteBatch.Begin();
            OurGame.SpriteBatch.Draw(fadeTexture, Vector2.Zero, new Color(oldFadeColor));

            switch (fadeCode)
            {
                case -2:
                    OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Trial Mode Expired", new Vector2(350, 300), Color.Red);
                    break;

                case -1:

                OurGame.SpriteBatch.Draw(gameOverTexture, textLocation, Color.White);
                    break;

                default:

                    OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Level " + fadeCode + " completed!", new Vector2(350, 300), Color.Red);

                    break;

            }

            
            OurGame.SpriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion



        protected override void StateChanged(object sender, EventArgs e)
        {
            if (GameManager.State == base.Value)
            {
                // Restarts the fade from transparent, and the next Update takes a new start time.
                fadeAmount = 0;
                fadeStartTime = 0;

            }
        }


        protected override void LoadContent()
        {
            fadeTexture = CreateFadeTexture(GraphicsDevice.Viewport.Width,
                                GraphicsDevice.Viewport.Height);

            gameOverTexture = Content.Load<Texture2D>(@"Textures\GameOverBanner");



            base.LoadContent();
        }


        /// <summary>
        /// Builds a solid white texture the size of the viewport, so the tint passed to Draw alone
        /// decides the overlay's colour and opacity.
        /// </summary>
        Texture2D CreateFadeTexture(int width, int height)
        {
            Texture2D texture = new Texture2D(base.GraphicsDevice, width, height,
                                              false,
                                              SurfaceFormat.Color);

            // One Color per pixel, so a 1280x720 viewport needs 921,600 entries.
            int totalSquares = width * height;

            Color[] square = new Color[totalSquares];

            Random randomColor = new Random();

            for (int x = 0; x < totalSquares; x++)
            {
                square[x] =  Color.White;
            }


            texture.SetData(square);

            return texture;
        }
    }
}
