/*
 * Shows the high-score table, loads and saves it on a storage device, and inserts the current
 * game's score. Loads and saves are only queued by flags. Update gets a device through the
 * asynchronous storage selector, and once one is set it runs the queued work. SaveHighScore waits
 * while no table is loaded. For a qualifying score with no gamer signed in, it requests a sign-in
 * and retries from the SignedIn event. Draw shows the table only while AlwaysDisplay or
 * newHighScore is set, and otherwise pops the state. A null entries.PlayerName marks that no table
 * is loaded.
 */
#region Using Statements

using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using System;

#endregion

namespace ZombieHunter
{
    public sealed class HighScoresState : BaseGameState, IHighScoresState
    {
        /// <summary>
        /// Parallel arrays: index i across PlayerName, Score and Level is one row, and Count is how
        /// many rows Draw and SaveHighScore walk, so it must not exceed the array lengths.
        /// SaveHighScore assumes rows are in descending Score order.
        /// </summary>
        [Serializable]
        public struct HighScoreData
        {
            public string[] PlayerName;
            public int[] Score;
            public int[] Level;
            public int Count;

            /// <summary>
            /// Allocates all three arrays at the same length, so any row index is valid in each.
            /// </summary>
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                Level = new int[count];
                Count = count;
            }
        }

        #region Constants and Fields

        Texture2D texture;
        SpriteFont font;
        /// <summary>
        /// Counts updates; drawWarning flips every 30 of them.
        /// </summary>
        int warningCounter = 0;
        bool drawWarning = true;

        /// <summary>
        /// Null until the player picks a device, and set back to null on disconnection; queued
        /// loads and saves run only while it is set.
        /// </summary>
        StorageDevice storageDevice;
        /// <summary>
        /// A struct, so a null PlayerName means nothing has been loaded or defaulted yet; Draw,
        /// Update and SaveHighScore check that before reading rows.
        /// </summary>
        HighScoreData entries;
        /// <summary>
        /// Opened afresh for each load or save; it stays open after a load until the next open or
        /// UnloadContent releases it.
        /// </summary>
        StorageContainer container;
        string highScoresFilename = "highscores.lst";
        string containerName = "ZombieHunter";
        /// <summary>
        /// Pending storage-selector call; polled each update until it completes, then cleared.
        /// </summary>
        IAsyncResult result;
        bool signingIn = false;
        bool gotStorageDevice = false;
        /// <summary>
        /// True while a selector call is pending, so only one is started at a time.
        /// </summary>
        bool gettingStorageDevice = false;
        /// <summary>
        /// Set when no device will be used this visit, through cancellation or disconnection; it
        /// stops the selector from reopening and shows the not-saved message. StateChanged clears
        /// it on the next entry.
        /// </summary>
        bool doNotSave = false;
        /// <summary>
        /// Requests that Update carries out once a device exists; each is cleared before its work
        /// runs, so a failed attempt can queue itself again.
        /// </summary>
        bool needToLoadHighScores = false;
        bool needToSaveHighScores = false;    

        /// <summary>
        /// When set, Draw keeps showing the table instead of popping the state; SaveHighScore sets
        /// it for a qualifying score and StateChanged clears it on entry.
        /// </summary>
        public bool AlwaysDisplay
        {
            get { return alwaysDisplay; }
            set { alwaysDisplay = value; }
        }
        /// <summary>
        /// Set while a score waits to be inserted because no table is loaded yet; Update retries
        /// the insert once rows exist.
        /// </summary>
        bool newHighScore = false;
        bool showWarning = false;
        bool alwaysDisplay = false;

        /// <summary>
        /// Row of the score just inserted, drawn in yellow; -1 highlights no row.
        /// </summary>
        int thisScore = -1;
        int loadWaitCounter = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighScoresState(Game game)
            : base(game)
        {
            // Registering as the IHighScoresState service lets other components find this state
            // through Game.Services; adding a second service of the same type throws, so one
            // instance per game.
            game.Services.AddService(typeof(IHighScoresState), this);
        }

        #endregion


