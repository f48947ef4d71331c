/*
 * Runs the in-game pause menu, a cursor over six entries. The entries resume, toggle auto reload,
 * flip the Y axis, step the music or effects volume, or ask to quit to the start menu. Update
 * first mutes music and skips input while the system Guide is open. Otherwise it acts on A or
 * Enter for the selected index, moves the cursor on key, D-pad or stick edges, wraps the cursor,
 * and pops on B. Settings are written straight into fields on the game object. Draw covers the
 * screen with a texture, lists the entries with the selected one pulsing in yellow, and shows the
 * current value for entries 1 to 4.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace ZombieHunter
{
    // A game state paused screen.
    public sealed class PausedState : BaseGameState, IPausedState
    {
        /// <summary>
        /// Angle in degrees fed to the pulse sine. It grows by 10 on every Draw.
        /// </summary>
        private int scaleValue = 0;
        /// <summary>
        /// Index into menuSelections. Update and Draw test fixed numbers against it, so reordering
        /// the array changes what each entry does.
        /// </summary>
        private int selected = 0;
        

        private Texture2D texture;

        /// <summary>
        /// Pad states from this frame and the previous one, compared so that D-pad presses and
        /// stick movements count only on the frame they begin.
        /// </summary>
        private GamePadState currentGamePadState;
        private GamePadState previousGamePadState;

        string[] menuSelections = new string[] { "Resume", "Auto Reload", "Invert Y-Axis", "Music Lvl", "SFX LVL", "Exit" };

        public PausedState(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IPausedState), this);
        }


        public override void Update(GameTime gameTime)
        {

            // While the Guide is up, for example during the exit message box, music is muted and
            // menu input is ignored. base.Update still runs.
            if (Guide.IsVisible)
            {
                OurGame.sound.SetVolume("Music", 0f);
                base.Update(gameTime);
                return;
            }
            else
            {
                // Otherwise the music volume is restored every frame from musicVolume on a 0-10
                // scale, so a setting of 7 gives 0.7.
                OurGame.sound.SetVolume("Music", OurGame.musicVolume/10f);
            }
            PlayerIndex controllingPlayer;

            // Act on the selected entry when A or Enter is pressed.
            if (Input.WasPressed(base.PlayerIndexInControl, Buttons.A, Keys.Enter,
                                        out controllingPlayer))
            {

                if (selected == 5 && !Guide.IsVisible)
                {
                    // make the callback delegate to handle the message box result
                    AsyncCallback resultCallback = delegate(IAsyncResult result)
                    {
                        // get the selected index from the result
                        int? returnValue = Guide.EndShowMessageBox(result);
                        // Index 0 is the first button, Exit. Choosing Return, or dismissing the
                        // box so that no value comes back, leaves the game paused.
                        if (returnValue.HasValue && returnValue.Value == 0)
                        {
                            // Stops every playing sound before leaving for the start menu.
                            OurGame.sound.StopAll();
                            GameManager.ChangeState(OurGame.StartMenuState.Value, base.PlayerIndexInControl);
                        }

                    };

                    // The box is asynchronous: Update keeps running behind it, and the state
                    // change happens later inside the callback. Focus starts on button 0, Exit.
                    Guide.BeginShowMessageBox(controllingPlayer,
                        "Leave the game?",
                        "If you exit the game, you will be returned to the main menu.  ",
                        exitGameButtons,
                        0, MessageBoxIcon.Warning, resultCallback,
                        null);

                }


                if (selected == 0)
                {
                    GameManager.PopState();
                }

                if (selected == 1)
                {
                    OurGame.autoReload = !OurGame.autoReload;
                    OurGame.sound.Play("fletcher_02");
                }

                if (selected == 2)
                {
                    // invertYAxis holds 1 or -1, so multiplying by -1 flips it. The camera
                    // receives the same value, and invertYSet records that the player chose it.
                    OurGame.invertYAxis *= -1;
                    OurGame.Camera.InvertY = OurGame.invertYAxis;
                    OurGame.invertYSet = true;
                    OurGame.sound.Play("fletcher_02");
                }
                if (selected == 3)
                {
                    // Cycles through 0 to 10 and then wraps (10 becomes 11, which becomes 0), so
                    // one press past full volume mutes the music.
                    OurGame.musicVolume++;
                    if (OurGame.musicVolume > 10)
                        OurGame.musicVolume = 0;

                    OurGame.sound.SetVolume("Music", OurGame.musicVolume / 10f);
                }
                if (selected == 4)
                {
                    OurGame.sfxVolume++;
                    if (OurGame.sfxVolume > 10)
                        OurGame.sfxVolume = 0;

                    // Effects use the Default category. A sample sound plays straight away so the
                    // new level can be heard.
                    OurGame.sound.SetVolume("Default", OurGame.sfxVolume / 10f);
                    OurGame.sound.Play("fletcher_02");
                }
               
            }

            // Move to the previous entry in the menu.
            if (Input.KeyboardState.WasKeyPressed(Keys.Up) ||
                (currentGamePadState.DPad.Up == ButtonState.Pressed &&
                    previousGamePadState.DPad.Up == ButtonState.Released) ||
                (currentGamePadState.ThumbSticks.Left.Y > 0.25f &&
                    previousGamePadState.ThumbSticks.Left.Y <= 0.25f))
            {
                // Up and Down react only to an edge: a key press, a D-pad press that starts this
                // frame, or the stick crossing 0.25 from the inside. Holding one therefore moves
                // the cursor by a single step.
                selected--;
                OurGame.sound.Play("gun_mono");
            }

            // Move to the next entry in the menu.
            if (Input.KeyboardState.WasKeyPressed(Keys.Down) ||
                (currentGamePadState.DPad.Down == ButtonState.Pressed &&
                    previousGamePadState.DPad.Down == ButtonState.Released) ||
                (currentGamePadState.ThumbSticks.Left.Y < -0.25f &&
                    previousGamePadState.ThumbSticks.Left.Y >= -0.25f))
            {
                selected++;
                OurGame.sound.Play("gun_mono");
            }

            // Wraps the cursor: moving above the first entry lands on Exit (5), and moving below
            // Exit lands on Resume (0).
            if (selected < 0)
            {
                selected = (menuSelections.Length - 1);
            }

            if (selected == menuSelections.Length)
            {
                selected = 0;
            }

            // Allow the user to leave the pause screen by pressing B.
            if (Input.WasPressed(base.PlayerIndexInControl, Buttons.B,
                                         Keys.B, out controllingPlayer))
            {
                GameManager.PopState();
            }
            // The states are shifted after the checks above. The new current state comes from the
            // pad reported by the B check's out parameter.
            previousGamePadState = currentGamePadState;

            currentGamePadState = Input.GamePads[(int)controllingPlayer];
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {

            Vector2 size = new Vector2(base.GraphicsDevice.Viewport.Width,
                                       base.GraphicsDevice.Viewport.Height);

            // The layout is anchored on the measured size of "Resume" centred on the screen. The
            // title sits 180 pixels left and 230 up from there, and the entries start 80 left and
            // 80 up, each 40 pixels below the last.
            Vector2 textSize = OurGame.shlopFont.MeasureString("Resume");
            Vector2 position = (size - textSize) / 2;
            Vector2 titleLocation = position;
            titleLocation.X += -180;
            titleLocation.Y += -230;

            position.X += -80;
            position.Y += -80;

            // The scale swings between 1.05 and 1.45 as the angle rises by 10 degrees per Draw,
            // completing a cycle every 36 frames. The += runs inside the call, so the field
            // advances on each Draw.
            float pulsate = (float)(1.25 + .2
                    * Math.Sin(MathHelper.ToRadians(scaleValue += 10)));

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(texture, Vector2.Zero, Color.White);
            
            OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont,"pause menu",titleLocation,Color.White);

            for (int i = 0; i < menuSelections.Length; i++)
            {
                float scale;
                Color color;
                float depth;
                if (i == selected)
                {
                    // Pulsate the size of the selected menu entry

                    scale = pulsate;
                    color = Color.Yellow;
                    depth = 1;
                    
                }
                else
                {
                    scale = 1;
                    color = Color.Red;
                    depth = 0;
                }

                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, menuSelections[i], position, color, 0, Vector2.Zero, scale, SpriteEffects.None, depth);


                position.Y += 40;
            }

            // The value readout uses fixed pixels: the label at x 500 and the value at x 700, both
            // at y 550.
            int yPos = 550;
            int x = 700;

            // Only entries 1 to 4 have a value to show, so Resume and Exit draw no label.
            if (selected > 0 && selected < 5)
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Current Value:", new Vector2(500, yPos), Color.Yellow);


            switch (selected)
            {
                case 2:

                    string invertYString = "";

                    // Any value other than 1 or -1 prints an empty string.
                    switch (OurGame.invertYAxis)
                    {
                        case 1:
                            invertYString = "Non Inverted";
                            break;
                        case -1:
                            invertYString = "Inverted";
                            break;
                        default:
                            invertYString = "";
                            break;
                    }

                    OurGame.SpriteBatch.DrawString(OurGame.shlopFont, invertYString, new Vector2(x, yPos), Color.Yellow);
                    break;

                case 1:
                    string autoReloadString = "";
                    if (OurGame.autoReload)
                    {
                        autoReloadString = "On";
                    }
                    else
                    {
                        autoReloadString = "Off";
                    }

                    OurGame.SpriteBatch.DrawString(OurGame.shlopFont, autoReloadString, new Vector2(x, yPos), Color.Yellow);
                    break;

                case 3:

                    // Volumes are stored from 0 to 10, so multiplying by 10 gives a percentage;
                    // for example, 7 shows 70%.
                    OurGame.SpriteBatch.DrawString(OurGame.shlopFont, (OurGame.musicVolume*10) + "%", new Vector2(x, yPos), Color.Yellow);
                    break;

                case 4:


                    OurGame.SpriteBatch.DrawString(OurGame.shlopFont, (OurGame.sfxVolume*10) + "%", new Vector2(x, yPos), Color.Yellow);
                    break;


            }

            OurGame.SpriteBatch.End();
            base.Draw(gameTime);
        }

        #region Load CONTENT
        protected override void LoadContent()
        {
            texture = Content.Load<Texture2D>(@"Textures/BlackHalfAlpha");
            

            base.LoadContent();
        }
        #endregion

        /// <summary>
        /// Button captions for the exit box. The callback treats index 0, Exit, as the
        /// confirmation.
        /// </summary>
        private static readonly string[] exitGameButtons =
            {
                "Exit",
                "Return"
            };


    }
}
