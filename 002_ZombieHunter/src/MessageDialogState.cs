/*
 * Shows a message centred in a translucent black band across the screen, in red for errors and
 * blue otherwise. The constructor registers the instance as a game service under its own type, and
 * callers set Message and IsError through the service members. LoadContent builds the band texture
 * once, and Draw lays the band and text over whatever the base state draws. Update only dismisses
 * error messages: when A/Enter or B/Escape is pressed, it pops the state and resets the flag and
 * text.
 */
using XELibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZombieHunter
{
    public sealed class MessageDialogState : BaseGameState, IMessageDialogState, IGameState
    {
        #region Life Cycle

        /// <summary>
        /// Full viewport width and 150 pixels tall; Draw relies on this fixed height for the band.
        /// </summary>
        Texture2D backgroundTexture;
        string message;
        bool isError;
        public MessageDialogState(Game game) : base(game)
        {
            game.Services.AddService(typeof(MessageDialogState), this);
        }

        protected override void LoadContent()
        {
            // create a background texture
            backgroundTexture = new Texture2D(GraphicsDevice,
                GraphicsDevice.Viewport.Width, 150, false, SurfaceFormat.Color);

            // One packed colour per texel, so the array length must equal width times 150 for
            // SetData to fill the texture exactly.
            uint[] colorData = new uint[
                GraphicsDevice.Viewport.Width * 150];
            for (int i = 0; i < colorData.Length; i++)
            {
                // Black at 0.8 alpha lets the scene behind show faintly through the band.
                colorData[i] = new Color(0.0f, 0.0f, 0.0f,
                    0.8f).PackedValue;
            }
            backgroundTexture.SetData<uint>(colorData);

            base.LoadContent();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            PlayerIndex player;
            if (isError)
            {
                // wait for user to press enter or escape to pop state
                if (Input.WasPressed(PlayerIndexInControl, Buttons.A,
                    Keys.Enter, out player) || Input.WasPressed(
                    PlayerIndexInControl, Buttons.B, Keys.Escape, out player))
                {
                    GameManager.PopState();
                    // Resetting the flag and text gives the next message shown through this
                    // registered instance a clean start.
                    isError = false;
                    message = string.Empty;
                }
            }

            // let the base game do its thing
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width,
                GraphicsDevice.Viewport.Height);
            Vector2 textSize = OurGame.arialFont.MeasureString(Message);
            // Centres the text: an 800x600 viewport and a 200x20 string give a position of (300,
            // 290).
            Vector2 textPosition = (viewportSize - textSize) / 2.0f;

            OurGame.SpriteBatch.Begin();

            // The band starts two line spacings above the text; with text at Y 290 and a spacing
            // of 20, it spans from 250 to 400.
            OurGame.SpriteBatch.Draw(backgroundTexture,
                new Vector2(0.0f, textPosition.Y -
                OurGame.arialFont.LineSpacing * 2), Color.White);

            OurGame.SpriteBatch.DrawString(OurGame.arialFont, Message,
                textPosition, MessageColor, 0.0f, Vector2.Zero, 1.2f,
                SpriteEffects.None, 0.0f);

            OurGame.SpriteBatch.End();
            
            // draw base stuff
            base.Draw(gameTime);
        }

        Color MessageColor
        {
            get
            {
                if (isError)
                    return Color.Red;
                else
                    return Color.Blue;
            }
        }
        #endregion

        #region Service Members

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public bool IsError
        {
            get { return isError; }
            set { isError = value; }
        }
        #endregion
    }
}
