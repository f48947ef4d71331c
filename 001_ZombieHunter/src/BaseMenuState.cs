/*
 * Abstract base for menu screens that drives a slide-in and slide-out animation and a wrapping
 * cursor. Each Update lowers enterChangeTimer toward 0 and, while leaveMenu is set, raises
 * exitChangeTimer toward 500, then switches the game to the playing state. It also moves the
 * selection on keyboard, D-pad or thumbstick edges and passes confirms to the subclass's
 * MenuSelected. Draw uses both timers as pixel offsets, so items and cursor slide in from the left
 * and drop away downward. LoadContent builds an opaque black backdrop when a subclass has not
 * supplied one.
 */
#region Using Statements
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// Base class for the menu states.
    /// </summary>
    public abstract class BaseMenuState : BaseGameState, IStartMenuState
    {
        #region Fields
        /// <summary>
        /// Pad snapshots from the latest and the previous update, compared so a D-pad press or
        /// stick movement counts once rather than every frame it is held.
        /// </summary>
        GamePadState currentGamePadState;
        GamePadState previousGamePadState;

        /// <summary>
        /// Index into Entries, kept between 0 and Entries.Length - 1 by the wrap checks in Update.
        /// </summary>
        protected int selected;
        /// <summary>
        /// Angle in degrees, advanced 15 per Draw to sway the cursor.
        /// </summary>
        int cursorOffset;
        public bool leaveMenu;
        /// <summary>
        /// Counts up by 7 per update while leaving and is also the downward pixel offset used in
        /// Draw.
        /// </summary>
        public int exitChangeTimer;
        public bool startGame;

        public bool drawCursor =  true;
        public bool enterMenu = true;
        /// <summary>
        /// Starts at 500 and drops 7 per update, so the slide-in takes 72 updates (7 × 72 = 504)
        /// before it is clamped to 0.
        /// </summary>
        public int enterChangeTimer = 500;

        protected Texture2D texture;
        protected Texture2D arrowTexture;

        /// <summary>
        /// Size of the generated backdrop texture.
        /// </summary>
        protected Point menuSize = new Point(1280,720);

        /// <summary>
        /// Update reads Entries.Length to wrap the selection, so a subclass has to assign entries
        /// before the first update; Draw skips items while this is null.
        /// </summary>
        public string[] Entries;

        #endregion

        #region Initialization
        public BaseMenuState(Game game)
            : base(game)
        {
        }
        #endregion

        #region Updates
        protected abstract void CancelMenu();
        /// <summary>
        /// Called with the highlighted index when the controlling player presses A or Space.
        /// </summary>
        public abstract void MenuSelected(PlayerIndex playerIndex, int selected);

        public override void Update(GameTime gameTime)
        {
            PlayerIndex playerIndex;

            if (enterMenu)
            {
                enterChangeTimer -= 7;
                if (enterChangeTimer <= 0)
                {
                    enterMenu = false;
                    enterChangeTimer = 0;
                }
            }

            if (leaveMenu)
            {

                exitChangeTimer += 7;
                // At 7 per update the exit slide reaches 500 after 72 updates; startGame is then
                // acted on later in this same Update call.
                if (exitChangeTimer >= 500)
                {
                    leaveMenu = false;
                    startGame = true;
                    exitChangeTimer = 550;

                }
            }

            // Switches to the playing state for the controlling player and starts it. Resetting
            // the exit timer returns the menu offsets to zero.
            if (startGame)
            {
                GameManager.ChangeState(OurGame.PlayingState.Value, PlayerIndexInControl);
                OurGame.PlayingState.StartGame();

                exitChangeTimer = 0;
                startGame = false;
            }

            // The keyboard uses WasKeyPressed, and the pad needs a press edge: D-pad released to
            // pressed, or the stick crossing from 0 or below to above 0. Holding the stick
            // therefore moves only one step.
            if (Input.KeyboardState.WasKeyPressed(Keys.Up) ||
                (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released) ||
                (currentGamePadState.ThumbSticks.Left.Y > 0 && previousGamePadState.ThumbSticks.Left.Y <= 0))
            {
                OurGame.sound.Play("gun_mono");
                selected--;
            }

            if (Input.KeyboardState.WasKeyPressed(Keys.Down) ||
                (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released) ||
                (currentGamePadState.ThumbSticks.Left.Y < 0 && previousGamePadState.ThumbSticks.Left.Y >= 0))
            {
                OurGame.sound.Play("gun_mono");
                selected++;
            }

            // With three entries, Up from 0 gives -1, which wraps to 2, and Down from 2 gives 3,
            // which wraps to 0.
            if (selected < 0)
            {
                //we want to go to the end and go up.
                selected = Entries.Length - 1;
            }

            if (selected == Entries.Length)
            {
                //back to the top
                selected = 0;
            }

            // Plays the confirm sound unless a start is already pending, records which pad
            // confirmed as the controlling player, then hands the index to the subclass.
            if (Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.Space, out playerIndex))
            {
                if (!startGame)
                {
                    OurGame.sound.Play("fletcher_02");
                }
                PlayerIndexInControl = playerIndex;
                MenuSelected(playerIndex, selected);
            }

            // The shift happens after the edge checks above, so the next update compares against
            // this frame; the pad read is the one at the index WasPressed returned.
            previousGamePadState = currentGamePadState;
            currentGamePadState = Input.GamePads[(int)playerIndex];

            // Make sure we call the base version of this function at the end of this loop.
            base.Update(gameTime);
        }

        #endregion

        #region Drawing

        public override void Draw(GameTime gameTime)
        {
            //Draw the little box in the first state to show clear menu items.
            Vector2 position = new Vector2((GraphicsDevice.Viewport.Width - texture.Width) / 2,
                                       (GraphicsDevice.Viewport.Height - texture.Height) / 2);
            // Anchor for the first item, 480 by 225 pixels inside the centred backdrop; the cursor
            // anchor below uses 370 by 218, which places it to the left of the items.
            Vector2 menuOffset = new Vector2(position.X + 480, position.Y + 225);

            OurGame.SpriteBatch.Begin();
                OurGame.SpriteBatch.Draw(texture, position, Color.White);


            // repeated from playingState so might as well just move it to the next statee, especially since we don't want or really need this text to be shown in the game. Ok but what about the occistional repeated stuff well we can just move it t the next state yep.. == wrong we want to keep and update it so simply draw this after.. this is why we have layers!
            if (leaveMenu == false)
            {
                // Text is drawn twice, black 2 pixels up and left and then coloured, to give a
                // shadow. Its Y of 50 - enterChangeTimer begins at -450 and slides down to 50 as
                // the timer falls.
                OurGame.SpriteBatch.DrawString(
                       OurGame.bigShlopFont,
                       "Alien Hunter",
                       new Vector2(348, (50 - enterChangeTimer) - 2),
                       Color.Black
                   );

                OurGame.SpriteBatch.DrawString(
                    OurGame.bigShlopFont,
                    "Alien Hunter",
                    new Vector2(350, 50 - enterChangeTimer),
                    Color.LimeGreen
                );
            }
            else
            {
                //leave menu
                //draw the menu box!
                string text = "Abduction in Progress";
                // Centres the text: half the viewport width minus half the measured string width.
                int width = (int)(GraphicsDevice.Viewport.Width / 2f - OurGame.bigShlopFont.MeasureString(text).X / 2);
                OurGame.SpriteBatch.DrawString(
                    OurGame.bigShlopFont,
                    text,
                    new Vector2(width - 2, (50 - enterChangeTimer) - 2),
                    Color.Black
                );

                OurGame.SpriteBatch.DrawString(
                    OurGame.bigShlopFont,
                    text,
                    new Vector2(width, (50 - enterChangeTimer)),
                    Color.LimeGreen
                );

                // Loading appears only in the last part of the exit slide, once the timer passes
                // 490.
                if (exitChangeTimer > 490)
                {
                    int width2 = (int)(GraphicsDevice.Viewport.Width / 2f - OurGame.bigShlopFont.MeasureString("Loading...").X / 2);
                    int height2 = (int)(GraphicsDevice.Viewport.Height / 2f - OurGame.bigShlopFont.MeasureString("Loading...").Y / 2);

                    OurGame.SpriteBatch.DrawString(
                        OurGame.bigShlopFont,
                        "Loading...",
                        new Vector2(width2 - 2, height2 - 2),
                        Color.Black
                    );

                    OurGame.SpriteBatch.DrawString(
                        OurGame.bigShlopFont,
                        "Loading...",
                        new Vector2(width2, height2),
                        Color.LimeGreen
                    );
                }
            }

                if (Entries != null)
                {
                    for (int i = 0; i < Entries.Length; i++)
                    {
                        // The offset is added on every pass, so it accumulates: item i moves by (i
                        // + 1) times the timers. With enterChangeTimer at 100, item 0 is shifted
                        // 100 pixels left and item 2 is shifted 300.
                        menuOffset += new Vector2(-enterChangeTimer, exitChangeTimer);
                        DrawMenuItem(gameTime, ref menuOffset, i, Entries[i]);
                    }
                }

                // Cursor X sways up to 5 pixels either side through sin(cursorOffset), a full
                // cycle every 24 draws at 15 degrees each. Y steps 38 pixels per selected index.
                menuOffset.X = position.X + 370 + (int)(5 * (Math.Sin(MathHelper.ToRadians(cursorOffset += 15))));
                menuOffset.Y = position.Y + 218 + (selected * 38);
                // The cursor receives a single timer offset, unlike the accumulated item offsets.
                menuOffset += new Vector2(-enterChangeTimer, exitChangeTimer);
                OurGame.SpriteBatch.Draw(arrowTexture, new Vector2(menuOffset.X, menuOffset.Y), Color.White);

                // Post-decrement means a value of N shows the message for N more draws.
                if (OurGame.menuMessageDisplay-- > 0)
                {
                    Vector2 temp = OurGame.shlopFont.MeasureString(OurGame.menuMessage);
                    OurGame.SpriteBatch.DrawString(OurGame.shlopFont, OurGame.menuMessage, new Vector2(GraphicsDevice.Viewport.Width / 2 - temp.X / 2, 625), OurGame.menuMessageColor);
                }
            OurGame.SpriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws one entry with a dark slate grey shadow 2 pixels to the left, vertically centred
        /// on position through a half line-spacing origin. It then moves position down by the line
        /// spacing plus 18 so the caller's next item lands below.
        /// </summary>
        protected void DrawMenuItem(GameTime gameTime, ref Vector2 position, int i, string text)
        {
            Color color = Color.White;
            Vector2 origin = new Vector2(0, OurGame.shlopFont.LineSpacing / 2);
            Vector2 drawPos = new Vector2(position.X - 2, position.Y);
            if (text == null)
                text = "";
            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, text, drawPos, Color.DarkSlateGray, 0,
                origin, 1, SpriteEffects.None, 0);
            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, text, position, color, 0,
                origin, 1, SpriteEffects.None, 0);
            position.Y += OurGame.shlopFont.LineSpacing + 18;
        }

        protected override void LoadContent()
        {
            arrowTexture = Content.Load<Texture2D>(@"Textures\RevolverIcon");

            // Only builds a fallback when no texture is set yet: a 1280×720 texture filled pixel
            // by pixel with opaque black.
            if (texture == null)
            {
                texture = new Texture2D(GraphicsDevice, menuSize.X, menuSize.Y, false, SurfaceFormat.Color);
                uint[] data = new uint[menuSize.X * menuSize.Y];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = new Color(0.0f, 0.0f, 0.0f, 1.0f).PackedValue;
                }
                texture.SetData(data);
            }

            base.LoadContent();
        }
        #endregion
    }
}
