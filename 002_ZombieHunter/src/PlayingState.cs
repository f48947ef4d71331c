/*
 * Runs the playing screen of a first-person zombie shooter as a game state. Update reads pad and
 * keyboard input, spawns and moves zombies, resolves shots, melee, reloads, pickups and survivor
 * rescues, and tallies bounty. Draw renders the level, creatures, weapon and HUD from the same
 * private fields, and several of its timers (knife, blood splatter, HUD banners) tick in Draw
 * rather than Update. Per-level data lives in three spawn tables indexed by (Level - 1) % 9.
 * ResetLevel rebuilds counts, survivors, map and positions each time Level advances, and StartGame
 * restarts a whole run at level 1. StateChanged stops updates under a pause or fade but keeps the
 * screen drawn.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
using XELibrary;

namespace ZombieHunter
{
    /// <summary>
    /// StateChanged switches Visible and Enabled on this state, so Draw can keep showing the scene
    /// while Update is switched off under a pushed pause or fade state.
    /// </summary>
    public sealed class PlayingState : BaseGameState, IPlayingState
    {
        #region "Variables"

        /// <summary>
        /// Clip names in the zombie models' skinning data, picked by index elsewhere: 1 and 2 are
        /// the spawn walks, 3 is death, 4 and 5 are the two attacks, and 6 is running. Reordering
        /// the array changes which clip each of those indexes starts.
        /// </summary>
        private string[] animations = { "Idle", "Walk1", "Walk2", "Die1", "Attack1", "Attack2", "Run1" };

        private int numSurvivors;
        private bool headShot;
        /// <summary>
        /// Set to 50 on a qualifying headshot kill and counted down in drawHUD, which shows the
        /// HeadShot banner while it is above zero.
        /// </summary>
        private int headShotClock;
        private int zombiesRecycled;
        private int nearSpheres;
        private bool spheresOn;
        private bool zSpheresOn;
        private int drawnMeshes;
        private bool drawingScene;
        private int savedGTime;
        private int zombiesCreated;

        #region "Control Variables"

        bool readInput = false;
        /// <summary>
        /// ResetLevel sets this to 60. Until it drops below zero, UpdateCamera ignores the left
        /// stick and holds pitch at 0, and after that it stays pinned at -1.
        /// </summary>
        int startDelay = 0;
        /// <summary>
        /// Highest WeaponIndex the B/F2 cycle reaches before wrapping to 0. StartGame sets it to 1,
        /// and ResetLevel raises it to 2, 3 and 4 from levels 4, 6 and 8.
        /// </summary>
        int maxWeapon = 1;
        /// <summary>
        /// Size of every per-level table and of dungeonModel. All lookups use (Level - 1) %
        /// maxLevels, so level 10 reuses level 1's map and points.
        /// </summary>
        int maxLevels = 9;
        /// <summary>
        /// Current level number. StartGame sets 0 and its ResetLevel call raises it to 1. It is
        /// also handed to the fade state as FadeCode when a level is cleared, and it is reported
        /// through MaxLevel.
        /// </summary>
        public int Level = 3;
        int step = 0;
        #endregion
        CameraKey[] cameraKeys;

        #region "Stain Vars"

        /// <summary>
        /// Ring of 25 blood stains. poolCounter names the next slot to overwrite and wraps at 25,
        /// so the 26th kill reuses the first slot.
        /// </summary>
        private BloodPool[] pool;
        private Model bloodPoolModel;
        int poolCounter = 0;

        #endregion

        /// <summary>
        /// Pad state saved at the end of each Update. The fire check compares the right trigger
        /// against it, so a non-automatic weapon fires once per pull rather than once per update.
        /// </summary>
        GamePadState previousPadState;

        int levelTime = 0;

        #region "Controller vibration variables"

        /// <summary>
        /// Set to 10 by meleeAttack and counted down in Draw, not Update. While it is 0 or more,
        /// the knife sprite shows, the weapon model is hidden and another melee is refused.
        /// </summary>
        int knifeTimer = 0;
        /// <summary>
        /// Rumble strengths and the number of updates each has left. Firing sets the high motor to
        /// 1.0 for 9 updates, and a zombie hit sets the low motor to 0.75 for 30.
        /// </summary>
        float vibLoValue = 0.0f;
        float vibLoCount = 0.0f;
        float vibHiValue = 0.0f;
        float vibHiCount = 0.0f;
        bool semiRifleUnlocked = false;
        bool shotgunUnlocked = false;
        bool assaultUnlocked = false;
        /// <summary>
        /// Set to 240 by ResetLevel on levels 4, 6 and 8. drawHUD shows the Weapon Unlocked banner
        /// while it counts down.
        /// </summary>
        int unlockedDisplayTimer = 0;

        #endregion

        Random rand;
        /// <summary>
        /// View times projection from the last UpdateCamera call, kept only to refresh the frustum.
        /// </summary>
        Matrix viewproj;

        #region "Game stats/timers"

        /// <summary>
        /// Counts down between spawn attempts. A successful spawn sets it to 150, and it keeps
        /// falling below zero while attempts fail.
        /// </summary>
        int zombieSpawnTimer = 0;
        int survivorsAlive = 0;
        /// <summary>
        /// nearSurvivor and survivorBeingSaved are set by UpdateSurvivors during Update and cleared
        /// by drawHUD right after it shows the matching prompt. They therefore act as one-draw
        /// messages that Update must keep renewing.
        /// </summary>
        bool nearSurvivor = false;
        Survivor survivorBeingSaved;
        /// <summary>
        /// One countdown shared by every survivor. A fresh Y press sets it to 180, and each update
        /// with Y held takes one off per survivor in range.
        /// </summary>
        int survivorSaveCounter = 0;
        int survivorsSaved = 0;
        bool allSurvivorsSaved = false;
        bool zombiesKilled = false;
        private Level level;
        bool levelComplete = false;
        int muzzleFlashCounter = 0;
        public int playerScore = 0;
        bool isReloading = false;
        int reloadCounter = 0;
        /// <summary>
        /// Pending bounty award and its countdown. Update pays pointsAdded when pointsTimer reaches
        /// 0. Every path that makes a new award first pays any award still pending, so two quick
        /// kills are both credited.
        /// </summary>
        int pointsAdded = 0;
        int pointsTimer = 0;

        #endregion

        #region "Models/Textures/"

        private Vector2 screenCenter;
        private SpriteFont fontArial;
        private SpriteFont fontShlop;
        private Model[] dungeonModel;
        private Model bulletModel;
        private Model bloodModel;
        private Model pistolModel;
        private Model boltRifleModel;
        private Model semiRifleModel;
        private Model shotgunModel;
        private Model assaultRifleModel;
        private Model revolverModel;
        /// <summary>
        /// Indexed by power-up type 0 to 4, the same numbers the pickup switch in updatePowerUps
        /// handles. Entry 1 reuses the revolver weapon's model.
        /// </summary>
        private Model[] pickupItemModels;
        private bool powerUpThisLevel;
        /// <summary>
        /// Updates since the floating pickup spawned. Once it passes 1200 the pickup is removed.
        /// </summary>
        private int powerUpTime;
        private PickUp powerUp;
        /// <summary>
        /// Effect the player has collected. In this class only ClearCurrentPowerUp, called from
        /// ResetLevel, deactivates it, so an effect lasts for the rest of the level. Type 0 doubles
        /// the reload fill, and type 2 lets weapon 4 use the scope view.
        /// </summary>
        private PickUp currentPowerUp;
        bool sceneryOn = true;
        int zombiesKilledInGame = 0;
        int survivorsSavedInGame = 0;

        #endregion

        Vector3 bulletDir;
        int bulletWait = 0;
        Vector3 prevPosition;
        Player player;

        #region "Drawing Variables"

        Effect effect;
        /// <summary>
        /// Rebuilt at the end of each UpdateCamera call. Draw culls level meshes and zombies
        /// against it, and AddZombie uses it to keep recycled zombies from appearing in view.
        /// </summary>
        Frustum frustum;
        bool dryFire = false;
        bool scopeView = false;
        bool ironSights = false;
        Vector3 weaponPos;
        /// <summary>
        /// Recoil tilt in degrees written by UpdateWeapon. Draw adds it to the weapon model's pitch
        /// and lifts the crosshair by twice its value in pixels.
        /// </summary>
        public float weaponAngle = 0.0f;
        float desiredWeaponAngle = 0;
        Vector3 weaponOffset;
        /// <summary>
        /// A value of -1 means no recoil is running. A shot sets it to 0, and UpdateWeapon steps it
        /// up to 6 before returning it to -1.
        /// </summary>
        int recoilCounter = -1;

        #endregion

        /// <summary>
        /// Every zombie created this session. Dead ones are recycled by AddZombie rather than
        /// removed, and nothing here removes entries, so the list only grows.
        /// </summary>
        List<Creature> zombies;
        Model[] zombieModels;
        int levelMsgCounter = 0;
        int newLevelMsgCounter = 0;
        Weapon[] weapon;
        List<Survivor> survivors;
        Model survivorModel;

        #region "Near objects Colls for creating local colls"

        /// <summary>
        /// Scanned by movement, shots, melee, player collision and the damage indicators. Update
        /// assigns the zombies list to it every update, so those loops visit every zombie, not a
        /// nearby subset.
        /// </summary>
        List<Creature> nearZombies;
        List<BoundingSphere> nearScenerySpheres;
        List<BoundingBox> nearSceneryBoxes;
        /// <summary>
        /// Counts updates between refreshes of the near-scenery lists. It is reset to 0 inside
        /// updateNearObjectsLists.
        /// </summary>
        int nearFrameCount = 0;

        #endregion

        bool wallHit;

        #region "Various levels Spawn points"

        /// <summary>
        /// Each list holds one array per level, filled by SetSpawnPoints, where index 0 is level 1.
        /// </summary>
        List<Vector3[]> spawnPoints;
        List<Vector3[]> pickupPoints;
        List<Vector3[]> survivorPoints;

        #endregion

        #region "CROSS HAIR"

        Texture2D crossHairTexture;
        /// <summary>
        /// Top-left pixel for the crosshair, computed once in LoadContent from the viewport size.
        /// </summary>
        int crossX; int crossY;

        #endregion

        #region "Misc."

        Texture2D scopeFullTexture;
        Texture2D damageIndText;
        Texture2D gameOverText;
        Texture2D muzzleFlashTexture;
        Texture2D knifeTexture;
        Texture2D healthBarTexture;
        Texture2D healthBarOutlineTexture;
        /// <summary>
        /// Tiny sphere at the player, used only to test for touching the floating pickup. It is
        /// rebuilt at the end of every UpdateCamera call.
        /// </summary>
        BoundingSphere playerBound;
        /// <summary>
        /// Kills this level. When it reaches level.ZombiesForNextLevel the level is cleared and
        /// spawning stops.
        /// </summary>
        int hit = 0;
        int frameOffset;
        int key;
        bool moveCamera = false;
        Vector3 prevCamAngle;
        int currentFireWeaponVibrateTime;

        #endregion

        #endregion

        #region "Constructor"

        /// <summary>
        /// Registers this instance in the game's services under IPlayingState, so other components
        /// can reach it by that interface.
        /// </summary>
        public PlayingState(Game game)
            : base(game)
        {            
            game.Services.AddService(typeof(IPlayingState), this);           
        }

        #endregion

        #region "Initialize Scene"

        /// <summary>
        /// Creates the player and every collection that LoadContent and ResetLevel later fill or
        /// index. LoadContent adds survivors and fills pool, so these must exist before it runs.
        /// SetSpawnPoints runs here because ResetLevel reads survivorPoints and AddZombie reads
        /// spawnPoints.
        /// </summary>
        public override void Initialize()
        {
            player = new Player();
            player.Position = new Vector3(75.0f, 3.0f, -105.0f);
            pool = new BloodPool[25];
            frustum = new Frustum();
            rand = new Random();
            zombies = new List<Creature>();
            nearZombies = new List<Creature>();
            nearScenerySpheres = new List<BoundingSphere>();
            nearSceneryBoxes = new List<BoundingBox>();
            powerUp = new PickUp();
            currentPowerUp = new PickUp();
            survivors = new List<Survivor>();
            spawnPoints = new List<Vector3[]>();
            pickupPoints = new List<Vector3[]>();
            survivorPoints = new List<Vector3[]>();
            this.SetSpawnPoints();
            base.Initialize();
        }

        #endregion

        #region "Level 1 - 9 Spawn Points"

        /// <summary>
        /// Fills the three per-level tables in level order, so list index n holds the data for
        /// level n + 1. Zombie and survivor points sit at height 1.1. Pickup points sit at 1.0, and
        /// updatePowerUps raises them by 2 when it spawns a pickup.
        /// </summary>
        private void SetSpawnPoints()
        {
            #region "Level 1 points"

            spawnPoints.Add(new Vector3[8]);
            spawnPoints[0][0] = new Vector3(78.1f, 1.1f, -79.9f);
            spawnPoints[0][1] = new Vector3(75.3f, 1.1f, -18.4f);
            spawnPoints[0][2] = new Vector3(79.4f, 1.1f, -3.7f);    // Right of middle room
            spawnPoints[0][3] = new Vector3(-9.1f, 1.1f, 35.2f);    // Gym
            spawnPoints[0][4] = new Vector3(23.5f, 1.1f, -17.8f);   // Gym entrance
            spawnPoints[0][5] = new Vector3(4.8f, 1.1f, -17.8f);    // Gym entrance
            spawnPoints[0][6] = new Vector3(13.3f, 1.1f, -67.0f);     // Middle of level
            spawnPoints[0][7] = new Vector3(10.5f, 1.1f, -115.1f);    // Left wing end

                       
            #endregion

            #region "Level 2 points"

            spawnPoints.Add(new Vector3[11]);
            spawnPoints[1][0] = new Vector3(58.6f, 1.1f, 16.7f);    // spawns in food court
            spawnPoints[1][1] = new Vector3(26.1f, 1.1f, -96.9f);   // spawns next to tables left 
            spawnPoints[1][2] = new Vector3(25.7f, 1.1f, -4.4f);    // center tables
            spawnPoints[1][3] = new Vector3(23.8f, 1.1f, 57.5f);    // gym right entrance
            spawnPoints[1][4] = new Vector3(-22.2f, 1.1f, -31.3f);   // bio center entrance
            spawnPoints[1][5] = new Vector3(3.0f, 1.1f, -6.0f);
            spawnPoints[1][6] = new Vector3(-9.6f, 1.1f, 7.1f);     // bio center left exit
            spawnPoints[1][7] = new Vector3(-31.7f, 1.1f, 58.6f);    // bio center right entrance
            spawnPoints[1][8] = new Vector3(-69.4f, 1.1f, -89.4f);   // indoor pool entrance
            spawnPoints[1][9] = new Vector3(-86.1f, 1.1f, -3.8f);    // indoor pool right entrance
            spawnPoints[1][10] = new Vector3(-76.6f, 1.1f, 58.2f);   // end

            #endregion

            #region "Level 3 points"

            spawnPoints.Add(new Vector3[13]);
            spawnPoints[2][0] = new Vector3(32.7f, 1.1f, 34.0f);     // left gym entrance
            spawnPoints[2][1] = new Vector3(61.5f, 1.1f, 31.1f);     // gym right entrance
            spawnPoints[2][2] = new Vector3(45.6f, 1.1f, 22.6f);     // gym stage area
            spawnPoints[2][3] = new Vector3(28.6f, 1.1f, 5.5f);      // right kitchen entrance
            spawnPoints[2][4] = new Vector3(46.8f, 1.1f, 3.4f);      // in kitchen
            spawnPoints[2][5] = new Vector3(-7.1f, 1.1f, -9.9f);     // left side of gym 2nd floor
            spawnPoints[2][6] = new Vector3(7.6f, 1.1f, -33.8f);     // middle of gym
            spawnPoints[2][7] = new Vector3(48.6f, 1.1f, -22.2f);    // middle of gym
            spawnPoints[2][8] = new Vector3(42.2f, 1.1f, -55.0f);    // schoolish area left entrance
            spawnPoints[2][9] = new Vector3(19.6f, 1.1f, -78.1f);    // schoolish area left entrance
            spawnPoints[2][10] = new Vector3(73.7f, 1.1f, -81.9f);    // classroom1
            spawnPoints[2][11] = new Vector3(77.6f, 1.1f, -112.5f);    // top left class room
            spawnPoints[2][12] = new Vector3(-8.5f, 1.1f, -109.8f);    // top left class room

            #endregion

            #region "Level 4 points"

            spawnPoints.Add(new Vector3[13]);
            spawnPoints[3][0] = new Vector3(-7.6f, 1.1f, -106.9f);    // top left class room
            spawnPoints[3][1] = new Vector3(32.4f, 1.1f, -106.0f);   // top right class room
            spawnPoints[3][2] = new Vector3(29.5f, 1.1f, -83.4f);    // int - mid classroom
            spawnPoints[3][3] = new Vector3(74.6f, 1.1f, -91.9f);    // int - second class right
            spawnPoints[3][4] = new Vector3(-5.6f, 1.1f, -69.0f);    // int - second class left
            spawnPoints[3][5] = new Vector3(50.8f, 1.1f, -60.1f);    // int - third class right
            spawnPoints[3][6] = new Vector3(-4.8f, 1.1f, -31.7f);    // int - third class left
            spawnPoints[3][7] = new Vector3(69.5f, 1.1f, -31.4f);    // int - end class right
            spawnPoints[3][8] = new Vector3(-6.6f, 1.1f, -10.9f);    // int - end class left
            spawnPoints[3][9] = new Vector3(48.8f, 1.1f, -5.7f);   // int - four way cafe right
            spawnPoints[3][10] = new Vector3(32.1f, 1.1f, 3.7f); // int - four way at cafe out
            spawnPoints[3][11] = new Vector3(32.8f, 1.1f, 23.4f); // gym stage
            spawnPoints[3][12] = new Vector3(70.5f, 1.1f, 29.7f); // gym right exit
            #endregion

            #region "Level 5 points"

            spawnPoints.Add(new Vector3[8]);
            spawnPoints[4][0] = new Vector3(22.7f, 1.1f, -110.1f);    // ext - Far left outside
            spawnPoints[4][1] = new Vector3(-8.8f, 1.1f, -74.1f);   // ext - Courtyard
            spawnPoints[4][2] = new Vector3(39.1f, 1.1f, -75.7f);    // ext - Open sqaure with 3 buildings
            spawnPoints[4][3] = new Vector3(32.7f, 1.1f, -48.7f);    // ext - Between two buildings
            spawnPoints[4][4] = new Vector3(-7.0f, 1.1f, -24.8f);    // ext - Middle Courtyard
            spawnPoints[4][5] = new Vector3(62.0f, 1.1f, -24.4f);    // ext - Middle 
            spawnPoints[4][6] = new Vector3(-7.4f, 1.1f, -1.2f);    // ext - Middle Courtyard top
            spawnPoints[4][7] = new Vector3(38.8f, 1.1f, 15.3f);    // ext - Top of middle
            #endregion

            #region "Level 6 points"

            spawnPoints.Add(new Vector3[9]);
            spawnPoints[5][0] = new Vector3(24.0f, 1.1f, -107.1f);   // ext - Top left open area
            spawnPoints[5][1] = new Vector3(75.1f, 1.1f, -78.6f);    // ext - Top right building
            spawnPoints[5][2] = new Vector3(26.2f, 1.1f, -75.7f);    // ext - Open sqaure with 3 buildings
            spawnPoints[5][3] = new Vector3(29.0f, 1.1f, -51.8f);    // ext - Between two buildings
            spawnPoints[5][4] = new Vector3(60.9f, 1.1f, -26.5f);    // ext - Middle right building
            spawnPoints[5][5] = new Vector3(3.2f, 1.1f, -23.0f);    // ext - Middle Courtyard
            spawnPoints[5][6] = new Vector3(-4.2f, 1.1f, -2.7f);    // ext - Middle Courtyard top
            spawnPoints[5][7] = new Vector3(22.1f, 1.1f, -3.3f);    // ext - Top of middle
            spawnPoints[5][8] = new Vector3(30.2f, 1.1f, 23.4f);    // ext - Center of gym top
            #endregion

            #region "Level 7 points"

            spawnPoints.Add(new Vector3[8]);
            spawnPoints[6][0] = new Vector3(-8.5f, 1.1f, -102.3f);    // int - top left hall
            spawnPoints[6][1] = new Vector3(31.6f, 1.1f, -87.2f);   // int - Second left hall
            spawnPoints[6][2] = new Vector3(49.3f, 1.1f, -72.2f);    // int - Class top
            spawnPoints[6][3] = new Vector3(-5.8f, 1.1f, -53.7f);    // int - class 2 bottom
            spawnPoints[6][4] = new Vector3(21.5f, 1.1f, -54.1f);    // int - class third
            spawnPoints[6][5] = new Vector3(48.6f, 1.1f, -6.0f);    // int - end left
            spawnPoints[6][6] = new Vector3(56.6f, 1.1f, 25.6f);    // kitchen
            spawnPoints[6][7] = new Vector3(10.2f, 1.1f, -11.3f);    // Top of middle
            #endregion

            #region "Level 8 points"

            spawnPoints.Add(new Vector3[8]);
            spawnPoints[7][0] = new Vector3(45.9f, 1.1f, -102.3f);    // int - new top right hall left ennd
            spawnPoints[7][1] = new Vector3(-4.5f, 1.1f, -61.8f);   // int - class left top
            spawnPoints[7][2] = new Vector3(69.2f, 1.1f, -65.6f);    // int - class right top
            spawnPoints[7][3] = new Vector3(-2.4f, 1.1f, -24.6f);    // int - class left end
            spawnPoints[7][4] = new Vector3(66.3f, 1.1f, -29.6f);    // int - class right
            spawnPoints[7][5] = new Vector3(-1.8f, 1.1f, -0.8f);    // int - class end lft
            spawnPoints[7][6] = new Vector3(27.3f, 1.1f, 19.4f);    // int - int middle
            spawnPoints[7][7] = new Vector3(61.7f, 1.1f, 30.8f);    // cafe
            #endregion

            #region "Level 9 points"

            spawnPoints.Add(new Vector3[9]);
            spawnPoints[8][0] = new Vector3(-6.4f, 1.1f, -109.1f);    // top left hall
            spawnPoints[8][1] = new Vector3(24.7f, 1.1f, -90.8f);   // med left hall
            spawnPoints[8][2] = new Vector3(58.4f, 1.1f, -93.3f);    // hall corner top right
            spawnPoints[8][3] = new Vector3(28.1f, 1.1f, -70.9f);    // middle space
            spawnPoints[8][4] = new Vector3(-8.6f, 1.1f, -51.8f);    // class one bottom
            spawnPoints[8][5] = new Vector3(69.3f, 1.1f, -48.0f);    // class two bottom
            spawnPoints[8][6] = new Vector3(60.7f, 1.1f, -25.9f);    // class three bottom
            spawnPoints[8][7] = new Vector3(19.4f, 1.1f, 23.0f);    // int - middle cafe
            spawnPoints[8][8] = new Vector3(42.3f, 1.1f, 29.5f);    // int - gym cafe
            #endregion

            #region "PowerUp spawning points"

            // Only read from level 4 on, because updatePowerUps spawns nothing on earlier levels.
            // A point is picked uniformly from the level's array.
            pickupPoints.Add(new Vector3[2]);
            pickupPoints[0][0] = new Vector3(28.0f, 1.0f, -108.4f);
            pickupPoints[0][1] = new Vector3(8.3f, 1.0f, 3.1f);

            pickupPoints.Add(new Vector3[3]);
            pickupPoints[1][0] = new Vector3(56.5f, 1.0f, -27.4f);
            pickupPoints[1][1] = new Vector3(-55.1f, 1.0f, -22.9f);     
            pickupPoints[1][2] = Vector3.Zero;   

            pickupPoints.Add(new Vector3[3]);
            pickupPoints[2][0] = new Vector3(-3.1f, 1.0f, 29.5f);
            pickupPoints[2][1] = new Vector3(42.5f, 1.0f, -94.4f);
            pickupPoints[2][2] = new Vector3(29.9f, 1.0f, -109.7f);
            

            pickupPoints.Add(new Vector3[5]);
            pickupPoints[3][0] = new Vector3(-5.2f, 1.0f, -84.6f);    
            pickupPoints[3][1] = new Vector3(72.9f, 1.0f, -62.2f);
            pickupPoints[3][2] = new Vector3(7.3f, 1.0f, -40.3f);
            pickupPoints[3][3] = new Vector3(71.2f, 1.0f, -41.5f);
            pickupPoints[3][4] = new Vector3(48.6f, 1.0f, 30.1f);

            pickupPoints.Add(new Vector3[3]);
            pickupPoints[4][0] = new Vector3(-5.9f, 1.0f, -52.0f);
            pickupPoints[4][1] = new Vector3(66.8f, 1.0f, -47.7f);
            pickupPoints[4][2] = new Vector3(33.0f, 1.0f, 25.8f);

            pickupPoints.Add(new Vector3[2]);
            pickupPoints[5][0] = new Vector3(17.3f, 1.0f, -83.5f);
            pickupPoints[5][1] = new Vector3(21.4f, 1.0f, -21.9f);

            pickupPoints.Add(new Vector3[3]);
            pickupPoints[6][0] = new Vector3(42.5f, 1.0f, -110.1f);
            pickupPoints[6][1] = new Vector3(73.5f, 1.0f, -35.2f);
            pickupPoints[6][2] = new Vector3(23.2f, 1.0f, 25.0f);

            pickupPoints.Add(new Vector3[2]);
            pickupPoints[7][0] = new Vector3(17.3f, 1.0f, -69.6f);
            pickupPoints[7][1] = new Vector3(38.7f, 1.0f, -1.1f);

            pickupPoints.Add(new Vector3[2]);
            pickupPoints[8][0] = new Vector3(41.8f, 1.0f, -52.4f); 
            pickupPoints[8][1] = new Vector3(7.0f, 1.0f, -14.7f); 

            #endregion 
 
            #region "Survivor spawn points"

            // Each array's length is how many survivors ResetLevel revives on that level, one per
            // entry. It must not exceed the four survivors created in LoadContent and StartGame.
            survivorPoints.Add(new Vector3[3]);
            survivorPoints[0][0] = new Vector3(-3.4f, 1.1f, -104.9f);
            survivorPoints[0][1] = new Vector3(28.9f, 1.1f, 31f);
            survivorPoints[0][2] = new Vector3(51.7f, 1.1f, 28.5f);

            survivorPoints.Add(new Vector3[4]);
            survivorPoints[1][0] = new Vector3(60f, 1.1f, 54.8f);
            survivorPoints[1][1] = new Vector3(-17.4f, 1.1f, -111.5f);
            survivorPoints[1][2] = new Vector3(2.6f, 1.1f, 58.1f);
            survivorPoints[1][3] = new Vector3(-56.7f, 1.1f, 54.8f);

            survivorPoints.Add(new Vector3[4]);
            survivorPoints[2][0] = new Vector3(71.3f, 1.1f, 33.8f);
            survivorPoints[2][1] = new Vector3(74.1f, 1.1f, -16.4f);
            survivorPoints[2][2] = new Vector3(-4.2f, 1.1f, -56.5f); 
            survivorPoints[2][3] = new Vector3(73.8f, 1.1f, -63.4f); 

            survivorPoints.Add(new Vector3[2]);
            survivorPoints[3][0] = new Vector3(72.8f, 1.1f, -110.5f);
            survivorPoints[3][1] = new Vector3(76.8f, 1.1f, 12.2f);

            survivorPoints.Add(new Vector3[3]);
            survivorPoints[4][0] = new Vector3(-6.6f, 1.1f, -106.0f); 
            survivorPoints[4][1] = new Vector3(-5.5f, 1.1f, 27.2f);
            survivorPoints[4][2] = new Vector3(73.1f, 1.1f, 25.8f); 

            survivorPoints.Add(new Vector3[4]);
            survivorPoints[5][0] = new Vector3(-8.0f, 1.1f, -105.4f);
            survivorPoints[5][1] = new Vector3(74.3f, 1.1f, -58.6f);
            survivorPoints[5][2] = new Vector3(-7.7f, 1.1f, 27.8f);
            survivorPoints[5][3] = new Vector3(72.2f, 1.1f, 32.3f); 

            survivorPoints.Add(new Vector3[3]);
            survivorPoints[6][0] = new Vector3(16.8f, 1.1f, -110.1f); 
            survivorPoints[6][1] = new Vector3(72.0f, 1.1f, -67.5f);
            survivorPoints[6][2] = new Vector3(-2.8f, 1.1f, 28.9f);

            survivorPoints.Add(new Vector3[2]);
            survivorPoints[7][0] = new Vector3(-7.6f, 1.1f, -107.6f);
            survivorPoints[7][1] = new Vector3(-10.8f, 1.1f, 28.7f);

            survivorPoints.Add(new Vector3[2]);
            survivorPoints[8][0] = new Vector3(-3.3f, 1.1f, 29.6f); 
            survivorPoints[8][1] = new Vector3(69.1f, 1.1f, 24.2f); 

            #endregion
        }

        #endregion

        #region "Load Textures/Models/Weapon Stats"

        /// <summary>
        /// Loads every font, model and texture, builds the six weapons, and creates the first Level
        /// from dungeonModel[0]. ResetLevel later swaps the level model and scene spheres for each
        /// level.
        /// </summary>
        protected override void LoadContent()
        {
            // Subtracting 32 centres a crosshair image 64 pixels square on the viewport. Draw then
            // moves it up by the recoil.
            crossX = ((base.GraphicsDevice.Viewport.Width / 2) - 32);
            crossY = ((base.GraphicsDevice.Viewport.Height / 2) - 32);
            screenCenter = new Vector2(base.GraphicsDevice.Viewport.Width / 2,
                base.GraphicsDevice.Viewport.Height / 2);
            fontArial = Content.Load<SpriteFont>(@"Fonts\ArialFont");
            fontShlop = Content.Load<SpriteFont>(@"Fonts\ShlopFont");
            fontArial = fontShlop;

            // Models
            #region "Dungeon Models"

            dungeonModel = new Model[maxLevels];
            dungeonModel[0] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl1");
            dungeonModel[1] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl2");
            dungeonModel[2] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl3");
            dungeonModel[3] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl4");
            dungeonModel[4] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl5");
            dungeonModel[5] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl6");
            dungeonModel[6] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl7");
            dungeonModel[7] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl8");
            dungeonModel[8] = Content.Load<Model>(@"Models\NewBigDungeonDecoLvl9");

            #endregion

            bloodPoolModel = Content.Load<Model>(@"Models\BloodStain");
            pool = new BloodPool[25];

            for (int i = 0; i < 25; i++)
            {
                pool[i] = new BloodPool(Vector3.Zero);
            }
   
            level = new Level(4, 0, 3, dungeonModel[0]);
            level.SetSceneSpheres();

            zombieModels = new Model[4];
            zombieModels[0] = Content.Load<Model>(@"Models\FinalSkinnyJeansZombie");
            zombieModels[1] = Content.Load<Model>(@"Models\FinalFatJeansZombie");
            zombieModels[2] = Content.Load<Model>(@"Models\FinalSkinnyRottedZombie");
            zombieModels[3] = Content.Load<Model>(@"Models\FinalFatRottedZombie");
            bloodModel = Content.Load<Model>(@"Models\BloodSplatter1");
            survivorModel = Content.Load<Model>(@"Models\SurvivorBusMan");

            // Four survivors are created once here and reused by ResetLevel, which revives only as
            // many as the level has points.
            for (int i = 0; i < 4; i++)
            {
                survivors.Add(new Survivor(survivorModel));
            }

            #region "Texture Loaders"

            crossHairTexture = Content.Load<Texture2D>(@"Textures\Target1");
            scopeFullTexture = Content.Load<Texture2D>(@"Textures\ScopeFull");
            damageIndText = Content.Load<Texture2D>(@"Textures\DamageInd");
            gameOverText = Content.Load<Texture2D>(@"Textures\GameOverBanner");
            muzzleFlashTexture = Content.Load<Texture2D>(@"Textures\Flash");
            knifeTexture = Content.Load<Texture2D>(@"Textures\Knife3");
            healthBarTexture = Content.Load<Texture2D>(@"Textures\HealthBar2");
            healthBarOutlineTexture = Content.Load<Texture2D>(@"Textures\HealthBarOutline");

            #endregion

            playerBound = new BoundingSphere(OurGame.Camera.Position, 0.01f);

            #region "Weapon Models"

            pistolModel = Content.Load<Model>(@"Models/WHandgun2");
            boltRifleModel = Content.Load<Model>(@"Models/BoltRifle-Scope");
            semiRifleModel = Content.Load<Model>(@"Models/BoltRifle");
            assaultRifleModel = Content.Load<Model>(@"Models/ARifle2");
            shotgunModel = Content.Load<Model>(@"Models/PumpShotgun");
            revolverModel = Content.Load<Model>(@"Models/S38-4");

            #endregion

            OurGame.Camera.Position = new Vector3(75.0f, 3.0f, -100.0f);

            #region "Weapon Settings"

            //(int ammo, int reload, int shotDamage, string name, Model mod, int size, string sound, int headShot, bool auto)

            weapon = new Weapon[6];
            // The array index is the CurrentWeapon value tested throughout this class. Index 1
            // always scopes, index 3 fires five pellets with distance falloff, and index 5 is the
            // weapon the type 1 pickup hands over.
            weapon[0] = new Weapon(25, 100, 10, "9mm Pistol", pistolModel, 5, "fletcher_02", 100, false);
            weapon[1] = new Weapon(75, 150, 6, "Bolt Action Rifle", boltRifleModel, 180, "boltFire_Reload", 300, false);
            weapon[2] = new Weapon(50, 105, 25, "Assault Rifle", assaultRifleModel, 5, "fletcher_02", 1000, true);
            weapon[3] = new Weapon(25, 100, 8, "Pump Shotgun", shotgunModel, 66, "shotgunFire_Pump", 500, false);
            weapon[4] = new Weapon(45, 125, 7, "Semi-Auto Rifle", semiRifleModel, 5, "fletcher_02", 400, false);
            weapon[5] = new Weapon(100, 150, 5, ".38 Revolver", revolverModel, 5, "fletcher_02", 300, false);

            #endregion

            #region "Drop/Pickup Item Models"

            // The index must match the power-up type, because updatePowerUps takes the model with
            // the same random number it stores as the type.
            pickupItemModels = new Model[5];
            pickupItemModels[0] = Content.Load<Model>(@"Models/BigClip");
            pickupItemModels[1] = weapon[5].Model;
            pickupItemModels[2] = Content.Load<Model>(@"Models/Scope");
            pickupItemModels[3] = Content.Load<Model>(@"Models/dollarSign");
            pickupItemModels[4] = Content.Load<Model>(@"Models/HealthPack");

            #endregion

            base.LoadContent();

            // Shows the level banner on the first HUD draws, before any ResetLevel call has set it
            // again.
            newLevelMsgCounter = 120;
        }

        #endregion

        #region "Update Game"

        /// <summary>
        /// Runs one gameplay tick in a fixed order: pause and rumble, power-ups, award payout and
        /// level transitions, weapon switch and melee, spawning, recoil, zombies and survivors, aim
        /// mode, movement, reload, firing, and weapon placement. Kills and player damage are
        /// checked by the transition code before UpdateEnemies changes them, so a cleared level or
        /// fatal hit is acted on in the following update. The camera moves before the shot ray is
        /// cast from it.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            #region "Update loops"

            PlayerIndex playerIndex;
            // Bounty is held at 0 or above before anything else reads it this update.
            if (player.Bounty < 0)
                player.Bounty = 0;
            // Restarts the quarantine cue whenever it has stopped, so it loops during play, and
            // stops the Breathing cue on every update.
            if (!OurGame.sound.IsPlaying("quarantine"))
            {
                OurGame.sound.Play("quarantine");
            }

            if (OurGame.sound.IsPlaying("Breathing"))
            {
                OurGame.sound.Stop("Breathing");
            }


            // Pauses when the controlling pad is disconnected, Start or Enter is pressed, or the
            // system guide is open. ContainsState keeps the paused state from being pushed again
            // while any of these still holds.
            if (!Input.GamePads[(int)(PlayerIndexInControl)].IsConnected || Input.WasPressed(PlayerIndexInControl.Value, Buttons.Start,
                Keys.Enter, out playerIndex) || Guide.IsVisible)
            {
                if (!GameManager.ContainsState(OurGame.PausedState.Value))
                {
                    GameManager.PushState(OurGame.PausedState.Value, PlayerIndexInControl);
                }
            }


            // Each count drops by one per update, and a motor's strength is zeroed once its count
            // reaches 0. The pair is sent to the pad every update. Example: a shot sets vibHiCount
            // to 9, so the high motor runs at full strength for the next 8 updates and stops on
            // the 9th.
            if ((vibHiCount -= 1) <= 0)
                vibHiValue = 0.0f;
            if ((vibLoCount -= 1) <= 0)
                vibLoValue = 0.0f;

            GamePad.SetVibration(PlayerIndexInControl.Value, vibLoValue, vibHiValue);

            #endregion

            // Runs before the reload and aim code, so a pickup taken this update already counts
            // for them.
            updatePowerUps();

            // pointsTimer counts down here, once per update. When it reaches 0 the pending
            // pointsAdded is credited, so a pause holds the award instead of losing it.
            if (pointsTimer > 0 && --pointsTimer == 0)
                player.Bounty += pointsAdded;
            // On the update after the fade pushed for a cleared level, points still pending are
            // paid and the next level is built; ResetLevel ends their countdown.
            if (levelComplete)
            {
                if (pointsTimer > 0)
                    player.Bounty += pointsAdded;
                ResetLevel();
                OurGame.FadingState.NewLevel = false;
            }
            // UpdateEnemies sets zombiesKilled once hit reaches the target. This pushes the fade
            // with the finished level's number and sets levelComplete, which the block above turns
            // into ResetLevel on the next update that runs.
            if (zombiesKilled)
            {
                levelComplete = true;
                OurGame.FadingState.FadeCode = this.Level;
                GameManager.PushState(OurGame.FadingState.Value, null);
            }
            // In trial mode play ends as soon as Level reaches 5.
            if (Guide.IsTrialMode && this.Level >= 5)
            {
                OurGame.FadingState.FadeCode = -2;     //  Level 4 of 4 in trial mode
                GameManager.PushState(OurGame.FadingState.Value, null);
            }
            // Zombie damage is applied later in this update by UpdateEnemies, so a fatal hit
            // reaches this check on the next update.
            if (player.Health <= 0)
            {
                OurGame.FadingState.FadeCode = -1;     //  Player died
                GameManager.PushState(OurGame.FadingState.Value, null);
            }

            #region "Input Listeners"

            // Switching cancels a reload without refilling or charging, drops any aim mode, and
            // stops the fire and dry-fire cues. WeaponIndex then steps round 0 to maxWeapon.
            // Example: with maxWeapon 2, successive presses give 1, 2, 0, 1.
            if (Input.WasPressed(PlayerIndexInControl.Value, Buttons.B, Keys.F2, out playerIndex))
            {

                if (OurGame.sound.IsPlaying(weapon[player.CurrentWeapon].AudioCue))
                    OurGame.sound.Stop(weapon[player.CurrentWeapon].AudioCue);
                player.ShotCounter = 0;
                isReloading = false;
                ironSights = scopeView = false;
                if (OurGame.sound.IsPlaying("gun_mono"))
                    OurGame.sound.Stop("gun_mono");
                player.WeaponIndex += 1;
                if (player.WeaponIndex > maxWeapon)
                {
                    player.WeaponIndex = 0;
                }
            }

            // Melee is refused until Draw has taken knifeTimer below zero, which happens on the
            // 11th draw after a stab sets it to 10.
            if (Input.WasPressed(PlayerIndexInControl.Value, Buttons.RightStick, Keys.F, out playerIndex) && knifeTimer < 0)
            {
                meleeAttack();
            }

            #endregion

            #region "Zombie Updating/Creating"

            // The post-increment makes the near-scenery refresh run on every 31st update. Until
            // the first refresh both near lists are empty, so collisionTest and zombieInWall find
            // no scenery.
            if (nearFrameCount++ == 30)
                updateNearObjectsLists();

            // Spawning stops once the level's total has been created or enough kills have been
            // made. The timer is post-decremented, so after a spawn sets it to 150 the next
            // attempt comes on the 152nd update. An attempt succeeds when rand.Next(100) gives 41
            // to 99, 59 chances in 100, and a failed attempt is retried on every following update.
            if (zombiesCreated < level.TotalZombies && hit < level.ZombiesForNextLevel)
            {
                if (zombieSpawnTimer-- < 0)
                {
                    if (rand.Next(100) > 40)
                    {
                        AddZombie();
                        zombieSpawnTimer = 150;
                        zombiesCreated++;
                    }
                }
            }

            nearZombies = zombies;

            #endregion

            #region "Weapon Updates"

            // Recoil animates only after a shot has set recoilCounter to 0.
            if (recoilCounter > -1)
            {
                UpdateWeapon();
            }

            // While aiming, the recoil tilt is handed to the camera and zeroed here. Draw
            // therefore neither tilts the weapon model nor lifts the crosshair by it during aim.
            if (scopeView || ironSights)
            {
                OurGame.Camera.weaponAngle = weaponAngle;
                weaponAngle = 0.0f;
            }


            #endregion

            // Zombies move and animate before the player moves and before any shot, so the shot
            // ray meets them at this update's positions.
            UpdateEnemies();
            UpdateSurvivors();

            #region "Game Object Drawing/updating"



            // Because && binds tighter than ||, weapon 1 scopes whenever the left trigger passes
            // 0.25 or Left Shift is held. Weapon 4 scopes only with an active type 2 pickup, and
            // every other case uses iron sights.
            if (Input.KeyboardState.IsKeyDown(Keys.LeftShift) || Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].Triggers.Left > 0.25f)
            {
                if (player.CurrentWeapon == 1 || player.CurrentWeapon == 4 && currentPowerUp.IsActive && currentPowerUp.Type == 2)
                    scopeView = true;
                else
                    ironSights = true;
            }
            else
                ironSights = scopeView = false;


            // UpdateCamera overwrites this with the player's position from before the move. That
            // value is what a zombie collision reverts to and what the weapon model is placed
            // from.
            prevPosition = OurGame.Camera.Position;
            UpdateCamera();
            player.DecShotCounter();

            // A reload finishes when reloadCounter, set to 60, is post-decremented past zero, 61
            // updates after it started. The clip is filled to ClipSize, or twice that under a type
            // 0 pickup, and only then is ClipCost deducted from Bounty.
            if (isReloading)
            {
                if (reloadCounter-- <= 0)
                {
                    if (currentPowerUp.IsActive && currentPowerUp.Type == 0)
                    {
                        weapon[player.CurrentWeapon].BulletsInClip = 2 * weapon[player.CurrentWeapon].ClipSize;
                    }
                    else
                        weapon[player.CurrentWeapon].BulletsInClip = weapon[player.CurrentWeapon].ClipSize;
                    dryFire = false;
                    player.Bounty -= weapon[player.CurrentWeapon].ClipCost;
                    isReloading = false;
                }
            }

            #region "Weapon Fire/Reload"

            // A reload starts on X or R, or automatically with an empty clip when autoReload is
            // on. It needs Bounty to cover ClipCost and the clip to be below its full size, which
            // is ClipSize or 2 × ClipSize under a type 0 pickup. Example: with a ClipSize of 10
            // and a type 0 pickup, a clip holding 10 may still reload, up to 20.
            if (!isReloading)
                if (Input.WasPressed(PlayerIndexInControl.Value, Buttons.X, Keys.R, out playerIndex) || OurGame.autoReload && weapon[player.CurrentWeapon].BulletsInClip == 0)
                {
                    if (!currentPowerUp.IsActive || currentPowerUp.Type != 0)
                    {
                        if (player.Bounty >= weapon[player.CurrentWeapon].ClipCost && (weapon[player.CurrentWeapon].BulletsInClip != weapon[player.CurrentWeapon].ClipSize))
                        {
                            OurGame.sound.Play("reload");
                            isReloading = true;
                            reloadCounter = 60;
                        }
                    }
                    else
                        if (player.Bounty >= weapon[player.CurrentWeapon].ClipCost && weapon[player.CurrentWeapon].BulletsInClip != (2 * weapon[player.CurrentWeapon].ClipSize))
                        {
                            OurGame.sound.Play("reload");
                            isReloading = true;
                            reloadCounter = 60;
                        }

                }


            // The right trigger past 0.25 fires. A non-automatic weapon also needs the previous
            // update's trigger below 0.25, so holding it fires once. ShotCounter must be below
            // zero; each shot sets it to the weapon's ShotDelay, and DecShotCounter runs every
            // update.
            if (Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndexInControl.Value).Triggers.Right > 0.25f)
            {
                if (previousPadState.Triggers.Right < 0.25f || weapon[player.CurrentWeapon].IsAutomatic)
                {
                    if (player.ShotCounter < 0)
                    {
                        // An empty or reloading weapon plays the dry-fire click once. dryFire
                        // stays set until a reload completes, which keeps the click from
                        // repeating.
                        if (!isReloading && weapon[player.CurrentWeapon].BulletsInClip > 0)
                        {
                            OurGame.sound.Play(weapon[player.CurrentWeapon].AudioCue);
                            recoilCounter = 0;
                            fireWeapon();
                            weapon[player.CurrentWeapon].DecBulletsInClip();
                            player.ShotCounter = weapon[player.CurrentWeapon].ShotDelay;
                        }
                        else
                            if (!isReloading && !dryFire)
                            {
                                OurGame.sound.Play("gun_mono");
                                dryFire = true;
                            }
                    }
                }
            }

            #endregion

            // Saved after the fire check, so the next update can tell a fresh trigger pull from a
            // held one.
            previousPadState = Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndexInControl.Value);

            bulletWait++;

            // True while the player's 3-unit sphere touches a living zombie.
            wallHit = checkBorders();


            #region "Weapon Draw position"

            // ironSights is reassigned here from the trigger alone, so it is also true during the
            // scope view. The chosen offset is added to the player's position from before this
            // update's move.
            if (Input.KeyboardState.IsKeyDown(Keys.LeftShift) || Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].Triggers.Left > 0.25f)
            {
                ironSights = true;
                SetIronSightsOffsets();
                weaponPos = prevPosition + weaponOffset;

            }
            else
            {
                ironSights = false;
                SetStandardOffsets();
                weaponPos = prevPosition + weaponOffset;
            }


            #endregion

            #endregion

            base.Update(gameTime);
        }

        #endregion

        #region "Update Powerups"

        /// <summary>
        /// Spawns, expires and collects the single floating pickup. RotationAngle advances one
        /// degree per update and doubles as the spawn clock. On every value divisible by 60, from
        /// level 4 on and with no pickup alive, rand.Next(50) == 5 spawns one, a 1 in 50 chance.
        /// The random type 0 to 4 also selects the model.
        /// </summary>
        private void updatePowerUps()
        {
            powerUp.RotationAngle++;

            if (powerUp.RotationAngle % 60 == 0 && this.Level >= 4)
            {
                if (!powerUp.IsAlive)
                {
                    if (rand.Next(50) == 5)
                    {
                        int powerUpNum = rand.Next(5);
                        powerUp.Type = powerUpNum;
                        powerUp.RotationAngle = 0;
                        powerUp.IsAlive = true;
                        // Picks one of the current level's pickup points and raises it 2 units.
                        // The touch sphere has radius 2.
                        int pos = rand.Next(pickupPoints[(this.Level - 1) % maxLevels].Length);
                        powerUp.Position = (Vector3)pickupPoints[(this.Level - 1) % maxLevels].GetValue(pos) + new Vector3(0, 2, 0); ;
                        powerUp.BoundSphere = new BoundingSphere(powerUp.Position, 2);
                        powerUp.Model = pickupItemModels[powerUpNum];
                        powerUpTime = 0;
                    }
                }
            }

            // powerUpTime is reset to 0 when a pickup spawns and post-incremented each update, so
            // an untaken pickup disappears about 1200 updates later.
            if (powerUpTime++ > 1200)     // Powerup dissapears
            {
                powerUp.IsAlive = false;
            }

            // Touching the pickup first resets the weapon slot with ChangeWeapon(0, 0), then
            // copies type and model into currentPowerUp. Only the revolver, money and health types
            // act at once here. The clip and scope types are read later by the reload and aim
            // code.
            if (powerUp.IsAlive && playerBound.Intersects(powerUp.BoundSphere))
            {
                player.ChangeWeapon(0, 0);
                powerUp.IsActive = true;
                currentPowerUp.Type = powerUp.Type;
                currentPowerUp.Model = powerUp.Model;
                currentPowerUp.IsActive = true;
                powerUp.IsAlive = false;

                switch (powerUp.Type)
                {
                    case 0:         // Double clips

                        OurGame.sound.Play("DoubleClipsPickup");
                        break;
                    case 1:         // Revolvers!!
                        OurGame.sound.Play("RevolverPickup");
                        player.ChangeWeapon(0, 5);
                        break;
                    case 2:         // Sniper Scope
                        OurGame.sound.Play("ScopePickup");
                        break;
                    case 3:         // Money!   
                        OurGame.sound.Play("MoneyPickup");
                        player.Bounty += 2000;
                        break;
                    case 4:         // Health pack    
                        OurGame.sound.Play("HealthPickup");
                        player.Health = 100;
                        break;
                }
            }


        }

        #endregion

        #region "Weapon position Offsets"

        /// <summary>
        /// Builds the hip-held weapon offset from the camera. X and Z put the model 0.5 to 1.5
        /// units out on a bearing 10 to 40 degrees off the view yaw, and Y follows pitch. Example,
        /// pistol at yaw 0 and pitch 0: X = -1.5·sin(-10°) ≈ 0.26, Y = 1.5·cos(-110°) ≈ -0.51, Z =
        /// -1.5·cos(-10°) ≈ -1.48, which is ahead, to the right and below the eye.
        /// </summary>
        private void SetStandardOffsets()
        {
            switch (player.CurrentWeapon)
            {
                case 0: weaponOffset = new Vector3(-1.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 10)),
                    (1.5f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 20)),
                    -1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 10)));
                    break;
                case 1: weaponOffset = new Vector3(-0.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                    (0.1f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 60)) - 1f,
                    -0.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 2: weaponOffset = new Vector3(-0.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                   (0.1f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 60)) - 0.5f,
                    -0.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 3: weaponOffset = new Vector3(-1f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                   (0.1f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 60)) - 1f,
                    -1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 4: weaponOffset = new Vector3(-1f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                   (0.1f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 60)) - 1f,
                    -1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 5: weaponOffset = new Vector3(-1.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 20)),
                    (1.5f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 20)),
                    -1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 20)));
                    break;
                default: weaponOffset = new Vector3(-0.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                   (0.1f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 60)) - 1f,
                    -0.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
            }
        }

        /// <summary>
        /// Aimed offsets put most weapons straight ahead on the view yaw, just below the eye.
        /// Example, pistol at pitch 0: Y = 2·cos(-90°) - 0.17 = -0.17 and Z = -2 at yaw 0. Weapon 3
        /// keeps its hip offset, while weapon 1 and the default case get no horizontal offset.
        /// </summary>
        private void SetIronSightsOffsets()
        {
            switch (player.CurrentWeapon)
            {
                case 0: weaponOffset = new Vector3(-2f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw)),
                    (2f) * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90)) - 0.17f,
                    -2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw)));
                    break;
                case 1: weaponOffset = new Vector3(0f,
                    OurGame.Camera.Position.Y - 3.6f, 0f);
                    break;
                case 2: weaponOffset = new Vector3(-2f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw)),
                    (2f) * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 88)) - 0.4f,
                    -2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw)));
                    break;
                case 3: weaponOffset = new Vector3(-1f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                   (0.1f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 60)) - 1,
                    -1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 4: weaponOffset = new Vector3(-1.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw)),
                    (1.5f) * (float)Math.Cos(MathHelper.ToRadians((OurGame.Camera.cameraPitch - 90) - 1.5f)) - 0.2f,
                    -1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw)));
                    break;
                case 5: weaponOffset = new Vector3(-2f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw)),
                    (2f) * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90)) - 0.2f,
                    -2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw)));
                    break;
                default: weaponOffset = new Vector3(0f,
                    OurGame.Camera.Position.Y - 3.6f, 0f);
                    break;
            }
        }

        #endregion

        #region "Melee Attack"

        /// <summary>
        /// Stabs along the view from the player's position. The first living zombie in list order
        /// whose bound sphere the ray meets within 5 units takes 30 damage and is shoved 5 units
        /// along the view at floor height 1.1. If the shove lands in scenery, it is retried from
        /// the old spot one unit shorter each time. A kill starts the death clip, drops a stain and
        /// awards 100. Either way only that one zombie is struck.
        /// </summary>
        private void meleeAttack()
        {
            Ray ray = new Ray(player.Position, GetCameraDirection());
            OurGame.sound.Play("Whoosh2");
            knifeTimer = 10;
            foreach (Creature zombie in nearZombies)
            {
                if (zombie.IsAlive)
                {

                    // A miss returns null, and a lifted comparison of null with 5 is false, so
                    // only hits nearer than 5 units pass.
                    if (ray.Intersects(zombie.BoundSphere) < 5f && ray.Intersects(zombie.BoundSphere) != null)
                    {
                        float distance = 5f;
                        // decHealth's return value becomes IsAlive and chooses between the two
                        // branches below.
                        zombie.IsAlive = zombie.decHealth(30);
                        Vector3 prevPos = zombie.Position;
                        zombie.Position += distance * GetCameraDirection();
                        zombie.Position = new Vector3(zombie.Position.X, 1.1f, zombie.Position.Z);
                        while (zombieInWall(zombie))
                        {
                            zombie.Position = prevPos;
                            distance--;
                            zombie.Position += distance * GetCameraDirection();
                            zombie.Position = new Vector3(zombie.Position.X, 1.1f, zombie.Position.Z);
                        }
                        if (zombie.IsAlive)
                            break;
                        else
                        {
                            // DeathCounter 1000 starts the countdown that MoveZombie uses to
                            // freeze the corpse and later free the slot for recycling.
                            zombie.IsAlive = false;
                            zombie.IsDying = true;
                            zombie.DeathCounter = 1000;
                            zombie.IsAttacking = false;

                            SkinningData skinningData = zombie.Model.Tag as SkinningData;
                            if (skinningData == null)
                                throw new InvalidOperationException
                                    ("This model does not contain a SkinningData tag.");

                            AnimationClip clip = skinningData.AnimationClips[animations[3]];

                            zombie.AnimationPlayer.StartClip(clip);
                            pool[poolCounter].Position = zombie.Position;
                            pool[poolCounter++].IsActive = true;                            
                            poolCounter = poolCounter % 25;
                            zombie.Chasing = true;
                            OurGame.sound.Play("ZombieYells");
                            hit++;
                            zombiesKilledInGame++;
                            // Any award still pending is paid before this one replaces it.
                            if (pointsTimer > 0)
                                player.Bounty += pointsAdded;
                            pointsTimer = 60;
                            pointsAdded = 100;
                            break;
                        }
                    }
                }
            }

        }

        #endregion

        #region "Help Functions"

        /// <summary>
        /// Returns true as soon as any zombie in the full list is alive, and false for an empty
        /// list.
        /// </summary>
        private bool zombiesStillAlive()
        {
            foreach (Creature zombie in zombies)
            {
                if (zombie.IsAlive)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Recycles the first zombie that is neither alive nor dying, or appends a new one when
        /// none is free. A recycled zombie is reset for the current level, given a random heading
        /// and placed at a random spawn point of the level, then starts Walk1 or Walk2 at random.
        /// </summary>
        private void AddZombie()        // Initial spawn
        {
            int pos = 0;
            foreach (Creature zombie in zombies)
            {
                if (!zombie.IsAlive && !zombie.IsDying)
                {
                    zombie.Reset(this.Level);
                    // pos advances with the loop, so zombies[pos] is the same object as zombie.
                    zombies[pos].IsAlive = true;
                    zombies[pos].NewAnimation = true;
                    zombies[pos].Rotation = new Vector3(rand.Next(360), 0, 0);
                    Vector3 zombiePos = (Vector3)spawnPoints[(this.Level - 1) % maxLevels].GetValue(rand.Next(spawnPoints[(this.Level - 1) % maxLevels].Length));
                    BoundingSphere spawnCheck = new BoundingSphere(zombiePos, 0.5f);
                    int count = 10;
                    // Redraws the spawn point while its small sphere is not wholly outside the
                    // view frustum, at most 10 more times. After the 10th redraw the last point is
                    // kept even if it is in view.
                    while (frustum.CullTest(spawnCheck) != Frustum.CullResult.TotallyOutside)
                    {
                        zombiePos = (Vector3)spawnPoints[(this.Level - 1) % maxLevels].GetValue(rand.Next(spawnPoints[(this.Level - 1) % maxLevels].Length));
                        spawnCheck = new BoundingSphere(zombiePos, 0.5f);
                        count--;
                        if (count <= 0)
                            break;
                    }
                    zombies[pos].Position = zombiePos;
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");



                    // rand.Next(2) + 1 is 1 or 2, the two walk clips in animations.
                    int random = rand.Next(2) + 1;

                    AnimationClip clip = skinningData.AnimationClips[animations[random]];

                    zombie.AnimationPlayer.StartClip(clip);




                    zombiesRecycled++;
                    return;
                }

                pos++;
            }

            // When no slot is free, a new zombie with one of the four models at random is appended
            // at a random spawn point of the level. NewAnimation makes UpdateZombie choose its
            // first clip.
            int numZombies = zombies.Count;
            int zombieModelIndex = rand.Next(4);

            zombies.Add(new Creature(zombieModels[zombieModelIndex], bloodModel, this.Level));
            zombies[numZombies].IsAlive = true;
            zombies[numZombies].NewAnimation = true;
            zombies[numZombies].Rotation = new Vector3(rand.Next(360), 0, 0);
            zombies[numZombies].Position = (Vector3)spawnPoints[(this.Level - 1) % maxLevels].GetValue(rand.Next(spawnPoints[(this.Level - 1) % maxLevels].Length));
        }

        /// <summary>
        /// Appends a new zombie at the given position, with no spawn-point draw and no recycling.
        /// </summary>
        private void AddZombie(Vector3 pos)
        {
            int numZombies = zombies.Count;
            int zombieModelIndex = rand.Next(4);
            zombies.Add(new Creature(zombieModels[zombieModelIndex], bloodModel, this.Level));
            zombies[numZombies].IsAlive = true;
            zombies[numZombies].NewAnimation = true;
            zombies[numZombies].Rotation = new Vector3(rand.Next(360), 0, 0);
            zombies[numZombies].Position = pos;


        }


        /// <summary>
        /// Refreshes the zombie's bound sphere at its current position, then tests it against the
        /// scenery boxes last gathered within 50 units of the player.
        /// </summary>
        private bool zombieInWall(Creature zombie)
        {
            zombie.SetBoundSphere();
            foreach (BoundingBox box in nearSceneryBoxes)
            {
                if (zombie.BoundSphere.Intersects(box))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a living zombie's bound sphere meets a 3-unit sphere around the player.
        /// UpdateCamera uses it to undo a move into a zombie.
        /// </summary>
        private bool checkBorders()
        {
            BoundingSphere camSphere =
                new BoundingSphere(OurGame.Camera.Position + new Vector3(0, -1.0f, 0), 0.3f);
            BoundingSphere playSphere =
               new BoundingSphere(player.Position, 3.0f);
            foreach (Creature zombie in nearZombies)
            {
                if (zombie.IsAlive && playSphere.Intersects(zombie.BoundSphere))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tests a 0.3-radius sphere one unit below the requested position against the near scenery
        /// boxes. UpdateCamera calls it once per axis.
        /// </summary>
        private bool collisionTest(Vector3 requestedPosition)
        {
            BoundingSphere sphere =
                new BoundingSphere(requestedPosition + new Vector3(0, -1.0f, 0), 0.3f);
            foreach (BoundingBox box in nearSceneryBoxes)
            {
                if (sphere.Intersects(box))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the camera's yaw and pitch, kept in degrees, into a unit view vector by rotating
        /// Forward. At yaw 0 and pitch 0 the result is (0, 0, -1).
        /// </summary>
        private Vector3 GetCameraDirection()
        {
            Matrix view = Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(OurGame.Camera.cameraYaw), MathHelper.ToRadians(OurGame.Camera.cameraPitch), 0);
            return Vector3.Normalize(Vector3.Transform(Vector3.Forward, view));
        }

        /// <summary>
        /// Uses only angle.X, in radians. The negated Y rotation flips the rotated Forward, so the
        /// result is (sin a, 0, cos a); with ComputeAngle's Atan2(dx, dz) that points from origin
        /// to target. Example: a = π/2 gives (1, 0, 0).
        /// </summary>
        private Vector3 GetObjectDirection(Vector3 angle)
        {
            Matrix view = -Matrix.CreateRotationY(angle.X);
            return Vector3.Normalize(Vector3.Transform(Vector3.Forward, view));
        }


        #endregion

        #region "Draw Scene"

        /// <summary>
        /// Draws the 3D world, then one sprite pass over it. The 3D pass covers the level with mesh
        /// culling, the pickup, stains, optional debug spheres, zombies, survivors and the weapon.
        /// The sprite pass adds the scope or crosshair, damage arrows, the knife and the HUD.
        /// knifeTimer and the HUD clocks tick once per draw here, and each drawn zombie's blood
        /// counter is decremented.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Matrix world = Matrix.Identity;
            // Restores opaque, depth-tested drawing for the 3D pass, since the previous draw's
            // sprite batch can leave other device states set.
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.Clear(new Color(new Vector3(0.1f)));
            // drawingScene makes DrawObject reset and count drawnMeshes only for the level model.
            drawingScene = true;
            DrawObject(level.LevelModel, ref world, OurGame.Camera.Projection, OurGame.Camera.View, true);
            drawingScene = false;


            Matrix modelTransform;
            #region "Draw Powerup"

            // The pickup spins by RotationAngle degrees, which updatePowerUps advances each
            // update.
            if (powerUp.IsAlive)
            {
                modelTransform = Matrix.CreateRotationY(MathHelper.ToRadians(powerUp.RotationAngle)) *
                    Matrix.CreateTranslation(powerUp.Position);
                DrawObject(powerUp.Model, ref modelTransform, OurGame.Camera.Projection,
                        OurGame.Camera.View, false);
            }

            #endregion

            #region "Draw Spheres"

            // Stains are drawn flat at height 0.2, using only the X and Z of where the zombie
            // died.
            for (int i = 0; i < 25; i++)
            {
                if (pool[i].IsActive)
                {
                    modelTransform = Matrix.CreateTranslation(new Vector3(pool[i].Position.X, 0.2f, pool[i].Position.Z));
                    DrawObject(bloodPoolModel, ref modelTransform, OurGame.Camera.Projection,
                        OurGame.Camera.View, false);
                }
            }

            // zSpheresOn and spheresOn draw the bullet model scaled to each sphere's radius,
            // showing head, scenery, zombie and survivor spheres.
            if (zSpheresOn)
                foreach (Creature zombie in zombies)
                {
                    modelTransform = Matrix.CreateScale(zombie.HeadSphere.Radius) *
                        Matrix.CreateTranslation(zombie.HeadSphere.Center);
                    DrawObject(bulletModel, ref modelTransform, OurGame.Camera.Projection,
                        OurGame.Camera.View, false);
                }
            if (spheresOn)
            {
                foreach (BoundingSphere bSphere in level.IntersectSpheres)
                {
                    modelTransform = Matrix.CreateScale(bSphere.Radius) *
                        Matrix.CreateTranslation(bSphere.Center);
                    DrawObject(bulletModel, ref modelTransform, OurGame.Camera.Projection,
                        OurGame.Camera.View, false);
                }

                foreach (Creature zombie in zombies)
                {
                    modelTransform = Matrix.CreateScale(zombie.BoundSphere.Radius) *
                        Matrix.CreateTranslation(zombie.BoundSphere.Center);
                    DrawObject(bulletModel, ref modelTransform, OurGame.Camera.Projection,
                        OurGame.Camera.View, false);
                }


                foreach (Survivor survivor in survivors)
                {
                    modelTransform = Matrix.CreateScale(survivor.BoundSphere.Radius) * Matrix.CreateRotationY(MathHelper.ToRadians(survivor.Rotation.X)) *
                        Matrix.CreateTranslation(survivor.BoundSphere.Center);
                    DrawObject(bulletModel, ref modelTransform, OurGame.Camera.Projection,
                        OurGame.Camera.View, false);
                }


            }

            #endregion

            Matrix zombieModelTransform;
            Matrix willeyModelTransform;
            // Living zombies are culled against the frustum, while dying ones are always drawn so
            // their death clip keeps playing. The splatter follows while BloodCounter is above
            // zero, and decBloodCount runs only for zombies drawn this time, so a culled zombie's
            // counter waits.
            foreach (Creature zombie in nearZombies)
            {
                zombieModelTransform = Matrix.CreateRotationY(zombie.Rotation.X) *
                    Matrix.CreateTranslation(zombie.Position);

                if (zombie.IsAlive || zombie.IsDying)
                {
                    if (frustum.CullTest(zombie.BoundSphere) != Frustum.CullResult.TotallyOutside
                        || zombie.IsDying)
                    {
                        DrawSkinnedObject(gameTime, zombie, zombieModelTransform, OurGame.Camera.Projection, OurGame.Camera.View);
                        if (zombie.BloodCounter > 0)
                        {
                            willeyModelTransform = Matrix.CreateRotationY(zombie.Rotation.X) *
                                Matrix.CreateTranslation(zombie.Position + zombie.BloodOffset);
                            DrawSkinnedObject(gameTime, zombie.BloodSplatter, willeyModelTransform, OurGame.Camera.Projection, OurGame.Camera.View);
                            
                        }

                        zombie.decBloodCount();
                    }
                }

            }
            // Survivor rotation is stored in degrees and converted here. Zombie rotation is used
            // directly as radians.
            foreach (Survivor survivor in survivors)
            {
                if (survivor.IsAlive)
                {
                    willeyModelTransform = Matrix.CreateRotationY(MathHelper.ToRadians(survivor.Rotation.X)) *
                        Matrix.CreateTranslation(survivor.Position);

                    DrawSkinnedObject(gameTime, survivor, willeyModelTransform, OurGame.Camera.Projection, OurGame.Camera.View);

                }
            }

            Matrix weaponModelTransform;
            // The scope view and a running stab both hide the weapon model. The model is pitched
            // by camera pitch plus recoil, yawed with the camera, then moved to weaponPos.
            if (!scopeView)
            {
                weaponModelTransform = Matrix.CreateRotationX(MathHelper.ToRadians(OurGame.Camera.cameraPitch + weaponAngle)) *
                    Matrix.CreateRotationY(MathHelper.ToRadians(OurGame.Camera.cameraYaw));

                weaponModelTransform *= Matrix.CreateTranslation(weaponPos);

                if (knifeTimer < 0)
                    DrawLighterObject(weapon[player.CurrentWeapon].Model, ref weaponModelTransform,
                        OurGame.Camera.Projection, OurGame.Camera.View, false);
            }

            OurGame.SpriteBatch.Begin();
            Vector2 fullScopeVector;
            // Subtracting 640 and 360 centres an image 1280 by 720 on the viewport.
            fullScopeVector = new Vector2((OurGame.GraphicsDevice.Viewport.Width / 2) - 640,
                (OurGame.GraphicsDevice.Viewport.Height / 2) - 360);

            // The scope overlay replaces the crosshair, and iron sights hide it except for weapon
            // 3. The crosshair rises 2 pixels per degree of recoil.
            if (scopeView && knifeTimer < 0)
                OurGame.SpriteBatch.Draw(scopeFullTexture, fullScopeVector, Color.White);
            else if (!ironSights || player.CurrentWeapon == 3)
                OurGame.SpriteBatch.Draw(crossHairTexture, new Vector2(crossX, crossY - (2 * weaponAngle)), Color.White);

            #region "Damage indicator"

            float angle;
            // Each zombie that is hitting the player adds an arrow rotated about the screen
            // centre. Its angle comes from the camera yaw and the bearing ComputeAngle gives from
            // player to zombie.
            foreach (Creature zombie in nearZombies)
            {
                if (zombie.IsAlive && zombie.IsHitting)
                {
                    angle = -(float)(Math.PI - (MathHelper.ToRadians(OurGame.Camera.cameraYaw) - (ComputeAngle(player.Position, zombie.Position))));
                    OurGame.SpriteBatch.Draw(damageIndText, screenCenter, null, Color.White, angle, new Vector2(32, 64),
                                1, SpriteEffects.None, 0);
                }

            }

            #endregion

            #region "Melee attack"

            // knifeTimer is post-decremented every draw, so the knife sprite shows on the 10 draws
            // after a stab sets it to 10.
            if (knifeTimer-- > 0)
                OurGame.SpriteBatch.Draw(knifeTexture, screenCenter, Color.White);

            #endregion

            // The HUD uses the same sprite batch, so it lies over everything drawn above.
            drawHUD(gameTime);
            OurGame.SpriteBatch.End();


            base.Draw(gameTime);
        }

        #endregion

        #region "Draw HUD"

        /// <summary>
        /// Draws text at fixed pixel positions, most strings twice: a black copy 2 pixels up and
        /// left as a shadow, then the coloured one. It also clears the one-draw prompt flags set by
        /// UpdateSurvivors and counts down the headshot, new-level and unlock banners.
        /// </summary>
        private void drawHUD(GameTime gTime)
        {
            int leftTextY = 40;
            int rightTextY = 40;

            //health

            OurGame.SpriteBatch.DrawString(fontArial, "Health", new Vector2(98, leftTextY - 2), Color.Black);
            OurGame.SpriteBatch.DrawString(fontArial, "Health", new Vector2(100, leftTextY), Color.Red);
            Color barColor;
            if (player.Health >= 50)
                barColor = Color.Green;
            else if (player.Health >= 25)
                barColor = Color.Yellow;
            else
                barColor = Color.Red;
            // Bar width is 200 pixels scaled by Health / 100, and the same width is cut from the
            // texture, so the bar is cropped rather than squeezed. Example: Health 60 gives 120
            // pixels in green, since 60 ≥ 50; Health 20 gives 40 pixels in red.
            Rectangle healthRect = new Rectangle(0, 0, (int)(200 * ((float)player.Health / 100)), 30);
            // The += inside the rectangle moves leftTextY to 85, and the outline below is drawn on
            // that same line.
            Rectangle healthPos = new Rectangle(100, leftTextY += 45, (int)(200 * ((float)player.Health / 100)), 30);
            OurGame.SpriteBatch.Draw(healthBarTexture, healthPos, healthRect, barColor);
            OurGame.SpriteBatch.Draw(healthBarOutlineTexture,
            new Vector2(100, leftTextY),
            barColor);
            leftTextY += 40;

            //remaining kills
            OurGame.SpriteBatch.DrawString(fontArial, "Remaining Kills: " + (level.ZombiesForNextLevel - hit), new Vector2(98, leftTextY - 2), Color.Black);
            OurGame.SpriteBatch.DrawString(fontArial, "Remaining Kills: " + (level.ZombiesForNextLevel - hit), new Vector2(100, leftTextY), Color.Red);
            leftTextY += 40;

            //bounty
            OurGame.SpriteBatch.DrawString(fontArial, "Bounty Earned", new Vector2(898, rightTextY - 2), Color.Black);
            OurGame.SpriteBatch.DrawString(fontArial, "Bounty Earned", new Vector2(900, rightTextY), Color.Red);
            rightTextY += 40;
            OurGame.SpriteBatch.DrawString(fontArial, "$" + player.Bounty, new Vector2(938, rightTextY - 2), Color.Black);
            OurGame.SpriteBatch.DrawString(fontArial, "$" + player.Bounty, new Vector2(940, rightTextY), Color.Red);

            #region "Simon says +$50"

            // pointsTimer falls from 60 to 1 in Update. The lerp slides "$N" from the screen centre
            // (600,360) to the bounty readout over 60 frames.
            if (pointsTimer > 0)
            {
                float x = MathHelper.Lerp(600, 940, (60 - pointsTimer) / 60f);
                float y = MathHelper.Lerp(360, rightTextY, (60 - pointsTimer) / 60f);
                OurGame.SpriteBatch.DrawString(fontArial, "$" + pointsAdded, new Vector2(x, y), Color.White);
            }

            #endregion

            leftTextY += 40;
		
				
            #region "Save a Survivor"

            // The prompt shows only while no rescue is in progress, and the flag is cleared once
            // drawn. UpdateSurvivors sets it again on each update the player stays within 10
            // units.
            if (nearSurvivor && survivorBeingSaved == null)
            {
                OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "(", new Vector2(598, 380), Color.White, 0f, Vector2.Zero, 0.45f, SpriteEffects.None, 1);
                OurGame.SpriteBatch.DrawString(fontArial, "Hold     to save", new Vector2(523, 398), Color.Black);
                OurGame.SpriteBatch.DrawString(fontArial, "Hold     to save", new Vector2(525, 400), Color.Red);
                nearSurvivor = false;
            }
            // Also cleared after drawing, so the Saving text shows only while holding Y keeps
            // renewing it.
            if (survivorBeingSaved != null)
            {
                OurGame.SpriteBatch.DrawString(fontArial, "Saving a survivor", new Vector2(523, 398), Color.Black);
                OurGame.SpriteBatch.DrawString(fontArial, "Saving a survivor", new Vector2(525, 400), Color.Red);
                survivorBeingSaved = null;
            }

            #endregion

            #region "Bottom Left Text Strings"

            leftTextY += 20;
            OurGame.SpriteBatch.DrawString(fontArial, "Level: " + this.Level, new Vector2(98, 623), Color.Black);
            OurGame.SpriteBatch.DrawString(fontArial, "Level: " + this.Level, new Vector2(100, 625), Color.Red);

            #endregion

            #region "Bottom right Text Strings"

            OurGame.SpriteBatch.DrawString(fontArial, weapon[player.CurrentWeapon].Name, new Vector2(898, 588), Color.Black);
            OurGame.SpriteBatch.DrawString(fontArial, weapon[player.CurrentWeapon].Name, new Vector2(900, 590), Color.Red);
            int nextAmmoPos = 900;
            // Under 15 bullets, each one is drawn as a bar 10 pixels apart; from 15 up, the count
            // is printed.
            if (weapon[player.CurrentWeapon].BulletsInClip < 15)
            {
                for (int numBullets = 0; numBullets < weapon[player.CurrentWeapon].BulletsInClip; numBullets++)
                {
                    OurGame.SpriteBatch.DrawString(fontArial, "I", new Vector2(nextAmmoPos - 2, 623), Color.Black);
                    OurGame.SpriteBatch.DrawString(fontArial, "I", new Vector2(nextAmmoPos, 625), Color.Red);
                    nextAmmoPos += 10;
                }
            }
            else
            {
                OurGame.SpriteBatch.DrawString(fontArial, weapon[player.CurrentWeapon].BulletsInClip.ToString(), new Vector2(nextAmmoPos - 2, 623), Color.Black);
                OurGame.SpriteBatch.DrawString(fontArial, weapon[player.CurrentWeapon].BulletsInClip.ToString(), new Vector2(nextAmmoPos, 625), Color.Red);
            }

            #endregion

            #region "HeadShot Strings"

            // Post-decrement shows the banner for 50 draws after the clock is set to 50.
            if (headShotClock-- > 0)
            {
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "HeadShot", new Vector2(498, 198), Color.Black);
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "HeadShot", new Vector2(500, 200), Color.Red);

            }

            #endregion

            #region "New Level Text Message"

            // The test is ≥ 0 before decrementing, so the banner shows for 121 draws after the
            // counter is set to 120.
            if (newLevelMsgCounter-- >= 0)
            {
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Level " + this.Level, new Vector2(523, 198), Color.Black);
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Level " + this.Level, new Vector2(525, 200), Color.Red);
            }

            #endregion
            string wpnStr = "";
            #region "New Weapon Text Message"

            // The weapon name comes from the level ResetLevel just entered, and only levels 4, 6
            // and 8 set the timer. Each line is centred by subtracting half its measured width
            // from the viewport centre.
            if (unlockedDisplayTimer-- >= 0)
            {
                float strCenter = GraphicsDevice.Viewport.Width / 2f;
                
                switch (this.Level)
                {
                    case 4:
                        wpnStr = "Semi-Auto Rifle";
                        break;
                    case 6:
                        wpnStr = "Pump Shotgun";
                            break;
                    case 8:
                        wpnStr = "Assault Rifle";
                        break;
                }

                float xOffset = OurGame.bigShlopFont.MeasureString("Weapon Unlocked!").X / 2;
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Weapon Unlocked!", new Vector2(strCenter - xOffset - 2, 298), Color.Black);
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Weapon Unlocked!", new Vector2(strCenter - xOffset, 300), Color.Lime);
                xOffset = OurGame.bigShlopFont.MeasureString(wpnStr).X/2;
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, wpnStr, new Vector2(strCenter - xOffset - 2, 398), Color.Black);
                OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, wpnStr, new Vector2(strCenter - xOffset, 400), Color.Lime);

            }

            #endregion

            #region "Reload icon"

            // The reload hint shows while fewer than 3 bullets remain in the clip.
            if (weapon[player.CurrentWeapon].BulletsInClip < 3)
            {
                OurGame.SpriteBatch.DrawString(OurGame.controllerFont, "&", new Vector2(570, 270), Color.White, 0f, Vector2.Zero, 0.45f, SpriteEffects.None, 1);
                OurGame.SpriteBatch.DrawString(fontArial, "Reload", new Vector2(618, 289), Color.Black);
                OurGame.SpriteBatch.DrawString(fontArial, "Reload", new Vector2(620, 291), Color.Red);
            }

            #endregion
        }

        #endregion

        #region "Draw Methods"

        /// <summary>
        /// Advances the sprite's animation by the elapsed game time and draws each mesh with the
        /// resulting skin transforms. The world matrix goes only to AnimationPlayer.Update; the
        /// effects here receive bones, view and projection.
        /// </summary>
        private void DrawSkinnedObject(GameTime gametime, Sprite3D sprite, Matrix world, Matrix projection, Matrix view)
        {
            // levelComplete freezes every skinned model during the fade, because StateChanged
            // keeps this state drawn while its updates are off.
            if (sprite.Animate && !levelComplete)
            {
                sprite.AnimationPlayer.Update(gametime.ElapsedGameTime,
                    true, world);
            }
            Matrix[] bones = sprite.AnimationPlayer.GetSkinTransforms();

            foreach (ModelMesh mesh in sprite.Model.Meshes)
            {
                foreach (SkinnedEffect effect in mesh.Effects)
                {
                    // Every mesh must be built with SkinnedEffect, or the cast throws.
                    effect.SetBoneTransforms(bones);
                    effect.View = view;
                    effect.Projection = projection;
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws a static model with default lighting, 0.6 ambient and fog from 5 to 150 units in
        /// the same 0.1 grey as the clear colour. When testFrustum is set, each mesh's bounding
        /// sphere is culled. Every mesh effect must be a BasicEffect, or the cast in the loop
        /// throws.
        /// </summary>
        private void DrawObject(Model model, ref Matrix world, Matrix projection, Matrix view, bool testFrustum)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            // drawnMeshes is reset and counted only while Draw has drawingScene set, which happens
            // for the level model alone.
            if (drawingScene)
                drawnMeshes = 0;
            foreach (ModelMesh mesh in model.Meshes)
            {
                if (!testFrustum || frustum.CullTest(mesh.BoundingSphere) != Frustum.CullResult.TotallyOutside)
                {
                    if (drawingScene)
                    {
                        drawnMeshes++;
                    }
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.FogEnabled = true;
                        effect.FogColor = new Vector3(0.1f);
                        effect.FogStart = 5;
                        effect.FogEnd = 150;
                        effect.EnableDefaultLighting();
                        effect.PreferPerPixelLighting = false;

                        effect.AmbientLightColor = new Vector3(0.6f);
                        effect.EmissiveColor = new Vector3(0.4f);

                        effect.World = world;
                        effect.Projection = projection;
                        effect.View = view;
                    }
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Same steps as DrawObject except ambient light is 1.0 instead of 0.6, so the weapon drawn
        /// with it is brighter than the scene.
        /// </summary>
        private void DrawLighterObject(Model model, ref Matrix world, Matrix projection, Matrix view, bool testFrustum)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            if (drawingScene)
                drawnMeshes = 0;
            foreach (ModelMesh mesh in model.Meshes)
            {
                if (!testFrustum || frustum.CullTest(mesh.BoundingSphere) != Frustum.CullResult.TotallyOutside)
                {
                    if (drawingScene)
                    {
                        drawnMeshes++;
                    }
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        effect.FogEnabled = true;
                        effect.FogColor = new Vector3(0.1f);
                        effect.FogStart = 5;
                        effect.FogEnd = 150;
                        effect.EnableDefaultLighting();
                        effect.PreferPerPixelLighting = false;

                        effect.AmbientLightColor = new Vector3(1f);
                        effect.EmissiveColor = new Vector3(0.4f);

                        effect.World = world;
                        effect.Projection = projection;
                        effect.View = view;
                    }
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Places a bullet sprite at the camera, marks it alive, stores the current view direction
        /// in bulletDir and restarts bulletWait.
        /// </summary>
        private void CreateBullet(Sprite3D bullet)
        {
            bullet.Position = OurGame.Camera.Position;
            bullet.IsAlive = true;
            bulletDir = GetCameraDirection();
            bulletWait = 0;
        }

        #endregion

        #region "Survivor Update"

        /// <summary>
        /// For each living survivor within 10 units, a fresh Y press selects it and sets
        /// survivorSaveCounter to 180 for that update. Each later update with Y held takes one off,
        /// and at 0 the survivor is saved and leaves play. Example: press, then hold for 180 more
        /// updates. The counter is shared, so two survivors in range count it down twice per
        /// update.
        /// </summary>
        private void UpdateSurvivors()
        {
            bool decreaseSurvivorsAlive = false;
            PlayerIndex playerIndex;
            foreach (Survivor survivor in survivors)
            {
                if (survivor.IsAlive)
                {
                    if (Vector3.Distance(player.Position, survivor.Position) < 10)
                    {
                        nearSurvivor = true;
                        if (OurGame.input.WasPressed(PlayerIndexInControl.Value, Buttons.Y, Keys.Y, out playerIndex))
                        {
                            survivorBeingSaved = survivor;
                            survivorSaveCounter = 180;
                            continue;
                        }
                        if (OurGame.input.KeyboardState.IsKeyDown(Keys.Y) || OurGame.input.GamePads[(int)PlayerIndexInControl.Value].IsButtonDown(Buttons.Y))
                        {
                            survivorSaveCounter--;
                            survivorBeingSaved = survivor;
                            if (survivorSaveCounter <= 0)
                            {
                                survivorBeingSaved = null;
                                survivor.IsAlive = false;
                                nearSurvivor = false;
                                survivorsSaved++;
                                survivorsSavedInGame++;
                                decreaseSurvivorsAlive = true;
                            }
                            // Saving 75 percent of the list sets allSurvivorsSaved; with four
                            // survivors that is 3 saves.
                            if (survivorsSaved >= survivors.Count * 0.75)
                                allSurvivorsSaved = true;
                        }
                    }
                }
            }

            if (decreaseSurvivorsAlive)
            {
                // A completed save is worth 500 bounty. Points still pending are paid first.
                if (pointsTimer > 0)
                    player.Bounty += pointsAdded;
                pointsAdded = 500;
                pointsTimer = 60;
            }
        }

        #endregion

        #region "Zombie Update (And World Position Calcs)"

        /// <summary>
        /// Flags the level cleared when kills reach the target, then moves and animates each
        /// zombie. A zombie that was alive when MoveZombie began takes 1 health per update from any
        /// survivor within 1 unit. A survivor at 0 health or below is taken out of play.
        /// </summary>
        private void UpdateEnemies()
        {
            bool decreaseSurvivorsAlive = false;
            Vector3 survivorSpawnLocation = Vector3.Zero;

            List<Creature> zombiesDead = new List<Creature>();

            BoundingSphere playBound = new BoundingSphere(player.Position, 2);
            if (hit >= level.ZombiesForNextLevel)
            {
                zombiesKilled = true;
            }
            foreach (Creature zombie in nearZombies)
            {

                MoveZombie(zombiesDead, ref playBound, zombie);

                UpdateZombie(zombie);
               
                foreach (Survivor survivor in survivors)
                {
                    if (!zombiesDead.Contains(zombie) && Vector3.Distance(survivor.Position, zombie.Position) < 1)
                    {
                        survivor.DecHealth(1);
                    }

                    if (survivor.IsAlive && survivor.Health <= 0)
                    {
                        survivor.IsAlive = false;
                        decreaseSurvivorsAlive = true;
                        survivorSpawnLocation = survivor.Position;
                        break;
                    }
                    // Once a survivor has died this update the flag stays set, so for every later
                    // zombie the inner loop stops after the first survivor.
                    if (decreaseSurvivorsAlive)
                        break;
                }
            }
        }

        /// <summary>
        /// Starts a new clip only when NewAnimation is set, then clears the flag. A chasing zombie
        /// gets Run1 and any other gets Walk1. When attacking within 6 units of the player, this is
        /// replaced by Attack1 or Attack2 chosen by rand.Next(2) + 4.
        /// </summary>
        private void UpdateZombie(Creature zombie)
        {
            if (zombie.IsAlive && zombie.NewAnimation == true)
            {
                if (zombie.Chasing == true)
                {
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    AnimationClip clip = skinningData.AnimationClips[animations[6]];

                    zombie.AnimationPlayer.StartClip(clip);
                }
                else
                {
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    AnimationClip clip = skinningData.AnimationClips[animations[1]];



                    zombie.AnimationPlayer.StartClip(clip);
                }
                if (zombie.IsAttacking && Vector3.Distance(player.Position, zombie.Position) < 6)
                {

                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    int num = rand.Next(2) + 4;

                    AnimationClip clip = skinningData.AnimationClips[animations[num]];



                    zombie.AnimationPlayer.StartClip(clip);
                    zombie.NewAnimation = false;
                    return;
                }
                if (zombie.Chasing)
                {
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    AnimationClip clip = skinningData.AnimationClips[animations[6]];



                    zombie.AnimationPlayer.StartClip(clip);
                }

                zombie.NewAnimation = false;
            }
        }

        /// <summary>
        /// Runs one step of a zombie's behaviour in priority order: the dying countdown, attack
        /// damage, chasing, then looking and wandering for an unaware zombie. An unaware zombie
        /// gets a final 5-unit attack check.
        /// </summary>
        private void MoveZombie(List<Creature> zombiesDead, ref BoundingSphere playBound, Creature zombie)
        {
            // A dead or dying zombie is listed so that it no longer hurts the survivors.
            if (!zombie.IsAlive)
                zombiesDead.Add(zombie);

            // DeathCounter is post-decremented in both tests, so it falls by 2 per update. From
            // 1000, the first test meets 800 on the 101st update after the kill, which freezes the
            // animation and takes off only one. The second test then sees 0 on the 501st update,
            // and only then does AddZombie consider the slot free.
            if (zombie.IsDying)
            {
                if (zombie.DeathCounter-- == 800)
                {
                    zombie.Animate = false;
                    return;
                }
                if (zombie.DeathCounter-- <= 0)
                {
                    zombie.IsAlive = false;
                    zombie.IsDying = false;
                }
                return;
            }
            // An attacking zombie lands a hit when its AttackCounter reaches exactly 0, then waits
            // 60 updates. Each hit costs the player 10 health and runs the low rumble motor at
            // 0.75 for 30 updates.
            if (zombie.IsAttacking)
            {
                zombie.Chasing = true;
                if (!OurGame.sound.IsPlaying("ZombieYells"))
                    OurGame.sound.Play("ZombieYells");
                zombie.AttackCounter = zombie.AttackCounter - 1;
                if (zombie.AttackCounter == 0)
                {
                    zombie.AttackCounter = 60;
                    player.Health = player.Health - 10;
                    vibLoValue = 0.75f;
                    vibLoCount = 30;
                    zombie.IsHitting = true;
                }
            }
            // A chasing zombie steps toward the player and switches to attacking within 5 units.
            // Otherwise it clears the attack flags and keeps Run1, restarting the clip only when
            // another one is current.
            if (zombie.Chasing && zombie.IsAlive)
            {
                followPlayer(zombie);
                zombie.IncActionCounter();
                if (zombie.ActionCounter > 120)
                {
                    zombie.ActionCounter = 0;
                    zombie.IncActionStep();
                    if (zombie.ActionStep > 1)
                    {
                        zombie.ActionStep = 0;
                    }
                }
                if (zombie.IsAlive && Vector3.Distance(zombie.Position, player.Position) < 5)
                {

                    if (!zombie.IsAttacking)
                        zombie.NewAnimation = true;
                    zombie.IsAttacking = true;
                }
                else
                {
                    zombie.IsAttacking = false;
                    zombie.IsHitting = false;

                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    AnimationClip clip = skinningData.AnimationClips[animations[6]];



                    if (!clip.Equals(zombie.AnimationPlayer.CurrentClip))
                        zombie.AnimationPlayer.StartClip(clip);


                }

                return;
            }

            // An unaware zombie looks along its facing. If the ray meets the player's 2-unit
            // sphere nearer than every scenery bound sphere, it steps toward the player; otherwise
            // it creeps 0.01 units forward. Starting the scenery distance at 2000 means an
            // unobstructed sighting counts only within that range.
            if (zombie.IsAlive)
            {
                Ray ray = new Ray(zombie.Position, GetObjectDirection(zombie.Rotation));
                float? playDistance = ray.Intersects(playBound);
                float distance = 2000;
                foreach (BoundingSphere bSphere in level.BoundSpheres)
                {
                    float? sphereDistance = ray.Intersects(bSphere);
                    if (sphereDistance != null)
                        if (sphereDistance < distance && sphereDistance != null)
                            distance = (float)sphereDistance;
                }
                if (playDistance != null)
                {
                    if (playDistance < distance && playDistance != null)
                    {
                        followPlayer(zombie);
                    }
                    else
                    {
                        // pos is the reverse of the facing, so subtracting it moves the zombie
                        // 0.01 forward. On touching scenery it steps back, its bound sphere is
                        // parked 5 units up with radius 0.0001, and it turns by a random amount in
                        // [-1, 9) radians.
                        Vector3 pos = -GetObjectDirection(zombie.Rotation);
                        zombie.PrevPosition = zombie.Position;
                        zombie.Position -= 0.01f * pos;
                        zombie.BoundSphereCenter = zombie.Position + new Vector3(0, 1.0f, 0);
                        zombie.BoundSphereRadius = 1.4f;
                        foreach (BoundingSphere bSphere in level.BoundSpheres)
                        {
                            if (bSphere.Intersects(zombie.BoundSphere))
                            {
                                zombie.Position = zombie.PrevPosition;
                                zombie.BoundSphereCenter = zombie.Position + new Vector3(0, 5.0f, 0);
                                zombie.BoundSphereRadius = 0.0001f;
                                zombie.Rotation += new Vector3((float)(10 * rand.NextDouble() - 1), 0, 0);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Same creep and bump handling when the ray does not meet the player at all.
                    Vector3 pos = -GetObjectDirection(zombie.Rotation);
                    zombie.PrevPosition = zombie.Position;
                    zombie.Position -= 0.01f * pos;
                    zombie.BoundSphereCenter = zombie.Position + new Vector3(0, 1.0f, 0);
                    zombie.BoundSphereRadius = 1.4f;
                    foreach (BoundingSphere bSphere in level.BoundSpheres)
                    {
                        if (bSphere.Intersects(zombie.BoundSphere))
                        {
                            zombie.Position = zombie.PrevPosition;
                            zombie.BoundSphereCenter = zombie.Position + new Vector3(0, 5.0f, 0);
                            zombie.BoundSphereRadius = 0.0001f;
                            zombie.Rotation += new Vector3((float)(10 * rand.NextDouble() - 1), 0, 0);
                            break;
                        }
                    }
                }
                zombie.IncActionCounter();
                if (zombie.ActionCounter > 120)
                {
                    zombie.ActionCounter = 0;
                    zombie.IncActionStep();
                    if (zombie.ActionStep > 1)
                    {
                        zombie.ActionStep = 0;
                    }
                }
            }
            // Entering the 5-unit range sets NewAnimation so UpdateZombie picks an attack clip.
            // Leaving it clears the attacking and hitting flags.
            if (zombie.IsAlive && Vector3.Distance(zombie.Position, player.Position) < 5)
            {

                if (!zombie.IsAttacking)
                    zombie.NewAnimation = true;
                zombie.IsAttacking = true;
            }
            else
            {
                zombie.IsAttacking = false;
                zombie.IsHitting = false;
            }
        }

        /// <summary>
        /// Faces the zombie at the player and steps it 0.15 units along that bearing. Touching a
        /// scenery bound sphere undoes the step, turns it by a random amount in [-1, 1) radians and
        /// ends the chase, so it starts wandering.
        /// </summary>
        private void followPlayer(Creature zombie)
        {
            zombie.Rotation = new Vector3((float)ComputeAngle(zombie.Position, player.Position), 0, 0);
            Vector3 direction = GetObjectDirection(zombie.Rotation);
            zombie.PrevPosition = zombie.Position;
            zombie.Position += 0.15f * direction;
            zombie.SetBoundSphere();
            foreach (BoundingSphere sphere in level.BoundSpheres)
            {
                if (sphere.Intersects(zombie.BoundSphere))
                {
                    zombie.Position = zombie.PrevPosition;
                    zombie.SetBoundSphere();
                    zombie.Rotation += new Vector3((float)(2 * rand.NextDouble() - 1), 0, 0);
                    zombie.Chasing = false;
                    zombie.NewAnimation = true;
                    break;
                }
            }
            // The step is also undone if it brings the zombie into a 3-unit sphere around the
            // player, which keeps zombies from walking into the player.
            BoundingSphere playerBound = new BoundingSphere(player.Position, 3);
            if (zombie.BoundSphere.Intersects(playerBound))
            {
                zombie.Position = zombie.PrevPosition;
                zombie.SetBoundSphere();
            }
        }

        /// <summary>
        /// Bearing from origin to target in radians, measured from +Z toward +X to match
        /// GetObjectDirection. Example: (0,0,0) to (1,0,1) gives π/4.
        /// </summary>
        private double ComputeAngle(Vector3 origin, Vector3 target)
        {
            return Math.Atan2(target.X - origin.X, target.Z - origin.Z);
        }


        #endregion

        #region "Process Fire Weapon"

        /// <summary>
        /// Starts the high rumble at full for 9 updates and casts the shot. Weapon 3 casts five
        /// rays: the straight one and four with world-Z offsets of ±0.01 and ±0.015 added to the
        /// unit view vector. Every other weapon casts only the straight ray.
        /// </summary>
        private void fireWeapon()
        {

            vibHiValue = 1.0f;
            vibHiCount = 9.0f;
            Vector3[] spread = new Vector3[5];
            spread[0] = Vector3.Zero;
            spread[1] = new Vector3(0.0f, 0.0f, 0.01f);
            spread[2] = new Vector3(0.0f, 0.0f, -0.01f);
            spread[3] = new Vector3(0.0f, 0.0f, 0.015f);
            spread[4] = new Vector3(0.0f, 0.0f, -0.015f);

            if (player.CurrentWeapon == 3)
            {
                for (int i = 0; i < 5; i++)
                {
                    ProcessShot(spread, i);
                }
            }
            else
                ProcessShot(spread, 0);
        }

        /// <summary>
        /// Casts one shot ray from the camera and damages the nearest living zombie it meets, but
        /// only if that zombie is nearer than the nearest level intersect sphere. Each cast also
        /// rebuilds every zombie's spheres and makes every zombie within 50 units of the player
        /// start chasing.
        /// </summary>
        private void ProcessShot(Vector3[] spread, int i)
        {
            Ray ray = new Ray(OurGame.Camera.Position, GetCameraDirection() + spread[i]);
            muzzleFlashCounter = 10;
            float distance = 2000;
            float zombieDist = 3000;
            Creature closestZombie = null;
            foreach (BoundingSphere bSphere in level.IntersectSpheres)
            {
                float? sphereDistance = ray.Intersects(bSphere);
                if (sphereDistance != null)
                    if (sphereDistance < distance && sphereDistance != null)
                        distance = (float)sphereDistance;
            }

            foreach (Creature zombie in nearZombies)
            {
                // Spheres are rebuilt from the current position before testing, so the ray meets
                // the zombie where it stands now. The head sphere sits 2.1 units up with radius
                // 0.35.
                zombie.BoundSphereCenter = zombie.Position + new Vector3(0, 2, 0); ;
                zombie.BoundSphereRadius = 0.4f;
                zombie.HeadSphere = new BoundingSphere(zombie.Position + new Vector3(0, 2.1f, 0), 0.35f);

                zombie.SetBoundSphere();
                float? zombieDistance = ray.Intersects(zombie.BoundSphere);

                if (zombie.IsAlive && zombieDistance != null)
                    if (zombieDistance < zombieDist && zombieDistance != null)
                    {
                        zombieDist = (float)zombieDistance;
                        closestZombie = zombie;
                    }
                // Gunfire draws in every zombie within 50 units of the player, hit or not,
                // including ones behind walls.
                if (Vector3.Distance(player.Position, zombie.Position) < 50)
                {
                    zombie.Chasing = true;
                    zombie.NewAnimation = true;
                }
            }


            // A hit on the head sphere deals HeadShotDamage, otherwise Damage. For weapon 3 each
            // pellet falls off with distance d: body damage × (1 - 0.02·d) and head damage × (1 -
            // 0.005·d), cut to an integer and floored at 0. Example: a Damage of 100 at d = 10
            // deals 80, and body damage reaches 0 from d = 50.
            if (closestZombie != null && zombieDist < distance)
            {
                float? hHit = ray.Intersects(closestZombie.HeadSphere);
                if (hHit == null)           // not headshot
                {
                    int dmg;
                    if (player.CurrentWeapon == 3)
                        dmg = Math.Max(0, (int)((-0.02 * Vector3.Distance(player.Position, closestZombie.Position) + 1.0f) * weapon[player.CurrentWeapon].Damage));
                    else dmg = weapon[player.CurrentWeapon].Damage;
                    closestZombie.decHealth(dmg);
                    closestZombie.BloodCounter = 10;
                    ResetBloodAnim(closestZombie, new Vector3(0, 1.25f, 0));
                    closestZombie.Chasing = true;
                    closestZombie.NewAnimation = true;
                }
                else       // headshot
                {
                    int headDmg;
                    if (player.CurrentWeapon == 3)
                        headDmg = Math.Max(0, (int)((-0.005 * Vector3.Distance(player.Position, closestZombie.Position) + 1.0f) * weapon[player.CurrentWeapon].HeadShotDamage));
                    else headDmg = weapon[player.CurrentWeapon].HeadShotDamage;
                    closestZombie.decHealth(headDmg);
                    closestZombie.BloodCounter = 10;
                    if (player.CurrentWeapon == 3)
                        ResetBloodAnim(closestZombie, new Vector3(0, 1.25f, 0));
                    else
                        ResetBloodAnim(closestZombie, new Vector3(0, 2f, 0));

                    // Only ray 0 can set headShot, so for weapon 3 a kill by another pellet's head
                    // hit earns the 50 award and no banner.
                    if (closestZombie.Health <= 0 && i == 0)
                    {
                        headShot = true;
                        headShotClock = 50;
                    }
                }
                // IsAlive guards the kill, so later pellets cannot add a second kill, stain or
                // reward; they also skip the zombie once it is dead.
                if (closestZombie.IsAlive && closestZombie.Health <= 0)
                {
                    closestZombie.IsAlive = false;
                    closestZombie.IsDying = true;
                    if (!closestZombie.WasKilled)
                    {
                        closestZombie.WasKilled = true;
                    }
                    closestZombie.DeathCounter = 1000;
                    closestZombie.IsAttacking = false;

                    SkinningData skinningData = closestZombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    AnimationClip clip = skinningData.AnimationClips["Die1"];

                    closestZombie.AnimationPlayer.StartClip(clip);
                    OurGame.sound.Play("ZombieYells");
                    hit++;
                    zombiesKilledInGame++;
                    // The stain takes slot poolCounter, and the counter wraps at 25, so the 26th
                    // kill overwrites the first stain.
                    pool[poolCounter].Position = closestZombie.Position;
                    pool[poolCounter++].IsActive = true;
                    poolCounter = poolCounter % 25;
                    // Pending points are paid first. Then a headshot kill awards 200 and any other
                    // kill 50, paid when pointsTimer has run its 60 updates.
                    if (pointsTimer > 0)
                        player.Bounty += pointsAdded;
                    if (headShot)
                    {
                        pointsTimer = 60;
                        pointsAdded = 200;
                        headShot = false;
                    }
                    else
                    {
                        pointsTimer = 60;
                        pointsAdded = 50;
                    }
                }

            }
        }

        /// <summary>
        /// Gives the zombie's splatter a fresh AnimationPlayer on the blood model's skinning data
        /// and starts Default Take from its beginning. offset places it relative to the zombie:
        /// 1.25 for body hits and weapon 3, 2 for other headshots.
        /// </summary>
        private void ResetBloodAnim(Creature zombie, Vector3 offset)
        {
            zombie.BloodOffset = offset;
            SkinningData skinningData2 = bloodModel.Tag as SkinningData;
            if (skinningData2 == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");
            zombie.BloodSplatter.AnimationPlayer = new AnimationPlayer(skinningData2);
            AnimationClip clip2 = skinningData2.AnimationClips["Default Take"];
            zombie.BloodSplatter.AnimationPlayer.StartClip(clip2);
        }

        #endregion

        #region "Weapon/Camera Updates"

        /// <summary>
        /// Runs recoil as a 6-step rise and fall in degrees. recoilCounter 0, 1 and 2 give 0, 1 and
        /// 2; 3, 4 and 5 give 3, 2 and 1. At 6 the angle returns to 0 and the counter to -1, which
        /// stops Update calling this.
        /// </summary>
        private void UpdateWeapon()
        {
            float recoil = 3f;

            if (recoilCounter < recoil)
            {
                weaponAngle = MathHelper.Lerp(0, recoil, recoilCounter / recoil);
                recoilCounter++;
            }
            else if (recoilCounter < 2 * recoil)
            {
                weaponAngle = MathHelper.Lerp(0, recoil, ((2 * recoil) - recoilCounter) / recoil);
                recoilCounter++;
            }
            else
            {
                weaponAngle = 0.0f;
                recoilCounter = -1;
            }
        }

        /// <summary>
        /// Moves the player from the left stick relative to the camera yaw, with wall and zombie
        /// collision. It then puts the camera on the player and refreshes the frustum that Draw and
        /// AddZombie test against.
        /// </summary>
        private void UpdateCamera()
        {
            Vector3 motion = Vector3.Zero;

            Boolean hasMoved = false;
            // Yaw is folded back by one 360-degree step per call, and pitch is clamped to ±30
            // degrees.
            if (OurGame.Camera.cameraYaw > 360)
            {
                OurGame.Camera.cameraYaw -= 360;
            }
            else if (OurGame.Camera.cameraYaw < 0)
            {
                OurGame.Camera.cameraYaw += 360;
            }
            if (OurGame.Camera.cameraPitch > 30)
            {
                OurGame.Camera.cameraPitch = 30;
            }
            if (OurGame.Camera.cameraPitch < -30)
            {
                OurGame.Camera.cameraPitch = -30;
            }

            Matrix rotation;

            Matrix.CreateRotationY(MathHelper.ToRadians(OurGame.Camera.cameraYaw), out rotation);
            // This is the position a zombie collision reverts to, and the base Update uses to
            // place the weapon model.
            prevPosition = player.Position;            

            Vector3 position;


            // After ResetLevel sets startDelay to 60, stick input is first read on the 62nd call;
            // until then pitch is held at 0. Deflection within 0.3 of centre is ignored, and full
            // deflection moves 0.5 units. The stick's Y is negated, so pushing up gives -Z,
            // forward at yaw 0.
            if (startDelay-- < 0)
            {
                if (Math.Abs(OurGame.input.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Left.X) > 0.3f)
                {
                    motion.X +=     0.5f * OurGame.input.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Left.X;
                }
                if (Math.Abs(OurGame.input.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Left.Y) > 0.3f)
                {
                    motion.Z += -0.5f*OurGame.input.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Left.Y;
                }
                startDelay = -1;
            }
            else
                OurGame.Camera.cameraPitch = 0;

         
            // Calculate the rotated movement value.
            Vector3.Transform(ref motion, ref rotation, out motion);

            // X and Z are tested and applied separately, so when one axis is blocked the player
            // still slides along the other.
            position = new Vector3(player.Position.X + motion.X,
                player.Position.Y, player.Position.Z);

            if (motion.X != 0 && !collisionTest(position))
            {
                player.SetX(player.Position.X + motion.X);
                hasMoved = true;
            }
            position = new Vector3(player.Position.X,
                player.Position.Y, player.Position.Z + motion.Z);

            if (motion.Z != 0 && !collisionTest(position))
            {
                player.SetZ(player.Position.Z + motion.Z);
                hasMoved = true;
            }


            // The footstep cue plays when the footstep counter runs below zero, and the counter
            // restarts at 20.
            if (hasMoved && player.DecFootstepCounter() < 0)
            {
                OurGame.sound.Play("Footsteps_Concrete");
                player.FootstepCounter = 20;
            }


            SetView();

            // Moving into a zombie puts both player and camera back where this call started.
            OurGame.Camera.Position = player.Position;
            if (checkBorders())
            {
                OurGame.Camera.Position = prevPosition;
                player.Position = prevPosition;
            }

            // Rebuilt after the final position is known, ready for the pickup test on the next
            // update.
            playerBound = new BoundingSphere(player.Position, 0.01f);

            viewproj = OurGame.Camera.View * OurGame.Camera.Projection;
            frustum.Update(ref viewproj);

        }

        /// <summary>
        /// Chooses projection and turn speed by aim mode. The scope narrows the view to π/10 with
        /// far plane 1000 and SpinRate 0.14. Iron sights narrow it to π/6 with far plane 200,
        /// except weapon 3, which keeps the last projection. Otherwise the view is π divided by the
        /// weapon's ZoomFactor with far plane 150. Example: a ZoomFactor of 4 gives π/4, 45
        /// degrees.
        /// </summary>
        private void SetView()
        {
            if (scopeView)
            {
                float aspectRatio = (float)GraphicsDevice.Viewport.Width /
               OurGame.GraphicsDevice.Viewport.Height;
                Matrix newProj;
                Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4 / 2.5f, aspectRatio,
                    0.1f, 1000, out newProj);
                OurGame.Camera.SpinRate = .14f;

                OurGame.Camera.Projection = newProj;
            }
            else if (ironSights)
            {
                if (player.CurrentWeapon != 3)
                {
                    float aspectRatio = (float)GraphicsDevice.Viewport.Width /
                       OurGame.GraphicsDevice.Viewport.Height;
                    Matrix newProj;
                    Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4 / 1.5f, aspectRatio,
                        0.1f, 200, out newProj);
                    OurGame.Camera.Projection = newProj;
                }
                OurGame.Camera.SpinRate = 0.3f;


          
                // Under iron sights, turn speed steps with right-stick deflection: above 0.95
                // gives 0.3, above 0.5 gives 0.2, otherwise 0.1.
                float right = Math.Abs(Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Right.X);
                float left = Math.Abs(Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Right.Y);
                if (right > 0.95f || left > 0.95f)
                    OurGame.Camera.SpinRate = 0.3f;
                else if (right > 0.5f || left > 0.5f)
                    OurGame.Camera.SpinRate = 0.2f;
                else
                    OurGame.Camera.SpinRate = 0.1f;
            }
            else
            {
                float aspectRatio = (float)GraphicsDevice.Viewport.Width /
                OurGame.GraphicsDevice.Viewport.Height;
                Matrix newProj;
                Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / weapon[player.CurrentWeapon].ZoomFactor, aspectRatio,
                    0.1f, 150, out newProj);


                // Unaimed turn speed steps the same way over four bands: above 0.95 gives 2, above
                // 0.7 gives 1.5, above 0.5 gives 0.65, otherwise 0.35.
                float rightXMod = Math.Abs(Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Right.X);
                float rightYMod = Math.Abs(Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Right.Y);
                if (rightXMod > 0.95f || rightYMod > 0.95f)
                    OurGame.Camera.SpinRate = 2f;
                else if (rightXMod > 0.7f || rightYMod > 0.7f)
                    OurGame.Camera.SpinRate = 1.5f;
                else if (rightXMod > 0.5f || rightYMod > 0.5f)
                    OurGame.Camera.SpinRate = 0.65f;
                else
                    OurGame.Camera.SpinRate = 0.35f;

                OurGame.Camera.Projection = newProj;
            }
        }

        #endregion
        
        #region "Start/Init Game  /  Reset Level  /  Change State"

        /// <summary>
        /// Restarts a whole run. Level 0 becomes 1 through ResetLevel, four fresh survivors are
        /// built, bounty and run totals are zeroed and every clip is filled. Volumes stored on a 0
        /// to 10 scale are sent as 0 to 1.
        /// </summary>
        public void StartGame()
        {
            survivorsSavedInGame = zombiesKilledInGame = zombiesCreated = 0;
            // An index of -1 means no signed-in profile for the controlling player: a yellow
            // message is shown for 240 and the start menu replaces this state. A new gamertag
            // reloads the invert-Y choice from its profile.
            if (OurGame.gamerIndex[(int)OurGame.controllingPlayer] == -1)
            {
                OurGame.menuMessage = "You must sign into a profile to play!";
                OurGame.menuMessageDisplay = 240;
                OurGame.menuMessageColor = Color.Yellow;
                GameManager.ChangeState(OurGame.StartMenuState.Value, OurGame.controllingPlayer);
            }
            else if (OurGame.prevGamerTag != Gamer.SignedInGamers[OurGame.gamerIndex[(int)OurGame.controllingPlayer]].Gamertag)
            {
                if (Gamer.SignedInGamers[OurGame.gamerIndex[(int)OurGame.controllingPlayer]].GameDefaults.InvertYAxis)
                {
                    OurGame.invertYAxis = -1;
                }
                else
                {
                    OurGame.invertYAxis = 1;
                }
                OurGame.prevGamerTag = Gamer.SignedInGamers[OurGame.gamerIndex[(int)OurGame.controllingPlayer]].Gamertag;
            }

            OurGame.Camera.InvertY = OurGame.invertYAxis;

            this.Level = 0;
            maxWeapon = 1;
            survivors.Clear();
            
            for (int i = 0; i < 4; i++)
            {
                survivors.Add(new Survivor(survivorModel));
            }
            ResetLevel();
            player.Bounty = 0;
            foreach (Weapon wpn in weapon)
            {
                wpn.BulletsInClip = wpn.ClipSize;
            }            
            OurGame.sound.SetVolume("Music", OurGame.musicVolume / 10.0f);
            OurGame.sound.SetVolume("Default", OurGame.sfxVolume / 10.0f);
        }

        /// <summary>
        /// Ends a collected effect: the weapon slot is reset with ChangeWeapon(0, 0), and any clip
        /// loaded past ClipSize under the double-clip pickup is trimmed back to ClipSize.
        /// </summary>
        private void ClearCurrentPowerUp()
        {
            player.ChangeWeapon(0, 0);
            foreach (Weapon wpn in weapon)
            {
                if (wpn.BulletsInClip > wpn.ClipSize)
                    wpn.BulletsInClip = wpn.ClipSize;
            }
            currentPowerUp.IsActive = false;
            currentPowerUp.IsAlive = false;
        }

        /// <summary>
        /// Advances to the next level and rebuilds its state: kill targets, pickup and unlock
        /// state, counters, health, start position, stains, zombies, map and survivors.
        /// </summary>
        private void ResetLevel()
        {
            zombiesCreated = 0;
            newLevelMsgCounter = 120;
            levelMsgCounter = 720;
            this.Level++;

            // Level 1 needs 15 kills of 20 spawned and level 2 needs 30 of 35. From level 3 on,
            // the target cycles 45, 60, 70 by Level % 3, with 5 more spawned. Example: level 4
            // gives 4 % 3 = 1, so 60 kills of 65.
            if (this.Level < 3)
            {
                switch (this.Level)
                {
                    case 1:
                        level.TotalZombies = 20;
                        level.ZombiesForNextLevel = 15;
                        break;
                    case 2:
                        level.TotalZombies = 35;
                        level.ZombiesForNextLevel = 30;
                        break;
                }
            }
            else
            {
                int[] numZombies = { 45, 60, 70 };
                level.ZombiesForNextLevel = numZombies[this.Level % 3];
                level.TotalZombies = numZombies[this.Level % 3] + 5;
            }
            powerUpThisLevel = false;
            powerUp.IsActive = false;
            powerUpTime = 0;
            powerUp.IsAlive = false;
            powerUp.Type = -1;
            levelTime = 0;
            ClearCurrentPowerUp();
            // Levels 4, 6 and 8 show the unlock banner and each raises maxWeapon by one, up to 4.
            if (this.Level == 4 || this.Level == 6 || this.Level == 8)
                unlockedDisplayTimer = 240;

            if (this.Level >= 4)
                maxWeapon = 2;
            if (this.Level >= 6)
                maxWeapon = 3;
            if (this.Level >= 8)
                maxWeapon = 4;

            // Clearing hit, pointsTimer and the completion flags starts the level fresh. Any award
            // still pending was already paid by Update before this call.
            hit = 0;
            pointsTimer = 0;
            levelMsgCounter = 0;
            zombiesKilled = allSurvivorsSaved = false;
            levelComplete = false;
            player.Health = 100;

            player.Position = new Vector3(75.0f, 3.0f, -109.0f);
            OurGame.Camera.Position = new Vector3(75.0f, 3.0f, -109.0f);

            // Blood from the last level or game is cleared.
            for (int i = 0; i < 25; i++)
            {
                pool[i] = new BloodPool(Vector3.Zero);
            }
             // Every zombie is reset for the new level rather than removed, so the list and its
             // slots carry over.
             foreach (Creature zombie in zombies)
            {
                zombie.Reset(this.Level);
            }
            // The map and scene spheres switch to (Level - 1) % 9, so level 10 reuses level 1's
            // map.
            level.LevelModel = dungeonModel[(this.Level - 1) % maxLevels];
            level.SetSceneSpheres();
            
            numSurvivors = 0;
            int curLevel = (this.Level - 1) % maxLevels;

            // All survivors are retired, then one per survivorPoints entry is revived at its point
            // with a random heading in degrees and 100 health. Survivors beyond the level's point
            // count stay out of play.
            foreach (Survivor survivor in survivors)
            {
                survivor.IsAlive = false;
            }
            for (int i = 0; i < survivorPoints[curLevel].Length; i++)
            {
                survivors[i].Position = (Vector3)survivorPoints[curLevel].GetValue(i);
                survivors[i].Rotation = new Vector3(360f * (float)rand.NextDouble(), 0, 0);
                survivors[i].IsAlive = true;
                survivors[i].Health = 100;
                numSurvivors++;
            }
            survivorsSaved = 0;
            // Holds movement off and pitch level for the first updates of the new level.
            startDelay = 60;

        }
        
        /// <summary>
        /// Keeps this state visible under a pause or fade but stops its updates. The pause also
        /// freezes the camera, while the fade leaves it enabled. Returning to this state enables
        /// both again.
        /// </summary>
        protected override void StateChanged(object sender, EventArgs e)
        {
            base.StateChanged(sender, e);            
            // Every state change cuts the rumble, so a motor does not keep running under a pushed
            // state.
            vibLoCount = vibLoValue = vibHiCount = vibHiValue = 0f;

            if (GameManager.State == OurGame.PausedState.Value)
            {
                base.Visible = true;
                base.Enabled = false;
                OurGame.Camera.Enabled = false;
            }
            else if (GameManager.State == OurGame.FadingState.Value)
            {
                base.Visible = true;
                base.Enabled = false;
                OurGame.Camera.Enabled = true;
            }
            else if (GameManager.State == base.Value)
            {
                base.Visible = true;
                base.Enabled = true;
                OurGame.Camera.Enabled = true;
            }
        }

        #endregion

        #region "Update Nearby Objects List"

        /// <summary>
        /// Rebuilds the scenery lists within 50 units of the player, judging spheres by centre and
        /// boxes by the midpoint of Min and Max. Player movement, melee shoves and wall checks test
        /// only these boxes until the next refresh.
        /// </summary>
        private void updateNearObjectsLists()
        {
            nearFrameCount = 0;
            nearScenerySpheres.Clear();
            if (level.BoundSpheres != null)
            {
                foreach (BoundingSphere sphere in level.BoundSpheres)
                {
                    if (Vector3.Distance(player.Position, sphere.Center) < 50)
                    {
                        nearScenerySpheres.Add(sphere);
                        nearSpheres++;
                    }
                }
            }
            nearSceneryBoxes.Clear();
            if (level.BoundingBoxes != null)
            {
                foreach (BoundingBox box in level.BoundingBoxes)
                {
                    if (Vector3.Distance(player.Position, Vector3MidPoint(box.Min, box.Max)) < 50)
                    {
                        nearSceneryBoxes.Add(box);
                    }
                }
            }
        }

        /// <summary>
        /// Component-wise average of two points. Example: (0,0,0) and (2,4,6) give (1,2,3).
        /// </summary>
        private Vector3 Vector3MidPoint(Vector3 a, Vector3 b)
        {
            Vector3 midPoint;
            float x = (a.X + b.X) / 2;
            float y = (a.Y + b.Y) / 2;
            float z = (a.Z + b.Z) / 2;
            midPoint = new Vector3(x, y, z);
            return midPoint;
        }

        #endregion

        #region "Property <> Numbers"

        /// <summary>
        /// Reports the current bounty; there is no separate score total.
        /// </summary>
        public int Score
        {
            get { return player.Bounty; }
        }

        /// <summary>
        /// Reports the current level number.
        /// </summary>
        public int MaxLevel
        {
            get { return this.Level; }
        }

        public int TotalZombiesKilled
        {
            get
            {
                return zombiesKilledInGame;
            }
        }

        public int TotalSurvivorsSaved
        {
            get
            {
                return survivorsSavedInGame;
            }
        }

        #endregion

    }
}
