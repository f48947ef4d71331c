/*
 * Checks each numbered job against both programs, 001 and 002, with a fresh Harness per test, so
 * every case starts at the splash screen. Tests reach a screen as a player would, with pad
 * gestures and frame counts. They then read private fields by name, or force them with Harness.Set
 * to skip long play, such as setting Health to 0 to end a game. Where the programs differ, a test
 * branches on the program string. At 1/60 s a frame, 250 frames wait a little over four seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using XELibrary;
using static StartupHook;

namespace ZombieHunter.Tests
{
    /// <summary>
    /// One test a job of ../shared/JOBS.md, for each program, through the game as it starts.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// 400 frames are about 6.7 seconds and 425 about 7.1, so the splash must still show at the
        /// first check and the title at the second; this pins the change near seven seconds.
        /// </summary>
        [Theory, InlineData("001"), InlineData("002")]
        public void Job01_SplashMovesToTitleAfterSevenSeconds(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.Frames(400);
                Assert.Equal("DevIntroState", h.TopName);
                h.Frames(25);
                Assert.Equal("TitleIntroState", h.TopName);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job02_TitleAsksBeforeExitAndStartSignsIn(string program)
        {
            using (Harness h = new Harness(program))
            {
                // Two frames and A get past the splash to the title.
                h.Frames(2);
                h.Press(ButtonA);
                string[] shown = null;
                // The answer is the index of the chosen button. 1 picks Return to Game, so the
                // game must not ask to exit; the 0 below picks Exit to Dashboard.
                Guide.messageBoxAnswer = (title, text, buttons) => { shown = buttons; return 1; };
                h.Press(ButtonBack);
                h.Frames(10);
                Assert.Equal(new[] { "Exit to Dashboard.", "Return to Game" }, shown);
                Assert.False((bool)Harness.Get(h.Game, "_shouldExit"));

                Guide.messageBoxAnswer = (title, text, buttons) => 0;
                h.Press(ButtonBack);
                h.Frames(10);
                // The harness drives frames itself, so the game keeps running after it asks to
                // exit, and the title can still take Start.
                Assert.True((bool)Harness.Get(h.Game, "_shouldExit"));

                h.Press(ButtonStart);
                Assert.Equal("StartMenuState", h.TopName);
                // Start signs in exactly one gamer, and the first element of gamerIndex is 0,
                // player one's index.
                Assert.Single(Gamer.SignedInGamers);
                Assert.Equal(0, ((int[])h.Get("gamerIndex"))[0]);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job03_StartMenuWrapsAndShowsTrialEntries(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.StartMenu();
                object menu = h.Top;
                h.Frames(1);
                string[] entries = (string[])Harness.Get(menu, "Entries");
                // In trial mode the menu has seven entries, with the purchase entry at index 4.
                Assert.Equal(7, entries.Length);
                Assert.Equal("Purchase Full Game", entries[4]);

                // -1 moves the cursor up, so from entry 0 it wraps to 6, the last; two moves down
                // then go 6, 0, 1.
                h.Flick(AxisLeftY, -1);
                Assert.Equal(6, Harness.Get(menu, "selected"));
                h.Flick(AxisLeftY, 1);
                h.Flick(AxisLeftY, 1);
                Assert.Equal(1, Harness.Get(menu, "selected"));
                // Entry 1 is High Scores. In trial mode it keeps the menu on top and sets a
                // message on the game.
                h.Press(ButtonA);
                Assert.Equal("StartMenuState", h.TopName);
                Assert.Equal("High Scores not available in Trial Mode.", h.Get("menuMessage"));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job04_PlayMovesAimsAndFires(string program)
        {
            using (Harness h = new Harness(program))
            {
                object playing = h.Play();
                Assert.Equal("PlayingState", h.TopName);
                Assert.Equal(1, Harness.Get(playing, "Level"));
                Camera camera = (Camera)h.Get("Camera");
                // With yaw 0 the view faces Vector3.Forward, negative Z. Ten frames of the left
                // stick at -1 must move the player more than 3 units down Z, and the axis is then
                // reset because Axis leaves it held.
                camera.cameraYaw = 0;

                Vector3 start = (Vector3)Harness.Get(h.Player, "Position");
                h.Axis(AxisLeftY, -1);
                h.Frames(10);
                h.Axis(AxisLeftY, 0);
                Assert.True(((Vector3)Harness.Get(h.Player, "Position")).Z < start.Z - 3);

                float yaw = camera.cameraYaw;
                // The camera turns by yaw -= stick X times SpinRate, so a flick of the right stick
                // to -1 must raise the yaw.
                h.Flick(AxisRightX, -1);
                Assert.True(camera.cameraYaw > yaw);

                // Element 0 of the weapon array is the pistol. Three frames of held trigger must
                // fire exactly one round and leave the game playing.
                object pistol = ((Array)Harness.Get(playing, "weapon")).GetValue(0);
                int clip = (int)Harness.Get(pistol, "BulletsInClip");
                h.Flick(AxisRightTrigger, 1);
                Assert.Equal(clip - 1, Harness.Get(pistol, "BulletsInClip"));
                Assert.Equal("PlayingState", h.TopName);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job05_LevelCompleteFadesToNextLevel(string program)
        {
            using (Harness h = new Harness(program))
            {
                object playing = h.Play();
                // The programs finish a level differently: 001 by saved survivors and Y at the
                // first teleport point, 002 once the hit count reaches the level's
                // ZombiesForNextLevel.
                if (program == "001")
                {
                    // Four parts and the teleporter of level 1.
                    Harness.Set(playing, "survivorsSaved", 4);
                    Vector3 teleporter = ((Vector3[])Harness.Get(playing, "teleportPoints"))[0];
                    Harness.Set(h.Player, "Position", teleporter);
                    h.Press(ButtonY);
                }
                else
                {
                    object level = Harness.Get(playing, "level");
                    Harness.Set(playing, "hit", Harness.Get(level, "ZombiesForNextLevel"));
                    h.Frames(3);
                }
                // A finished level pushes a fade with code 1. After 250 frames PlayingState is on
                // top again on level 2, and its level model is dungeonModel[1], since the array
                // counts from 0.
                Assert.Equal("FadingState", h.TopName);
                Assert.Equal(1, Harness.Get(h.Top, "FadeCode"));
                h.Frames(250);
                Assert.Equal("PlayingState", h.TopName);
                Assert.Equal(2, Harness.Get(playing, "Level"));
                Assert.Same(((Array)Harness.Get(playing, "dungeonModel")).GetValue(1),
                    Harness.Get(Harness.Get(playing, "level"), "LevelModel"));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job06_DeathRollsStatsThenBuyScreen(string program)
        {
            using (Harness h = new Harness(program))
            {
                object playing = h.Play();
                // Health 0 ends the game within three frames through a fade with code -1, and the
                // stats screen follows. The 7 kills set here must show at index 14 of its credits,
                // and index 5 must read 1.
                Harness.Set(playing, "zombiesKilledInGame", 7);
                Harness.Set(h.Player, "Health", 0);
                h.Frames(3);
                Assert.Equal(-1, Harness.Get(h.Top, "FadeCode"));
                h.Frames(250);
                Assert.Equal("WinnerCircleState", h.TopName);
                string[] credits = (string[])Harness.Get(h.Top, "credits");
                Assert.Equal("1", credits[5]);
                Assert.Equal("7", credits[14]);

                // 001 leaves the stats screen with Back and 002 with A. In trial mode the buy
                // screen follows, with the start menu still on the stack under it.
                h.Press(program == "001" ? ButtonBack : ButtonA);
                Assert.Equal("BuyScreenState", h.TopName);
                Assert.True(h.Manager.ContainsState((GameState)h.Service("IStartMenuState")));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job07_TrialStopsAtLevelFive(string program)
        {
            using (Harness h = new Harness(program))
            {
                object playing = h.Play();
                // Level 4 must not stop a trial. Level 5 must start a fade with code -2 that ends
                // on the buy screen.
                Harness.Set(playing, "Level", 4);
                h.Frames(3);
                Assert.Equal("PlayingState", h.TopName);
                Harness.Set(playing, "Level", 5);
                h.Frames(3);
                Assert.Equal(-2, Harness.Get(h.Top, "FadeCode"));
                h.Frames(250);
                Assert.Equal("BuyScreenState", h.TopName);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job08_PauseMenuResumesTogglesAndExits(string program)
        {
            using (Harness h = new Harness(program))
            {
                GameState playing = (GameState)h.Play();
                // Pausing leaves the game drawn but not updating; A on the pause menu's first
                // entry resumes it.
                h.Press(ButtonStart);
                Assert.Equal("PausedState", h.TopName);
                Assert.True(playing.Visible);
                Assert.False(playing.Enabled);
                h.Press(ButtonA);
                Assert.Equal("PlayingState", h.TopName);
                Assert.True(playing.Enabled);

                h.Press(ButtonStart);
                // The pause menu stays open after each A, with the cursor where it was. So entry 1
                // turns auto reload on, and entry 2 sets invert Y to -1 on both the game and the
                // camera.
                h.Flick(AxisLeftY, 1);
                h.Press(ButtonA);
                Assert.True((bool)h.Get("autoReload"));
                h.Flick(AxisLeftY, 1);
                h.Press(ButtonA);
                Assert.Equal(-1, h.Get("invertYAxis"));
                Assert.Equal(-1, ((Camera)h.Get("Camera")).InvertY);

                Guide.messageBoxAnswer = (title, text, buttons) => 0;
                // From entry 2, three moves up go to 1, then 0, then wrap to the last entry, which
                // exits. The answer 0 confirms, and the PlayingState leaves the stack.
                h.Flick(AxisLeftY, -1);
                h.Flick(AxisLeftY, -1);
                h.Flick(AxisLeftY, -1);
                h.Press(ButtonA);
                h.Frames(10);
                Assert.Equal("StartMenuState", h.TopName);
                Assert.False(h.Manager.ContainsState(playing));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job09_HighScoresInsertSaveAndReadBack(string program)
        {
            string storage;
            // With trial off, High Scores opens and starts with five names.
            using (Harness h = new Harness(program, trial: false))
            {
                storage = h.Storage;
                h.StartMenu();
                h.Select(1);
                h.Frames(3);
                Assert.Equal("HighScoresState", h.TopName);
                object table = Harness.Get(h.Top, "entries");
                Assert.Equal(new[] { "Marlo", "Tobin", "Kessa", "Orrin", "OOOOOOOOOOOOOOO" }, Harness.Get(table, "PlayerName"));
                h.Press(ButtonB);
                Assert.Equal("StartMenuState", h.TopName);

                // Back on the menu the cursor is still on entry 1, so one move up reaches Play;
                // 140 frames then pass the level's start delay, as in Harness.Play.
                h.Flick(AxisLeftY, -1);
                h.Press(ButtonA);
                h.Frames(140);
                // A bounty of 150 becomes the score once Health 0 ends the game; 255 frames cover
                // the fade and the stats screen.
                Harness.Set(h.Player, "Bounty", 150);
                Harness.Set(h.Player, "Health", 0);
                h.Frames(255);
                h.Press(program == "001" ? ButtonBack : ButtonA);
                h.Frames(5);
                Assert.Equal("HighScoresState", h.TopName);
                table = Harness.Get(h.Top, "entries");
                // The new score must head the table under the user's name and be written to
                // highscores.lst under Storage.
                Assert.Equal(150, ((int[])Harness.Get(table, "Score"))[0]);
                Assert.Equal(Environment.UserName, ((string[])Harness.Get(table, "PlayerName"))[0]);
                Assert.Contains("<int>150</int>", File.ReadAllText(Path.Combine(storage, "ZombieHunter", "highscores.lst")));
            }
            // A second game on the same Storage must read the table back: 150 first, still five
            // scores.
            using (Harness h = new Harness(program, trial: false, storage: storage))
            {
                h.StartMenu();
                h.Select(1);
                h.Frames(3);
                object table = Harness.Get(h.Top, "entries");
                Assert.Equal(new[] { 150, 3, 2, 2, 2 }, Harness.Get(table, "Score"));
            }
        }

        /// <summary>
        /// For program 002, a score made while nobody is signed in still goes in under the user's
        /// name. A save that cannot open its file leaves a message on the game instead of stopping
        /// play, and B still returns to the menu.
        /// </summary>
        [Fact]
        public void Job09_ScoreWaitsForSignInAndAFailedSaveIsReported()
        {
            using (Harness h = new Harness("002", trial: false))
            {
                // A folder stands where the table's file goes, so the save cannot open it.
                Directory.CreateDirectory(Path.Combine(h.Storage, "ZombieHunter", "highscores.lst"));
                h.Play();
                // Clearing the gamers after Play leaves nobody signed in when the score is made.
                Gamer.SignedInGamers.Clear();
                Harness.Set(h.Player, "Bounty", 150);
                Harness.Set(h.Player, "Health", 0);
                h.Frames(255);
                h.Press(ButtonA);
                h.Frames(5);
                Assert.Equal("HighScoresState", h.TopName);
                Assert.Equal(Environment.UserName, ((string[])Harness.Get(Harness.Get(h.Top, "entries"), "PlayerName"))[0]);
                Assert.Equal("Error saving the file.  Did you remove the storage device?", h.Get("menuMessage"));
                h.Press(ButtonB);
                Assert.Equal("StartMenuState", h.TopName);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job10_ControlsScreenAndBack(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.StartMenu();
                h.Select(2);
                // Entry 2 opens the controls screen over the start menu, which stays visible under
                // it.
                Assert.Equal("ControlScreenState", h.TopName);
                Assert.True(((GameState)h.Service("IStartMenuState")).Visible);
                h.Press(ButtonB);
                Assert.Equal("StartMenuState", h.TopName);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job11_StoryScrollsFastOnAAndGoesBackOnB(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.StartMenu();
                h.Select(3);
                Assert.Equal("CreditsState", h.TopName);
                object credits = h.Top;
                // Speed is how far yPos falls over ten frames. Without A it must fall 5, or 0.5 a
                // frame; with A held it must fall 30, or 3 a frame, six times as fast.
                h.Frames(1);
                float y = Convert.ToSingle(Harness.Get(credits, "yPos"));
                h.Frames(10);
                float slow = y - Convert.ToSingle(Harness.Get(credits, "yPos"));
                // A is held directly rather than with Press, so it stays down while measuring. The
                // first 11 frames let the hold take effect before the second measure starts.
                StartupHook.Button(ButtonA, true);
                h.Frames(11);
                y = Convert.ToSingle(Harness.Get(credits, "yPos"));
                h.Frames(10);
                StartupHook.Button(ButtonA, false);
                float fast = y - Convert.ToSingle(Harness.Get(credits, "yPos"));
                Assert.Equal(5f, slow, 3);
                Assert.Equal(30f, fast, 3);
                h.Press(ButtonB);
                Assert.Equal("StartMenuState", h.TopName);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job12_OtherGamesAdvertAndBack(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.StartMenu();
                h.Select(5);
                // Entry 5 opens the advert.
                Assert.Equal("CommercialState", h.TopName);
                h.Press(ButtonB);
                Assert.Equal("StartMenuState", h.TopName);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job13_PurchaseNeedsALiveProfile(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.StartMenu();
                h.Select(4);
                // Entry 4 opens the buy screen. A without a live profile must set
                // displayNotSignedin and leave trial mode on.
                Assert.Equal("BuyScreenState", h.TopName);
                h.Press(ButtonA);
                Assert.True((bool)Harness.Get(h.Top, "displayNotSignedin"));
                Assert.True(Guide.IsTrialMode);
                h.Press(ButtonB);
                Assert.Equal("StartMenuState", h.TopName);
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job14_ExitToTitleScreen(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.StartMenu();
                h.Select(6);
                // Entry 6 returns to the title and takes the start menu off the stack.
                Assert.Equal("TitleIntroState", h.TopName);
                Assert.False(h.Manager.ContainsState((GameState)h.Service("IStartMenuState")));
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job15_UnlistedScreensAreRegisteredAndCanBePushed(string program)
        {
            using (Harness h = new Harness(program))
            {
                h.StartMenu();
                // MessageDialogState is found by its own type in the game's assembly, not through
                // an interface. Its message and error flag are set before it is pushed.
                GameState dialog = (GameState)h.Game.Services.GetService(h.Top.GetType().Assembly.GetType("ZombieHunter.MessageDialogState"));
                foreach (GameState screen in new[] { (GameState)h.Service("IOptionsMenuState"), (GameState)h.Service("IHelpState"), dialog })
                {
                    if (screen == dialog)
                    {
                        Harness.Set(screen, "Message", "Storage device removed.");
                        Harness.Set(screen, "IsError", true);
                    }
                    // Each screen is pushed by hand over the start menu. After two frames it must
                    // still be on top, and B must close it.
                    h.Manager.PushState(screen, PlayerIndex.One);
                    h.Frames(2);
                    Assert.Same(screen, h.Top);
                    h.Press(ButtonB);
                    Assert.Equal("StartMenuState", h.TopName);
                }
            }
        }

        [Theory, InlineData("001"), InlineData("002")]
        public void Job16_MusicPlaysAndPauseMenuSetsVolumes(string program)
        {
            using (Harness h = new Harness(program))
            {
                SoundManager sound = (SoundManager)h.Get("sound");
                // The sound manager's private volume table and lists of playing instances are read
                // by reflection.
                var volumes = (System.Collections.Generic.Dictionary<string, float>)Harness.Get(sound, "volumes");
                var playing = (Dictionary<string, List<SoundEffectInstance>>)Harness.Get(sound, "playing");
                h.Frames(2);
                // A cue keeps its instance from Play until Stop, however soon the silent placeholder ends.
                Assert.NotEmpty(playing["ZombieMarch"]);
                h.Play();
                // Harness.Play must have started the quarantine cue.
                Assert.NotEmpty(playing["quarantine"]);
                h.Press(ButtonStart);
                // From entry 0, two moves up wrap to the entry just before exit; A there sets the
                // Default category to 0. One more move up reaches the entry that sets Music to
                // 0.8, and Default keeps its 0.
                h.Flick(AxisLeftY, -1);
                h.Flick(AxisLeftY, -1);
                h.Press(ButtonA);
                Assert.Equal(0f, volumes["Default"]);
                h.Flick(AxisLeftY, -1);
                h.Press(ButtonA);
                Assert.Equal(0.8f, volumes["Music"], 3);
                Assert.Equal(0f, volumes["Default"]);
            }
        }
    }
}
