/*
 * Runs the main menu. Each Update keeps the menu music looping, applies the volume settings, picks
 * the trial or full entry list from Guide.IsTrialMode, and turns B or Escape into a selection.
 * MenuSelected routes each selection, by its position in the current list, to a trial or non-trial
 * switch that starts play, pushes a screen over the menu, or returns to the title intro. When the
 * menu becomes current, StateChanged sets the enter flags and each signed-in gamer's presence;
 * while other states sit above it, it stays visible.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace ZombieHunter
{
    /// <summary>
    /// Menu used to giuide the player in the game
    /// </summary>
    public sealed class StartMenuState : BaseMenuState, IStartMenuState
    {
        #region Fields
        private static readonly string[] exitReturnButtons = new[] { "Exit to Dashboard.", "Return to Game" };
        private static readonly string[] marketYesNoButtons = new[] { "Take me to marketplace", "Exit to title screen" };

        //Menu entries to be displayed if trial mode is not active.
        string[] nonTrialEntries = new string[] { "Play", "High Scores", "Controls", "Story / How To Play", "Other Games",
                                                  "Exit to Title Screen"};
        //Menu entries to be displayed if trial mode is active.
        string[] trialEntries = new string[] { "Play", "High Scores", "Controls", "Story / How To Play", "Purchase Full Game",
                "Other Games", "Exit to Title Screen" };
        
        #endregion

        #region Constructor
        /// <summary>
        /// The non-trial list is only a starting value, since Update replaces Entries on every
        /// call.
        /// </summary>
        public StartMenuState(Game game)
            : base(game)
        {
            //add menu state to the game services
            game.Services.AddService(typeof(IStartMenuState), this);

            //initialise menu with non trial entries
            Entries = nonTrialEntries;

        }
        #endregion

        #region Load/Unload methods
        protected override void LoadContent()
        {
            //load the menu background texture
            texture = Content.Load<Texture2D>(@"Textures\MainMenu");

            base.LoadContent();
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime)
        {
            // Restarting "ZombieMarch" whenever it has stopped keeps it looping while the menu is
            // updating.
            if(!OurGame.sound.IsPlaying("ZombieMarch"))
                OurGame.sound.Play("ZombieMarch");
            // Volume settings are divided by 10, so a musicVolume of 7 sets the Music category to
            // 0.7.
            OurGame.sound.SetVolume("Music", (OurGame.musicVolume / 10.0f));
            // Entries is reassigned below on every Update, so the list follows any change in trial
            // status at once.
            OurGame.sound.SetVolume("Default", (OurGame.sfxVolume / 10.0f));
            //update menu entries depending on trial mode
            if (Guide.IsTrialMode)
                Entries = trialEntries;
            else
                Entries = nonTrialEntries;

            //pick the appropriate menu switch depending on trial mode
            if (Guide.IsTrialMode)
            {
                PlayerIndex buttonPlayer;
                // B or Escape selects index 8 here and index 7 below, both past the last entry of
                // their lists, so the switches reach their default case.
                if (Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.Escape, out buttonPlayer))
                    MenuSelected(buttonPlayer, 8);
            }
            else
            {
                PlayerIndex buttonPlayer;
                if (Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.Escape, out buttonPlayer))
                    MenuSelected(buttonPlayer, 7);
            }

            base.Update(gameTime);
        }

        public override void  MenuSelected(PlayerIndex playerIndex, int selected)
        {
            // The selecting player takes control before the switch runs, so states pushed from it
            // receive that player.
            PlayerIndexInControl = playerIndex;
	
	    if (Guide.IsTrialMode)
            {
                TrialMenuSwitch(playerIndex, selected);
            }
            else
            {
                NonTrialMenuSwitch(playerIndex, selected);
            }
        }

        private void NonTrialMenuSwitch(PlayerIndex playerIndex, int selected)
        {
            switch (selected)
            {
                // Case numbers match the positions in nonTrialEntries, from 0 for Play through 5
                // for Exit to Title Screen.
                case 0:
                    // Play makes the selecting player the controlling player and camera owner,
                    // then leaves through the inherited exitChangeTimer and leaveMenu fields
                    // instead of changing state here.
                    OurGame.controllingPlayer = playerIndex;
                    OurGame.Camera.PlayerIndex = playerIndex;
                    if(OurGame.sound.IsPlaying("fletcher_02"))
                        OurGame.sound.Stop("fletcher_02");
                    OurGame.sound.Play("SinisterLaugh1");
		    exitChangeTimer = 0;
		    leaveMenu = true;
                    break;
                case 1:
                    // Trial mode is read again at this point, so the push happens only while the
                    // game is not in trial.
                    if (!Guide.IsTrialMode)
                    {
                        GameManager.PushState(OurGame.HighScoresState.Value, PlayerIndexInControl);
                        OurGame.HighScoresState.AlwaysDisplay = true;
                    }
                    else
                    {
                        OurGame.menuMessage = "High Scores not available in Trial Mode.";
                        OurGame.menuMessageDisplay = 240;
                    }
                    break;
                case 2:
                    GameManager.PushState(OurGame.ControlScreenState.Value, PlayerIndexInControl);
                    break;
                case 3:
                    GameManager.PushState(OurGame.CreditsState.Value, PlayerIndexInControl);
                    break;
		case 4:
		    GameManager.PushState(OurGame.CommercialState.Value, PlayerIndexInControl);
		    break;
                case 5:
                    // ChangeState is used rather than PushState, so the title intro replaces the
                    // menu instead of sitting above it.
                    GameManager.ChangeState(OurGame.TitleIntroState.Value, playerIndex);
                    break;
                default:
                    break;
            }
        }

        private void TrialMenuSwitch(PlayerIndex playerIndex, int selected)
        {
            switch (selected)
            {
                // Case numbers match trialEntries, which adds Purchase Full Game at 4 and moves
                // the last two entries down by one.
                case 0:
                    // -1 means the current controllingPlayer has no signed-in profile; this check
                    // reads the old controlling player, before the else branch replaces it.
                    if (OurGame.gamerIndex[(int)OurGame.controllingPlayer] == -1)
                    {
                        if (!Guide.IsVisible)
                        {
                            // Opens the sign-in panel with four panes and allows local as well as
                            // online profiles, leaving the menu where it is.
                            Guide.ShowSignIn(4, false);
                            break;
                        }
                        else
                        {
                            OurGame.menuMessage = "You must sign in to play.";
                            OurGame.menuMessageDisplay = 240;
                        }
                    }
                    else
                    {
                        // Follows the same start-of-play steps as the full version, except that
                        // "fletcher_02" is not stopped.
                        OurGame.controllingPlayer = playerIndex;
                        OurGame.Camera.PlayerIndex = playerIndex;
                        OurGame.sound.Play("SinisterLaugh1");
			exitChangeTimer = 0;
                        leaveMenu = true;
                        break;
                    }
                    break;
                case 1:
                    if (!Guide.IsTrialMode)
                    {
                        GameManager.PushState(OurGame.HighScoresState.Value, PlayerIndexInControl);
                        OurGame.HighScoresState.AlwaysDisplay = true;
                    }
                    else
                    {
                        OurGame.menuMessage = "High Scores not available in Trial Mode.";
                        OurGame.menuMessageDisplay = 240;
                    }
                    break;
                case 2:
                    GameManager.PushState(OurGame.ControlScreenState.Value, PlayerIndexInControl);
                    break;
                case 3:
                    GameManager.PushState(OurGame.CreditsState.Value, PlayerIndexInControl);
                    break;
                case 4:
                    // Only the trial list has a purchase entry, which pushes the buy screen over
                    // the menu.
                    GameManager.PushState(OurGame.BuyScreenState.Value, PlayerIndexInControl);
                    break;
		case 5:
		    GameManager.PushState(OurGame.CommercialState.Value, PlayerIndexInControl);
		    break;
                case 6:
                    GameManager.ChangeState(OurGame.TitleIntroState.Value, playerIndex);
                    break;
                default:
                    break;
            }
        }

        protected override void CancelMenu()
        {
            // Cancelling passes null, so no player is named for the title intro.
            GameManager.ChangeState(OurGame.TitleIntroState.Value, null);
        }
        #endregion
       
        #region State Management Methods
        /// <summary>
        /// Invoked anytime the current game state changes.  Set visibility based
        /// on whether this menu screen is current or not.
        /// </summary>
        protected override void StateChanged(object sender, EventArgs e)
        {
            // Base handling runs first, before this menu's own visibility and entry setup.
            base.StateChanged(sender, e);

            if (GameManager.State != Value)
            {
                // While another state is current, the menu is kept visible.
                Visible = true;
            }
	    else
	    {
        	// On becoming current, setting enterMenu and an enterChangeTimer of 500 starts the
        	// inherited entry transition.
        	enterMenu = true;
		enterChangeTimer = 500;
                foreach(SignedInGamer g in Gamer.SignedInGamers)
                {
                    // Presence is set to StartMenu when PlayingState is among the GameManager's
                    // states, and to InTitleIntro otherwise.
                    if(GameManager.ContainsState(OurGame.PlayingState.Value))
                        g.Presence.PresenceMode = GamerPresenceMode.StartMenu;
                    else
                        g.Presence.PresenceMode = GamerPresenceMode.InTitleIntro;
                }
	    }
        }
        #endregion
    }
}