        /// <summary>
        /// Load the background image.
        /// </summary>
        protected override void LoadContent()
        {
            texture = Content.Load<Texture2D>("Textures\\highscores-3");
            font = Content.Load<SpriteFont>("Fonts\\ShlopFont");
            base.LoadContent();
        }


        /// <summary>
        /// Unload the background image.
        /// </summary>
        protected override void UnloadContent()
        {
            texture = null;

            // The open container is released here, even when the device has since been dropped;
            // if it stayed open it would keep the storage device in use after the screen is gone.
            if (container != null)
            {
                container.Dispose();
                container = null;
            }

            base.UnloadContent();
        }


        protected override void StateChanged(object sender, EventArgs e)
        {
            base.StateChanged(sender, e);

            // Is this the current state?
            if (GameManager.State == Value)
            {
                // Per-visit flags are reset each time this becomes the current state; a table
                // already in memory is kept, so a load is queued again only while none is held.
                signingIn = false;
                newHighScore = false;
                alwaysDisplay = false;
                doNotSave = false;

                if (entries.PlayerName == null)
                {
                    LoadHighScores();
                }
            }
        }

        /// <summary>
        /// The main update method for the game state.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            PlayerIndex playerIndex;

            warningCounter++;
            if (warningCounter % 30 == 0)
            {
                drawWarning = !drawWarning;
            }

            // While a sign-in is pending, the guide is reopened whenever it closes and the rest of
            // Update is skipped; SignedInGamer_SignedIn clears the flag.
            if (signingIn)
            {
                if (!Guide.IsVisible)
                {
                    Guide.ShowSignIn(1, false);
                }
                return;
            }

            


