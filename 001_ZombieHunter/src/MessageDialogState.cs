using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ZombieHunter
{
    /// <summary>
    /// Dialog used to display messages
    /// </summary>
    public sealed class MessageDialogState : BaseGameState, IMessageDialogState
    {
        #region Fields
        private Texture2D backgroundTexture;
        private string message;
        private bool isError;
        #endregion

        #region Constructor

        public MessageDialogState(Game game)
            : base(game)
        {
            //set the message dialog state into the game services.
            Game.Services.AddService(typeof(MessageDialogState), this);
        }
        #endregion

        #region Load/Unload Methods

        protected override void LoadContent()
        {
            // The strip is the full viewport width and 150 pixels tall, and it is sized once at
            // load, so a later viewport change leaves it at the old width.
            backgroundTexture = new Texture2D(GraphicsDevice, GraphicsDevice.Viewport.Width, 150, false, SurfaceFormat.Color);

            uint[] pixels = new uint[GraphicsDevice.Viewport.Width * 150];

            // Every pixel is black at 80% alpha, so the state underneath stays faintly visible
            // through the strip.
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color(0, 0, 0, 0.8f).PackedValue;

            backgroundTexture.SetData<uint>(pixels);

            base.LoadContent();

        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Only error dialogs close on A/Enter or B/Escape; a non-error message stays up until some
        /// other code pops or replaces this state.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            //update if the dialog has an error
            if (isError)
            {
                //check for input to pop back to previous state
                PlayerIndex buttonPlayer;
                if (Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.Enter, out buttonPlayer) ||
                    Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.Escape, out buttonPlayer))
                {
                    // The state is popped before the error flag and text are cleared, so the next
                    // use starts blank and non-error unless the caller sets them again.
                    GameManager.PopState();
                    isError = false;
                    message = string.Empty;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime) //Render the popup Dialog
        {
            Vector2 viewportSize = new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);

            // The text is measured unscaled but drawn at 1.2 scale, so it sits slightly right of
            // and below true centre.
            Vector2 textSize = OurGame.arialFont.MeasureString(Message);

            Vector2 textPosition = (viewportSize - textSize) / 2;

            OurGame.SpriteBatch.Begin();
            // The strip starts two line spacings above the text. For example, text at Y 300 with a
            // line spacing of 20 puts the strip's top at Y 260.
            OurGame.SpriteBatch.Draw(backgroundTexture, new Vector2(0, (textPosition.Y - (OurGame.arialFont.LineSpacing * 2))),
                                                                     Color.White);

            OurGame.SpriteBatch.DrawString(OurGame.arialFont, Message, textPosition, MessageColor, 0, Vector2.Zero,
                                        1.2f, SpriteEffects.None, 0);
            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion

        #region Properties

        /// <summary>
        /// set the color of the text if it is an error
        /// </summary>
        private Color MessageColor
        {
            // Errors are drawn in red and all other messages in blue.
            get { if (isError)return Color.Red; return Color.Blue; }
        }
        /// <summary>
        /// Get or set the message to be displayed.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        /// <summary>
        /// Gets or sets whether the message dialog displays an error.
        /// </summary>
        public bool IsError
        {
            get { return isError; }
            set { isError = value; }
        }
        #endregion
    }
}
