#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// FadingState is where the flashy "Level Complete" style texts occur.
    /// </summary>
    public sealed class FadingState : BaseGameState, IFadingState
    {
        Color color;

        //the initial value of the gameover or levelpass
        private int fadeCode = 0;

        /// <summary>
        /// Tint of the full-screen fade overlay, whose alpha is replaced by fadeAmount when
        /// drawing.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// -2 leads to the buy screen and -1 to game over. Any other value is treated as a new
        /// level.
        /// </summary>
        public int FadeCode
        {
            get { return fadeCode; }
            set { fadeCode = value; }
        }

        private bool newLevel = false;

        public bool NewLevel
        {
            get { return newLevel; }
            set { newLevel = value; }
        }

        Texture2D fadeTexture;
        Texture2D gameOverTexture;

        float fadeAmount;
        double fadeStartTime;
        int tempVolume;

        /// <summary>
        /// Constructor.
        /// </summary>        
        public FadingState(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IFadingState), this);
        }

        /// <summary>
        /// Updates the fading state.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            //if shits about to get all fancy up in here, might as well take the controller off any momentum, one thing i find annoying about
            //games, you kill the poops, and they are doing this synaptic seizure shit now you really cant control the character.

            if (fadeStartTime == 0.0)
                fadeStartTime = gameTime.TotalGameTime.TotalMilliseconds;

            // Rumble is stopped every frame so the pad is quiet during the transition.
            GamePad.SetVibration(OurGame.controllingPlayer, 0, 0);
            // Alpha rises by 0.25 per second, so it reaches 1.0 at the 4 second mark when the
            // state switches.
            fadeAmount += (float)gameTime.ElapsedGameTime.TotalSeconds * 0.25f;

            // fadeStartTime is cleared in StateChanged, so each entry into this state waits a
            // fresh 4000 ms.
            if (gameTime.TotalGameTime.TotalMilliseconds > fadeStartTime + 4000)
            {
                switch (fadeCode)
                {
                    case -2://trial mode over
                        GameManager.ChangeState(OurGame.BuyScreenState.Value, PlayerIndexInControl);
                        break;

                    case -1://totally lost
                        GameManager.ChangeState(OurGame.WinnerCircleState.Value, PlayerIndexInControl);
                        break;

                    default://new level
                        // The flag tells whoever is underneath after the pop that a level change
                        // is due. It is never cleared here.
                        newLevel = true;
                        GameManager.PopState();
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the state.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Alpha blending is needed so the fading overlay lets the scene show through.
            GraphicsDevice.BlendState = BlendState.NonPremultiplied;

            Vector4 drawColor = color.ToVector4();
            drawColor.W = fadeAmount;

            Viewport screenSize = GraphicsDevice.Viewport;
            Vector2 bannerOrigin = new Vector2((screenSize.Width / 2), GraphicsDevice.Viewport.Height / 2);
            bannerOrigin.X -= (gameOverTexture.Width / 2);
            bannerOrigin.Y -= (gameOverTexture.Height / 2);

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(fadeTexture, Vector2.Zero, new Color(drawColor));
            
            float offset;
            
            string txt;
            offset = GraphicsDevice.Viewport.Width / 2;
            switch (fadeCode)
            {
                case -2://trial mode over
                    
                    txt = "Trial Mode Expired";

                    offset -= (OurGame.bigShlopFont.MeasureString(txt).X) / 2;

                    OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont,txt,new Vector2(offset, 300),
                       Color.LimeGreen);
                    
                    break;

                case -1://totally lost
                    OurGame.SpriteBatch.Draw(gameOverTexture, bannerOrigin, Color.White);
                    break;

                default://new level

                    txt = "Teleport in progress.";
                    offset -= (OurGame.bigShlopFont.MeasureString(txt).X) / 2;

                    OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, txt, new Vector2(offset, 300),
                      Color.LimeGreen);
                    break;
            }

            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// If new state is Fading, reset the fadeAmount back to 0.
        /// </summary>
        protected override void StateChanged(object sender, EventArgs e)
        {
            // Reset only when this state becomes active, not on other states' changes.
            if (GameManager.State == Value)
            {
                fadeAmount = 0;
                fadeStartTime = 0.0;
            }
        }

        /// <summary>
        /// Loads graphics resources used by the fading state.
        /// </summary>
        protected override void LoadContent()
        {
            fadeTexture = CreateFadeTexture(
                GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            gameOverTexture = Content.Load<Texture2D>(
                @"Textures\GameOverBanner");
            base.LoadContent();
        }

        /// <summary>
        /// Creates a white fade texture of the given size.
        /// </summary>
        private Texture2D CreateFadeTexture(int width, int height)
        {
            // A white texture the size of the viewport lets the draw color alone set the fade
            // tint.
            Texture2D fade = new Texture2D(
                GraphicsDevice, width, height, false, SurfaceFormat.Color);
            int numPixels = width * height;
            Color[] data = new Color[numPixels];

            // White fade texture.
            for (int i = 0; i < numPixels; i++)
            {
                data[i] = Color.White;
            }

            fade.SetData<Color>(data);

            return fade;
        }
    }
}