            // Exit the screen and resume the game and reset everything.
            if (Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.Escape, out playerIndex) ||
                Input.WasPressed(PlayerIndexInControl, Buttons.A, Keys.B, out playerIndex))
            {
                // The A button and the B key leave too, alongside B and Escape; the rest of this
                // update still runs after the pop.
                GameManager.PopState();
            }
            
            //Determine whether the device has been disconnected, and destroy existing storageSelector resources if it has been:.
            if (storageDevice != null && !storageDevice.IsConnected)
            {
                // Dropping the device stops queued loads and saves from running, doNotSave keeps
                // the selector closed for the rest of this visit, and the game's saveHighScores
                // flag is cleared too.
                storageDevice = null;
                gotStorageDevice = false;
                OurGame.saveHighScores = false;
                doNotSave = true;
            }


            //Determine whether it is time to reacquire a new device:.
            if ((storageDevice == null) && (!gettingStorageDevice) && (!doNotSave) && (!Guide.IsVisible) )
            {
                // Both callbacks are null, so completion is found by polling result below; the
                // call is made only while the guide is not already showing.
                result = Guide.BeginShowStorageDeviceSelector(null, null);
                gettingStorageDevice = true;
            }

            //Determine whether a device has been selected:.
            if (storageDevice == null && result != null && result.IsCompleted)
            {
                // Can't use storage?  Bail.
                storageDevice = Guide.EndShowStorageDeviceSelector(result);
                gotStorageDevice = true;
                // A null device means the player cancelled or no storage exists, so saving is
                // switched off instead of asking again, and the default table is shown unsaved.
                if(storageDevice == null)
                {
                    doNotSave = true;
                    if (entries.PlayerName == null)
                        InitializeDefaultHighScores();
                }
                // Clearing these lets the selector be shown again later, unless doNotSave was set.
                gettingStorageDevice = false;
                result = null;
            }

            if (storageDevice != null )
            {
                // Each flag is cleared before its call, so a Finish method that finds the device
                // disconnected can queue itself for a later update.
                if(needToLoadHighScores)
                {
                    needToLoadHighScores = false;
                    FinishLoadingHighScores();
                }

                if(needToSaveHighScores)
                {
                    needToSaveHighScores = false;
                    FinishSavingHighScores();
                }
            }

            // A score that arrived before any table was loaded is inserted here, on the first
            // update that has rows.
            if (newHighScore && entries.PlayerName != null)
            {
                SaveHighScore();
                newHighScore = false;
            }


            base.Update(gameTime);
        }

        /// <summary>
        /// The main draw method for the game state.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Without AlwaysDisplay or a pending score there is nothing to show, so the state pops
            // itself on its first draw.
            if (AlwaysDisplay || newHighScore)
            {
                Viewport viewport = GraphicsDevice.Viewport;
                Vector2 position = new Vector2(
                    (viewport.Width - texture.Width) / 2,
                    (viewport.Height - texture.Height) / 2);
                // Rows start 90 pixels right of the background's left edge and 50 above its
                // middle; the first row is moved a further 20 down below the headings.
                Vector2 offset = new Vector2(position.X + 90, position.Y + texture.Height / 2 - 50);
                Vector2 textOrigin = new Vector2(0, font.LineSpacing / 2);
                Color fontColor;

                float sizeVar = .8f;
                OurGame.SpriteBatch.Begin();

                OurGame.SpriteBatch.Draw(texture, position, Color.White);

                String[] titleRow = new String[3] { "Player Name", "Bounty Earned", "Level Reached"};
                // Heading X positions are absolute, while row columns sit 0, 350 and 550 pixels
                // right of offset.X.
                int[] titleRowPositions = new int[3] {400, 650, 850};

                // Warn the player while the storage device is in use.
                if (showWarning)
                {
                    OurGame.SpriteBatch.DrawString(font, "** Do not Remove Storage Device **", new Vector2(300, 625), Color.White);
                }

                // If we've gotten a storage device and we've loaded the high scores data, display it.
                if (entries.PlayerName != null)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Vector2 title = new Vector2(titleRowPositions[i], 280);
                        OurGame.SpriteBatch.DrawString(font, titleRow[i], title, Color.Black, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);
                        OurGame.SpriteBatch.DrawString(font, titleRow[i], title, Color.White, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);
                    }

                    offset.Y = offset.Y + 20;
                    for (int i = 0; i < entries.Count; i++)
                    {
                        Vector2 scorePositionAdjust = new Vector2(offset.X + 350, offset.Y);
                        // Each row is drawn in black one pixel up and left and then in its own
                        // colour, and the next row starts one font line lower.
                        Vector2 nameShadowOffset = new Vector2(offset.X - 1, offset.Y - 1);
                        Vector2 scoreShadowOffset = new Vector2(scorePositionAdjust.X - 1, scorePositionAdjust.Y - 1);

                        Vector2 levelPositionAdjust = new Vector2(offset.X + 550, offset.Y);
                        Vector2 levelShadowOffset = new Vector2(levelPositionAdjust.X - 1, levelPositionAdjust.Y - 1);

                        // The score just inserted by SaveHighScore is highlighted.
                        if (thisScore == i)
                        {
                            fontColor = Color.Yellow;
                        }
                        else
                        {
                            fontColor = Color.White;
                        }
                        OurGame.SpriteBatch.DrawString(font, entries.PlayerName[i], nameShadowOffset, Color.Black, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);
                        OurGame.SpriteBatch.DrawString(font, entries.PlayerName[i], offset, fontColor, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);

                        OurGame.SpriteBatch.DrawString(font, "$" + entries.Score[i].ToString(), scoreShadowOffset, Color.Black, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);
                        OurGame.SpriteBatch.DrawString(font, "$" + entries.Score[i].ToString(), scorePositionAdjust, fontColor, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);

                        OurGame.SpriteBatch.DrawString(font, entries.Level[i].ToString(), levelShadowOffset, Color.Black, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);
                        OurGame.SpriteBatch.DrawString(font, entries.Level[i].ToString(), levelPositionAdjust, fontColor, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);
                        offset.Y = offset.Y + font.LineSpacing;

                    }
                }
                else
                {
                    // Shown while no table is in memory, as when the device is still being chosen
                    // or the file failed to load.
                    Vector2 posShadow = new Vector2(offset.X - 1, offset.Y - 1);
                    OurGame.SpriteBatch.DrawString(font, "Loading ...", posShadow, Color.Black, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);
                    OurGame.SpriteBatch.DrawString(font, "Loading ...", offset, Color.Blue, 0, textOrigin, sizeVar, SpriteEffects.None, 0.0f);
                }


                string message = "Removable media disconnected. High Scores will not be saved this session.";
                float fontscale = .75f;
                if (doNotSave)  // Doesn't have a storage device in this session.
                {
                    // The width is measured at full size and the text drawn at 0.75 scale, then
                    // moved 180 pixels right of that centred spot.
                    OurGame.SpriteBatch.DrawString(font, message,
                        new Vector2((GraphicsDevice.Viewport.Width /2 - font.MeasureString(message).X / 2) + 180, 650),
                        Color.White, 0, textOrigin, fontscale, SpriteEffects.None, 0.0f);
                }

                OurGame.SpriteBatch.End();


            }
            else
            {
                GameManager.PopState();
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Only queues the load; Update runs it once a storage device exists, because choosing one
        /// is asynchronous.
        /// </summary>
        private void LoadHighScores()
        {
            needToLoadHighScores = true;
        }

        /// <summary>
        /// Queues the save the same way as LoadHighScores.
        /// </summary>
        private void SaveHighScores()
        {
            needToSaveHighScores = true;
        }

        private void FinishLoadingHighScores()
        {
           string filename = null;

           // The do-not-remove warning is raised for the file access and lowered on every way out
           // of this method.
           showWarning = true;

            if(storageDevice.IsConnected)
            {
                // A container left open by an earlier load is released before a fresh one is
                // opened.
                if(container != null)
                {
                    container.Dispose();
                    container = null;
                }

                // Any failure opening the container leaves filename null, which ends the load
                // below without touching the entries; the error is shown and the load is queued
                // again for a later frame.
                try
                {
                    container = storageDevice.OpenContainer(containerName);
                    filename = Path.Combine(container.Path, highScoresFilename);
                }
                catch(Exception e)
                {
                    OurGame.menuMessage = "Error loading the file.  Did you remove the storage device?";
                    OurGame.menuMessageDisplay = 240;
                    LoadHighScores();
                    showWarning = false;
                }

                if(filename == null) {
                    showWarning = false;
                    return;
                }


                // A missing file is replaced by the default table, which the next qualifying score
                // will save.
                if (File.Exists(filename))
                {
                    Stream stream = null;

                    try
                    {
                        stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                        XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // Document type definitions are refused and no resolver is set, so the
                        // reader fetches no external resources while parsing.
                        settings.DtdProcessing = DtdProcessing.Prohibit;
                        settings.XmlResolver = null;
                        XmlReader reader = XmlReader.Create(stream, settings);
                        // On success the whole table, Count included, is replaced by the file's
                        // contents.
                        entries = (HighScoreData)serializer.Deserialize(reader);
                    }
                    catch (Exception e)
                    {
                        // A failed read leaves entries as they were and is not queued again, so
                        // with no earlier table Draw keeps showing Loading.
                        OurGame.menuMessage = "Error loading the file.  Did you remove the storage device?";
                        OurGame.menuMessageDisplay = 240;
                    }
                    finally
                    {
                        if (stream != null)
                            stream.Close();
                    }
                }
                else
                {
                    InitializeDefaultHighScores();
                    showWarning = false;
                }
            }
            else
            {
                // The load is queued again; Update runs it only while a device is set.
                LoadHighScores();
            }

            showWarning = false;
            
        }

        /// <summary>
        /// Writes entries to the container as XML and closes the container in the finally block
        /// after writing; a disconnected device queues the save again.
        /// </summary>
        private void FinishSavingHighScores()
        {
           string filename = null;

           showWarning = true;

           if(storageDevice.IsConnected)
            {
                if (container != null)
                {
                    container.Dispose();
                    container = null;
                }

                try
                {
                    container = storageDevice.OpenContainer(containerName);
                    filename = Path.Combine(container.Path, highScoresFilename);
                }
                catch (Exception e)
                {
                    OurGame.menuMessage = "Error saving the file.  Did you remove the storage device?";
                    OurGame.menuMessageDisplay = 240;
                    // A failed open here is not queued again, unlike a disconnected device; the
                    // scores stay only in memory.
                    showWarning = false;
                    return;
                }

                // Open the file for saving
                Stream stream = null;
                if (filename == null)
                {
                    showWarning = false;
                    return;
                }


                try
                {
                    // FileMode.Create truncates any existing file, so the whole table is rewritten
                    // on each save.
                    stream = File.Open(filename, FileMode.Create);
                    XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                    serializer.Serialize(stream, entries);
                }
                catch (Exception e)
                {
                    OurGame.menuMessage = "Error saving the file.  Did you remove the storage device?";
                    OurGame.menuMessageDisplay = 240;
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                    // The container is released after every write attempt, so a saved table does
                    // not keep the device in use.
                    if (container != null)
                    {
                        container.Dispose();
                        container = null;
                    }
                }

            }
            else
            {
                // Device not connected: the save is queued again for a later update.
                SaveHighScores();
            }
           
             showWarning = false;
        }       
       

        /// <summary>
        /// Inserts the score from OurGame.PlayingState if it beats any listed row, then queues a
        /// save.
        /// </summary>
        public void SaveHighScore()
        {
            // entries.PlayerName == null means we haven't finished loading the high scores yet. Queue the task for later
            if (entries.PlayerName == null) {
                newHighScore = true;
                return;
            }

            int transition = -1;
            // Finds the first row the score beats strictly, so ties rank below existing rows:
            // against the defaults 3, 2, 2, 2, 1, a score of 2 lands at index 4 and a score of 1
            // finds no place.
            for (int i = 0; i < entries.Count; i++)
            {
                
                // Find a place to insert our new score into the array
                if (OurGame.PlayingState.Score > entries.Score[i] )
                {
                    transition = i;
                    break;
                }
            }

            if (transition > -1)
            {
                // Set before the sign-in check, so the table stays on screen while the player
                // signs in.
                AlwaysDisplay = true;
                if (Gamer.SignedInGamers.Count > 0)
                {
                    // Create space in the array for the insertion
                    for (int i = entries.Count - 1; i > transition; i--)
                    {
                        entries.PlayerName[i] = entries.PlayerName[i - 1];

                        entries.Score[i] = entries.Score[i - 1];

                        entries.Level[i] = entries.Level[i - 1];
                    }

                    // Insert into array.
                    entries.PlayerName[transition] = Gamer.SignedInGamers[OurGame.gamerIndex[(int)OurGame.controllingPlayer]].Gamertag;
                    entries.Score[transition] = OurGame.PlayingState.Score;
                    entries.Level[transition] = OurGame.PlayingState.MaxLevel;
                    thisScore = transition;

                    SaveHighScores();
                    
                }
                else  // No signed in Gamer exists, so sign in one
                {
                    // The handler reruns SaveHighScore after sign-in; returning here skips the
                    // unsubscribe below, so the handler stays attached until then.
                    SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
                    signingIn = true;
                    Guide.ShowSignIn(1, false);

                    return;
                }
            }
            else   // The player didn't score enough to make it to the high scores list.
            {
                // Clearing the pending flag means Draw will pop the state unless AlwaysDisplay is
                // set.
                newHighScore = false;
            }

            // Removing a new delegate for the same method and target detaches the earlier
            // subscription; if none is attached this does nothing.
            SignedInGamer.SignedIn -= new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);

        }

        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            // Clearing signingIn lets Update run normally again before the retried insert.
            signingIn = false;
            SaveHighScore();
        }

        private void InitializeDefaultHighScores()
        {
            
            // Replaces any table with five rows scored 3, 2, 2, 2 and 1, all at level 1, in the
            // descending order SaveHighScore expects.
            entries = new HighScoreData(5);
            entries.PlayerName[0] = "Marlo";
            entries.Score[0] = 3;
            entries.Level[0] = 1;

            entries.PlayerName[1] = "Tobin";
            entries.Score[1] = 2;
            entries.Level[1] = 1;

            entries.PlayerName[2] = "Kessa";
            entries.Score[2] = 2;
            entries.Level[2] = 1;

            entries.PlayerName[3] = "Orrin";
            entries.Score[3] = 2;
            entries.Level[3] = 1;

            entries.PlayerName[4] = "OOOOOOOOOOOOOOO";
            entries.Score[4] = 1;
            entries.Level[4] = 1;

        }
    }
}
