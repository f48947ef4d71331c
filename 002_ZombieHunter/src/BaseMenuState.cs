/*
 * Runs a full-screen menu that slides in, lets the player move a revolver cursor through Entries
 * with keyboard or game pad, and hands the chosen index to the subclass through MenuSelected.
 * Update counts enterChangeTimer down from 500 to 0. Once a subclass sets leaveMenu, it counts
 * exitChangeTimer up to 500 and then switches to the playing state and starts the game. Draw reads
 * those same two timers to push the title up and the entries left while entering, and the entries
 * down while leaving, so the animation and the timers share one clock. LoadContent must run before
 * Draw, which reads both textures.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

#endregion

namespace ZombieHunter
{
    /// <summary>
    /// A game menu state that works simalarly to the 
    /// MessageBoxScreen class in the Starter Kit, 
    /// each inheriting class will be responsible 
    /// for what they do when each menu item is chosen.
    /// </summary>
    public abstract class BaseMenuState : BaseGameState, IStartMenuState
    {
        /// <summary>
        /// The edge tests in Update compare these two readings; both are captured at the end of
        /// Update, so a press is seen one update after it was read.
        /// </summary>
        private GamePadState currentGamePadState;
        private GamePadState previousGamePadState;
        public bool drawCursor = true;
        /// <summary>
        /// Index into Entries of the highlighted item; Update wraps it at both ends and Draw places
        /// the cursor row from it.
        /// </summary>
        protected int selected = 0;
        /// <summary>
        /// Degrees, advanced by 15 on every Draw, so the sine sway of the arrow repeats every 24
        /// draws.
        /// </summary>
        private int cursorOffset = 0;// to animate the cursor
        public bool leaveMenu = false;
        /// <summary>
        /// Rises by 7 per update while leaveMenu is set; Draw adds it to the Y of each entry and
        /// the cursor so the list drops away.
        /// </summary>
        public int exitChangeTimer = 0;
        public bool enterMenu = true;
        /// <summary>
        /// Falls by 7 each update from 500 and reaches 0 on the 72nd (72 × 7 = 504), where it is
        /// clamped; while above 0 it holds the title and entries off screen.
        /// </summary>
        public int enterChangeTimer = 500;
        /// <summary>
        /// Set by Update once the exit animation finishes; the same update then changes state and
        /// clears it.
        /// </summary>
        public bool startGame = false;
        protected Point menuSize = new Point(1280, 720);

        protected Texture2D texture;
        protected Texture2D arrowTexture;

        public String[] Entries;

        public BaseMenuState(Game game)
            : base(game) { }

        /// <summary>
        /// Subclasses decide how the menu is backed out of.
        /// </summary>
        protected abstract void CancelMenu();

        /// <summary>
        /// Called with the highlighted index whenever A or Enter is pressed; setting leaveMenu from
        /// here starts the exit animation that ends in the playing state.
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
                if (exitChangeTimer >= 500)
                {
                    leaveMenu = false;
                    startGame = true;
                    // The startGame block below runs in this same update, changes state and sets
                    // this back to 0.
                    exitChangeTimer = 550;
                }
            }

            if (startGame)
            {
                // Hands control to the playing state for the player who made the last selection,
                // then starts its game.
                GameManager.ChangeState(OurGame.PlayingState.Value, PlayerIndexInControl);
                OurGame.PlayingState.StartGame();
                exitChangeTimer = 0;
                startGame = false;
            }

            // Up comes from a fresh key press, a D-pad press edge, or the left stick crossing from
            // zero or below to above zero, so holding the stick moves the cursor only once.
            if (Input.KeyboardState.WasKeyPressed(Keys.Up) || (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released) || (currentGamePadState.ThumbSticks.Left.Y > 0 && previousGamePadState.ThumbSticks.Left.Y <= 0))
            {
                OurGame.sound.Play("gun_mono");
                selected--;
            }

            if (Input.KeyboardState.WasKeyPressed(Keys.Down) || (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released) || (currentGamePadState.ThumbSticks.Left.Y < 0 && previousGamePadState.ThumbSticks.Left.Y >= 0))
            {
                OurGame.sound.Play("gun_mono");
                selected++;
            }

            // Wraps the cursor: with three entries, Up from 0 gives -1 and becomes 2, and Down
            // from 2 gives 3 and becomes 0. Entries must be set before Update runs, since its
            // Length is read here.
            if (selected < 0)
            {
                selected = Entries.Length - 1;
            }

            if (selected == Entries.Length)
            {
                selected = 0;
            }

            if (Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.Enter, out playerIndex))
            {
                if (!startGame)
                {
                    OurGame.sound.Play("fletcher_02");
                }
                // The pressing player becomes the player in control before MenuSelected runs, so
                // the subclass and the later state change both see that index.
                base.PlayerIndexInControl = playerIndex;
                MenuSelected(playerIndex, selected);
            }

            // Readings are shifted only after all checks; playerIndex here is the one filled by
            // WasPressed.
            previousGamePadState = currentGamePadState;
            currentGamePadState = Input.GamePads[(int)playerIndex];

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Centres the background on the viewport; entries and cursor are then placed relative
            // to this point.
            Viewport viewport = GraphicsDevice.Viewport;
            Vector2 position = new Vector2(
                (viewport.Width - texture.Width) / 2,
                (viewport.Height - texture.Height) / 2);

            Vector2 menuOffset = new Vector2(position.X + 480, position.Y + 225);

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(texture, position, Color.White);

            if (!leaveMenu)
            {
                // The title's Y is 50 minus enterChangeTimer, so it starts 450 pixels above the
                // screen and drops to 50; the black copy 2 pixels up and left is its shadow.
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Zombie Hunter", new Vector2(398, 50 - enterChangeTimer - 2), Color.Black);
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Zombie Hunter", new Vector2(400, 50 - enterChangeTimer), Color.Red);
            }
            else
            {
                // Centres the text by subtracting half its measured width from the middle of the
                // viewport.
                int titleXOffset = (int)(OurGame.GraphicsDevice.Viewport.Width / 2f - OurGame.bigShlopFont.MeasureString("Entering Bunker").X / 2f);
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Entering Bunker", new Vector2(titleXOffset - 2, 50 - enterChangeTimer - 2), Color.Black);
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Entering Bunker", new Vector2(titleXOffset, 50 - enterChangeTimer), Color.Red);

                // With steps of 7 the timer first exceeds 490 at 497, one step before it reaches
                // 500 and the state changes, so Loading appears on the final draws of the exit.
                if (exitChangeTimer > 490)
                {
                    int xOffset = (int)(OurGame.GraphicsDevice.Viewport.Width / 2f - OurGame.bigShlopFont.MeasureString("Loading...").X / 2f);
                    int yOffset = (int)(OurGame.GraphicsDevice.Viewport.Height / 2f - OurGame.bigShlopFont.MeasureString("Loading...").Y / 2f);
                    
                    OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Loading...", new Vector2(xOffset - 2, yOffset - 2), Color.Black);
                    OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Loading...", new Vector2(xOffset, yOffset), Color.LimeGreen);
                }
            }


            // Draw the items in the menu
            if (Entries != null)
            {
                for (int i = 0; i < Entries.Length; i++)
                {
                    // The shift accumulates, so entry i moves by (i + 1) times the timers: with
                    // enterChangeTimer at 70 the first entry sits 70 pixels left and the second
                    // 140, a staggered slide. DrawMenuItem also moves Y down one line.
                    menuOffset += new Vector2(-enterChangeTimer, exitChangeTimer);
                    DrawMenuItem(gameTime, ref menuOffset, i, Entries[i]);
                }
            }

            // Draw cursor
            menuOffset.X = position.X + 370 + (int)(5 * Math.Sin(MathHelper.ToRadians(cursorOffset += 15)));
            // Rows are 43 pixels apart here while entries advance by the font's LineSpacing, so
            // the arrow lines up with its entry only while those two agree.
            menuOffset.Y = position.Y + 220 + selected * 43;
            menuOffset += new Vector2(-enterChangeTimer, exitChangeTimer);
            OurGame.SpriteBatch.Draw(arrowTexture, new Vector2(menuOffset.X, menuOffset.Y), Color.White);


            // The post-decrement counts the message timer down once per draw and the text shows
            // while the old value was positive, so a value of 240 keeps it up for 240 draws.
            if (OurGame.menuMessageDisplay-- > 0)
            {
                Vector2 fontSize = OurGame.shlopFont.MeasureString(OurGame.menuMessage);
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, OurGame.menuMessage, new Vector2(GraphicsDevice.Viewport.Width / 2 - fontSize.X / 2, 625), OurGame.menuMessageColor);
            }
            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draw a menu entry.
        /// </summary>
        protected void DrawMenuItem(GameTime gameTime, ref Vector2 position, int i, string text)
        {
            Color color = Color.White;

            // Draw text, centered on the middle of each line.
            Vector2 origin = new Vector2(0, OurGame.shlopFont.LineSpacing / 2);
            // The shadow is moved 2 pixels left only, not up.
            Vector2 posShadow = new Vector2(position.X - 2, position.Y);

            // A null entry is drawn as an empty string.
            if (text == null)
            {
                text = "";
            }

            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, text, posShadow, Color.DarkSlateGray, 0, origin, 1, SpriteEffects.None, 0f);
            OurGame.SpriteBatch.DrawString(OurGame.shlopFont, text, position, color, 0, origin, 1, SpriteEffects.None, 0f);

            // Position is passed by ref, so the caller's running offset moves down one line per
            // entry.
            position.Y += OurGame.shlopFont.LineSpacing;
        }

        protected override void LoadContent()
        {
            arrowTexture = Content.Load<Texture2D>("Textures\\RevolverIcon");

            // A subclass may assign texture before this runs; otherwise an opaque black background
            // of menuSize, 1280 by 720, is built pixel by pixel.
            if (texture == null)
            {
                texture = new Texture2D(GraphicsDevice, menuSize.X, menuSize.Y, false, SurfaceFormat.Color);
                uint[] data = new uint[menuSize.X * menuSize.Y];
                for (int i = 0; i < data.Length; i++)
                    data[i] = new Color(0f, 0f, 0f, 1f).PackedValue;
                texture.SetData(data);
            }

            base.LoadContent();
        }
    }
}
