/*
 * Runs a two-entry options menu. Update moves a wrapping selection with the arrow keys, D-pad or
 * left stick. Enter/Start or Space/A either flips the game's Y-invert value or pops the state
 * after copying that value to the camera. Gamepad presses are found by comparing the previous and
 * current pad snapshots, which Update rotates at its end. Draw renders the entries with a black
 * shadow copy, the current invert state, and a wobbling arrow beside the selection.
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
    public sealed class OptionsMenuState : BaseGameState, IOptionsMenuState
    {
        private Texture2D texture;
        private Texture2D arrowTexture;

        /// <summary>
        /// These snapshots are refreshed at the end of Update, so checks within one Update compare
        /// the pad readings from the two previous updates.
        /// </summary>
        private GamePadState currentGamePadState;
        private GamePadState previousGamePadState;

        /// <summary>
        /// The order matters because the switch in Update maps index 0 to the invert toggle and
        /// index 1 to exit.
        /// </summary>
        private string[] entries = { 
               "Camera Invert Y",
               "Exit and Save Settings"
           };

        /// <summary>
        /// Index into entries. The wrap checks in Update keep it between 0 and entries.Length - 1.
        /// </summary>
        private int selected = 0;
        /// <summary>
        /// An angle in degrees that Draw advances by 15 each frame to drive the arrow's sine
        /// wobble.
        /// </summary>
        private int cursorOffset = 0;

        public OptionsMenuState(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IOptionsMenuState), this);
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // Backing out this way pops the state without copying invertYAxis to the camera; only
            // the exit entry does that.
            if (Input.WasPressed(OurGame.controllingPlayer,
                                 Buttons.B,
                                 Keys.Escape, out playerIndex))
            {
                GameManager.PopState();
            }

            //UP
            if (Input.KeyboardState.WasKeyPressed(Keys.Up) ||
                (currentGamePadState.IsButtonDown(Buttons.DPadUp) &&
                 previousGamePadState.IsButtonUp(Buttons.DPadUp)) ||
                (currentGamePadState.ThumbSticks.Left.Y > 0f &&
                 previousGamePadState.ThumbSticks.Left.Y <= 0f))
            {
                // The stick only counts when Y crosses from zero or below to above zero, so
                // holding it moves the selection once rather than on every frame.
                selected--;
                OurGame.sound.Play("gun_mono");
            }

            if (Input.KeyboardState.WasKeyPressed(Keys.Down) ||
                (currentGamePadState.IsButtonDown(Buttons.DPadDown) &&
                 previousGamePadState.IsButtonUp(Buttons.DPadDown)) ||
                (currentGamePadState.ThumbSticks.Left.Y < 0f &&
                 previousGamePadState.ThumbSticks.Left.Y >= 0f))
            {
                selected++;
                OurGame.sound.Play("gun_mono");
            }

            // These checks wrap the selection. Moving up from 0 lands on 1, and moving down from 1
            // lands back on 0.
            if (selected < 0)
                selected = entries.Length - 1;

            if (selected == entries.Length)
                selected = 0;

            if (Input.WasPressed(PlayerIndexInControl, Buttons.Start, Keys.Enter, out playerIndex) ||
                Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.Space, out playerIndex))
            {
                OurGame.sound.Play("fletcher_02");
                switch (@selected)
                {
                    case 0:
                        // Multiplying by -1 flips the sign, so 1 becomes -1 and back again.
                        // DrawMenuItems shows "Inverted" when the value is -1.
                        OurGame.invertYAxis *= -1;
                        break;
                    case 1:
                        // The camera is assigned after the pop, but still within this Update, so
                        // the setting is applied as the menu closes.
                        GameManager.PopState();

                        //Setup options
                        OurGame.Camera.InvertY = OurGame.invertYAxis;
                        break;
                }
            }

            // Rotating the snapshots here makes the next Update see this frame's pad as the
            // previous one.
            previousGamePadState = currentGamePadState;
            currentGamePadState = Input.GamePads[(int)PlayerIndexInControl];

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 pos = new Vector2(400, 400);

            OurGame.SpriteBatch.Begin();

            DrawMenuItems(pos);

            pos += new Vector2(15f, 100f);
            // The arrow's X is 400 + 15 + 30 plus a truncated 5·sin term, so it ranges from 440 to
            // 450.
            pos.X += (30 + (int)(5 * Math.Sin(MathHelper.ToRadians(cursorOffset += 15))));
            // Together with the 30 * selected added when drawing, the arrow's Y is 509 +
            // 42·selected. Entry 1, for example, puts the arrow at 551 beside text drawn at 550.
            pos.Y += (9 + (selected * 12));

            OurGame.SpriteBatch.DrawString(OurGame.arialFont,
                "=>",
                new Vector2(pos.X,
                            pos.Y + (30 * selected)),
                     Color.Red);

            OurGame.SpriteBatch.End();
            base.Draw(gameTime);
        }

        private void DrawMenuItems(Vector2 pos)
        {
            SpriteFont font = OurGame.arialFont;
            Color color = Color.Firebrick;

            // The shadow position is the text position moved 2 pixels left and 1 up, and the black
            // copy is drawn first so the coloured text sits on top.
            Vector2 dPos = new Vector2(pos.X, pos.Y) - new Vector2(2, 1) + new Vector2(90, 110);
            pos += new Vector2(90, 110);

            for (int i = 0; i < entries.Length; ++i)
            {
                OurGame.SpriteBatch.DrawString(font,
                    entries[i],
                    new Vector2(dPos.X, dPos.Y + (40 * i)),
                    Color.Black);

                OurGame.SpriteBatch.DrawString(font,
                    entries[i],
                    new Vector2(pos.X, pos.Y + (40 * i)),
                    color);
            }

            // The invert state is drawn 200 pixels right of the entries, on the first entry's row.
            int width = 200;
            //draw entry states
            String line1 = OurGame.invertYAxis == -1 ? "Inverted" : "Non-Inverted";

            OurGame.SpriteBatch.DrawString(font,
                line1,
                new Vector2(dPos.X + width, dPos.Y),
                Color.White);

            OurGame.SpriteBatch.DrawString(font,
               line1,
               new Vector2(pos.X + width, pos.Y),
               Color.Red);
        }

        protected override void LoadContent()
        {
        }
    }
}
