/*
 * Runs the pause menu: each Update reads confirm, back and up/down input to move a selection
 * through six fixed entries and apply the chosen one, while Draw renders a dimming background, a
 * heading and the entries with the selected one pulsing. Auto reload, Y-axis inversion and the
 * music and effect volumes are written straight into fields of the shared game object, so they
 * persist after the menu closes. Resume and the B button pop this state, returning to whatever
 * lies beneath it. Confirming Exit opens a system message box whose callback switches to the start
 * menu.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// Allows game to pause, and bring up a pause menu.  Is also the object that holds the menu functionality for the pause menu.
    /// </summary>
    public sealed class PausedState : BaseGameState, IPausedState
    {
        //controls pulsing effect of background
        int scaleValue = 0;

        ///<summary>
        ///Buttons of the exit confirmation message box
        ///</summary>
        static readonly string[] exitGameButtons =
        {
            "Exit",
            "Return"
        };

        /// <summary>
        /// Update and Draw identify entries by index, so this order must match the hard-coded
        /// numbers there: 0 resume, 1 auto reload, 2 invert Y, 3 music, 4 effects, 5 exit.
        /// </summary>
        string[] menuSelections = 
        {
            "Resume",
            "Auto Reload",
            "Invert Y-Axis",
            "Music Lvl",
            "SFX LVL",
            "Exit"
        };


        //the current selection
        int selected = 0;

        /// <summary>
        /// Background loaded in LoadContent and drawn at the top-left corner at its own size
        /// beneath the menu text.
        /// </summary>
        Texture2D texture;

        /// <summary>
        /// Pad snapshots from earlier updates; the navigation checks compare them so that a held
        /// D-pad or stick moves the selection only once per press.
        /// </summary>
        GamePadState currentGamePadState;
        GamePadState previousGamePadState;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="game"></param>
        public PausedState(Game game)
            : base(game)
        {
            // Registered under IPausedState in the game's services so other code can look up this
            // instance by that interface.
            game.Services.AddService(typeof(IPausedState), this);
        }

        /// <summary>
        /// Updates paused state.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // While the guide overlay is open, music is muted and the method returns before any
            // input is read, so presses made behind the overlay do nothing.
            if (Guide.IsVisible == true)
            { //if they hit the guide button, the music is paused when visible, so shut it off too
                OurGame.sound.SetVolume("Music", 0);
                base.Update(gameTime);
                return;
            }

            // Restores the stored music level once the overlay is gone; the stored level runs 0 to
            // 10, so 7 becomes 0.7.
            OurGame.sound.SetVolume("Music", OurGame.musicVolume / 10f);

            PlayerIndex playerIndex;

            if (Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.Enter, out playerIndex))
            {
              
                if (selected == 5)
                {//exit
                    if (Guide.IsVisible == false)
                    {
                            // Button 0 of exitGameButtons is "Exit"; the callback runs when the
                            // box closes and leaves the state unchanged when "Return" is chosen or
                            // no answer is given.
                            Guide.BeginShowMessageBox(playerIndex, "Leave the game?", "If you exit the game, you will be returned to the main menu.  ",
                                             exitGameButtons, 0, MessageBoxIcon.Alert,
                                             result =>
                                             {
                                                 int? answer = Guide.EndShowMessageBox(result);

                                                 if ((answer.HasValue) && (answer.Value == 0))
                                                 {
                                                     // "Yes"  
                                                     OurGame.sound.StopAll();
                                                     GameManager.ChangeState(OurGame.StartMenuState.Value,
                                                     PlayerIndexInControl);
                                                    
                                                 }
                                             }, null);

                    }
                }

                if (selected == 0)
                { //resume
                    GameManager.PopState();
                }
                
                if (selected == 1)
                { //set auto reload
                    OurGame.autoReload = !OurGame.autoReload;
                    OurGame.sound.Play("fletcher_02");
                }
                if (selected == 2)
                { //invert y axis
                    // invertYAxis is kept as a sign, so multiplying by -1 toggles between 1 and
                    // -1; invertYSet records that the player made a choice.
                    OurGame.invertYAxis *= -1;
                  
                    OurGame.Camera.InvertY = OurGame.invertYAxis;
                    OurGame.invertYSet = true;
                    OurGame.sound.Play("fletcher_02");
                }
                if (selected == 3)
                { //music volume
                    // Cycles 0 to 10 and wraps: at 10 a press gives 11, which resets to 0 (muted),
                    // so each press adds ten percent.
                    OurGame.musicVolume++;
                    if (OurGame.musicVolume > 10)
                    { OurGame.musicVolume = 0; }
                    OurGame.sound.SetVolume("Music", OurGame.musicVolume / 10f);

                }
                if (selected == 4)
                { //sfx volume
                    OurGame.sfxVolume++;
                    if (OurGame.sfxVolume > 10)
                    { OurGame.sfxVolume = 0; }
                    // Effects use the "Default" category; the sample plays after the change so the
                    // player hears the new level.
                    OurGame.sound.SetVolume("Default", OurGame.sfxVolume / 10f);
                    OurGame.sound.Play("fletcher_02");
                }
            }

            //input

            if (Input.KeyboardState.WasKeyPressed(Keys.Up) == true ||  (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released) || (currentGamePadState.ThumbSticks.Left.Y > 0.25f && previousGamePadState.ThumbSticks.Left.Y <= 0.25f))
            {
                selected--;
                OurGame.sound.Play("gun_mono");
            }

            if (Input.KeyboardState.WasKeyPressed(Keys.Down) == true || (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released) || (currentGamePadState.ThumbSticks.Left.Y < -0.25f && previousGamePadState.ThumbSticks.Left.Y >= -0.25f))
            {
                selected++;
                OurGame.sound.Play("gun_mono");

            }
            
            // Wrap-around: moving up from Resume lands on Exit at index 5, and moving down from
            // Exit returns to Resume.
            if (selected < 0)
            {
                selected = menuSelections.Length - 1;
            }

            if (selected == menuSelections.Length)
            {
                selected = 0;
            }


            // B, or the B key, leaves the menu the same way Resume does.
            if (Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.B, out playerIndex))
            {
                GameManager.PopState();
            }

            // The snapshot is taken at the end of the update, so the D-pad and stick checks above
            // compare states read in the two preceding updates; the pad read uses the index
            // reported by the B check.
            previousGamePadState = currentGamePadState;
            currentGamePadState = (Input.GamePads[(int)playerIndex]);
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws paused state
        /// </summary>		
        public override void Draw(GameTime gameTime)
        {

            Viewport screenSize = GraphicsDevice.Viewport;
            Vector2 constraintDimensions = new Vector2(screenSize.Width, GraphicsDevice.Viewport.Height);


            Vector2 menuTextSize = OurGame.shlopFont.MeasureString(
                    menuSelections[0]);

            // Centres on the size of the first entry's text; the heading and the list are then
            // shifted up and left by fixed pixel amounts.
            Vector2 menuOrigin = (constraintDimensions - menuTextSize) / 2;
            Vector2 headOrigin = menuOrigin;
            
            headOrigin.X += -180;
            headOrigin.Y += -230;

            menuOrigin.X += -80;
            menuOrigin.Y -= 80;

            // scaleValue advances 10 degrees per draw, so the selected entry's scale swings
            // between 1.05 and 1.45 over 36 draws; at 90 degrees the sine is 1, giving 1.45.
            float menuScale = (float)(1.25 + .2 * Math.Sin(MathHelper.ToRadians(scaleValue += 10)));

            OurGame.SpriteBatch.Begin();

            OurGame.SpriteBatch.Draw(texture, Vector2.Zero, Color.White);

            OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "pause menu", headOrigin, Color.White);

            //draw the possible selections of the paused menu
            for (int x=0; x<menuSelections.Length; x++)
            {
                float scale;
                Color colorValue;
                float gotFocus;

                if (x == selected)
                {
                    scale = menuScale;
                    colorValue = Color.Yellow;
                    gotFocus = 1.0f;
                    
                }
                else
                {
                    scale = 1.0f;
                    colorValue = Color.Red;
                    gotFocus = 0.0f;
                }

                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, menuSelections[x], (menuOrigin),
                                                            colorValue, 0, Vector2.Zero, scale, SpriteEffects.None, gotFocus);
                // Entries are spaced 40 pixels apart going down from menuOrigin.
                menuOrigin.Y += 40;
            }    
                

            int valueY = 550;
            int valueX = 700;

            // Only the four setting entries, indices 1 to 4, show a current value; Resume and Exit
            // show none.
            if (selected >0 && selected < 5)
                OurGame.SpriteBatch.DrawString(OurGame.shlopFont, "Current Value:", new Vector2(350, valueY), Color.Yellow);

            switch (selected)
            {

                #region inverty

                case 2:
                    String invertYString = "";
                    // An invertYAxis of 0 shows no text.
                    switch (OurGame.invertYAxis)
                    {
                        case 1:
                            invertYString = "Non Inverted";
                            break;

                        case -1:
                            invertYString = "Inverted";
                            break;
                        case 0:
                            invertYString = "";
                            break;
                    }
                    OurGame.SpriteBatch.DrawString(OurGame.shlopFont, invertYString,
                                                    new Vector2(valueX, valueY), Color.Yellow);
                    break;
                #endregion


                #region autoreload
                case 1:
                    String autoReloadString = "";
                    if (OurGame.autoReload)
                    { autoReloadString = "On"; }

                    else
                    { autoReloadString = "Off"; }

                    OurGame.SpriteBatch.DrawString(OurGame.shlopFont, autoReloadString,
                                                    new Vector2(valueX, valueY), Color.Yellow);
                    break;
                #endregion

                #region volume
                
                case 3:
                    // The stored level times ten gives a percentage, so a level of 7 shows "70%".
                    OurGame.SpriteBatch.DrawString(OurGame.shlopFont, (OurGame.musicVolume*10)+"%",
                                                  new Vector2(valueX, valueY), Color.Yellow);
                    break;

                 case 4:
                     OurGame.SpriteBatch.DrawString(OurGame.shlopFont, (OurGame.sfxVolume*10)+"%",
                                                  new Vector2(valueX, valueY), Color.Yellow);
                    break;
                    #endregion
            

            }

            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        protected override void LoadContent()
        {
            texture = Content.Load<Texture2D>("Textures/BlackHalfAlpha");
            base.LoadContent();
        }

        private void ExitMessageBoxClosed(IAsyncResult result)
        {
            // Same handling as the callback passed to BeginShowMessageBox in Update: answer 0 is
            // the "Exit" button.
            int? answer = Guide.EndShowMessageBox(result);

            if ((answer.HasValue) && (answer.Value == 0))
            {
                // "Yes"  
                OurGame.sound.StopAll();
                GameManager.ChangeState(OurGame.StartMenuState.Value,
                                        PlayerIndexInControl);

            }
        }
    }
}
