/*
 * Runs the gameplay screen of a first-person shooter. Each Update reads the pad and keyboard,
 * counts down timers, spawns and recycles zombies from per-level spawn tables, moves and animates
 * them, and lets the player shoot, knife, reload and collect parts and pickups. It also ends the
 * level at the teleporter. Draw renders the level, creatures, pickups, the held weapon and the
 * HUD. Most state lives in fields shared by Update, Draw and their helpers, and several counters
 * are stepped in Draw as well as in Update. The current Level picks from every per-level table
 * through (Level - 1) % maxLevels. Initialize must build the lists and tables before LoadContent
 * loads models and weapons, and StartGame sets Level to 0 so that its call to ResetLevel begins
 * play at level 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
using XELibrary;
using System.Collections.Generic;
using System;

//The state that manages the actual gameplay
namespace ZombieHunter
{
    /// <summary>
    /// Game state that is also registered as the IPlayingState service, so other components can
    /// look it up through the game's services to read the score and totals. Paused and fading
    /// states are pushed on top of it through GameManager, and StateChanged decides whether it
    /// keeps updating underneath them.
    /// </summary>
    public sealed class PlayingState : BaseGameState, IPlayingState
    {
        #region Variables
        /// <summary>
        /// Number of survivors placed by ResetLevel for the current level, one per entry of that
        /// level's survivorPoints table.
        /// </summary>
        int numSurvivors;
        bool headShot;
        int headShotClock;
        /// <summary>
        /// Counts how many times AddZombie reused a finished creature instead of creating a new
        /// one.
        /// </summary>
        int zombiesRecycled;
        int nearSpheres;
        /// <summary>
        /// When true, Draw renders the level's intersect spheres and every zombie's and survivor's
        /// bounding sphere, using bulletModel scaled to each radius.
        /// </summary>
        bool spheresOn;
        /// <summary>
        /// When true, Draw renders each zombie's head sphere, the one ProcessShot tests for head
        /// shots.
        /// </summary>
        bool zSpheresOn;
        /// <summary>
        /// drawingScene is true only while Draw renders the level model, so DrawObject resets and
        /// counts drawnMeshes for the level alone and not for the props drawn afterwards.
        /// </summary>
        int drawnMeshes;
        bool drawingScene;
        int savedGTime;
        int zombiesCreated;
        bool readInput;
        /// <summary>
        /// Set to 60 by ResetLevel. While UpdateCamera is still counting it down, the left stick is
        /// ignored and pitch is held at 0, so the player starts each level standing still and
        /// looking level.
        /// </summary>
        int startDelay;
        int step;
        CameraKey[] cameraKeys;
        /// <summary>
        /// Ring of 25 blood stains left where zombies die. poolCounter wraps with % 25, so the 26th
        /// kill reuses the first slot and the oldest stain moves.
        /// </summary>
        BloodPool[] pool;
        Model bloodPoolModel;
        int poolCounter;
        GamePadState previousPadState;
        int levelTime;
        /// <summary>
        /// Melee cooldown. meleeAttack sets it to 10 and Draw counts it down, showing the knife
        /// overlay and hiding the held weapon until it drops below 0, when another knife attack is
        /// accepted.
        /// </summary>
        int knifeTimer;
        /// <summary>
        /// Rumble strength and remaining update count for the low-frequency motor. Update subtracts
        /// 1 from the count each update and zeroes the strength when the count reaches 0.
        /// </summary>
        float vibLoValue;
        float vibLoCount;
        /// <summary>
        /// The same pair for the high-frequency motor, set by fireWeapon.
        /// </summary>
        float vibHiValue;
        float vibHiCount;
        bool semiRifleUnlocked;
        bool shotgunUnlocked;
        bool assaultUnlocked;
        /// <summary>
        /// Set to 240 when ResetLevel reaches level 4, 6 or 8. drawHUD counts it down once per draw
        /// and shows the unlock banner while it is not negative and Level is below 7.
        /// </summary>
        int unlockedDisplayTimer;
        Random rand;
        Matrix viewproj;
        /// <summary>
        /// Countdown between zombie spawns. Update sets it to 150 after a spawn and spawns again
        /// only once it has passed below 0 and a random roll succeeds.
        /// </summary>
        int zombieSpawnTimer;
        int survivorsAlive;
        /// <summary>
        /// Set by UpdateSurvivors when a live survivor is within 10 units, and cleared by drawHUD
        /// after the prompt is shown, so it must be set again each update for the prompt to stay
        /// up.
        /// </summary>
        bool nearSurvivor;
        Survivor survivorBeingSaved;
        int survivorSaveCounter;
        /// <summary>
        /// Parts collected this level. UpdateTeleporter accepts the teleporter only when this is at
        /// least 4, and ResetLevel sets it back to 0.
        /// </summary>
        int survivorsSaved;
        bool allSurvivorsSaved;
        /// <summary>
        /// Set by UpdateTeleporter when the player uses the teleporter with enough parts. The next
        /// Update turns it into levelComplete and pushes the fading state.
        /// </summary>
        bool zombiesKilled;
        Level level;
        /// <summary>
        /// Makes the next enabled Update call ResetLevel. DrawSkinnedObject also stops advancing
        /// animations while it is true, so creatures freeze during the fade.
        /// </summary>
        bool levelComplete;
        int muzzleFlashCounter;
        public int playerScore;
        /// <summary>
        /// Reload in progress. reloadCounter starts at 60 and the clip is refilled on the update
        /// that finds it at or below 0. Firing is blocked meanwhile, and switching weapons with B
        /// cancels the reload.
        /// </summary>
        bool isReloading;
        int reloadCounter;
        /// <summary>
        /// A score award in flight: pointsAdded is the amount, and pointsTimer counts 60 updates
        /// while drawHUD slides the number toward the score. It is added to Bounty when the timer
        /// reaches 0, or at once when a new kill replaces it or Update starts a new level.
        /// </summary>
        int pointsAdded;
        int pointsTimer;

        Vector2 screenCenter;
        SpriteFont fontArial;
        SpriteFont fontShlop;

        /// <summary>
        /// Clip names looked up in each model's SkinningData. The AnimationType enum values index
        /// this array, and the random picks use indices 1-2 for walking and 4-5 for attacks.
        /// </summary>
        private string[] animations = { "Idle", "Walk1", "Walk2", "Die1", "Attack1", "Attack2", "Run1", "Shooting" };

        /// <summary>
        /// Indexed by (Level - 1) % maxLevels. LoadContent fills the nine slots in a mixed order,
        /// so level 1 uses the asset whose name ends in Lvl8, stored at index 0.
        /// </summary>
        Model[] dungeonModel;
        Model bulletModel;
        Model bloodModel;

        Model pistolModel;
        Model boltRifleModel;
        Model semiRifleModel;
        Model shotgunModel;
        Model assaultRifleModel;
        Model revolverModel;

        Model[] pickupItemModels;
        Model teleporterModel;

        Model springModel;
        Model laserModel;

        Sprite3D teleporter;

        /// <summary>
        /// Highest WeaponIndex that the B button cycles through. StartGame sets it to 1, and
        /// ResetLevel raises it to 2 from level 4 and to 3 from level 6.
        /// </summary>
        int maxWeapon = 1; //Max weapon available
        /// <summary>
        /// Number of levels with their own tables. Levels above 9 wrap around, so level 10 reuses
        /// the spawn points, model and teleporter of level 1.
        /// </summary>
        int maxLevels = 9;

        bool powerUpThisLevel = false;
        /// <summary>
        /// Counts updates since the world power-up appeared; updatePowerUps removes the item once
        /// the count exceeds 1200.
        /// </summary>
        int powerUpTime = 0; //Controls how long the powerup is out

        /// <summary>
        /// Current level number, 1 for the first level of a game. The initializer value is
        /// overwritten before play, as StartGame sets 0 and ResetLevel increments it.
        /// </summary>
        public int Level = 3;
        /// <summary>
        /// Recoil animation step: -1 when idle, set to 0 by each shot, and advanced by UpdateWeapon
        /// until it returns to -1.
        /// </summary>
        int recoilCounter = -1;

        /// <summary>
        /// powerUp is the item lying in the level. currentPowerUp records the effect the player
        /// picked up, which the reload code checks for WideClip.
        /// </summary>
        PickUp powerUp;
        PickUp currentPowerUp;

        /// <summary>
        /// Ammo boxes dropped by killed zombies. Each one ages by one per update, is removed once
        /// its age is above 300, and gives 10 rounds when the player's sphere touches it.
        /// </summary>
        List<AmmoDrop> droppedAmmo;

        /// <summary>
        /// Totals over the whole game. They are cleared by StartGame but not by ResetLevel, and
        /// exposed through TotalZombiesKilled and TotalSurvivorsSaved.
        /// </summary>
        int zombiesKilledInGame = 0;
        int survivorsSavedInGame = 0;

        Vector3 bulletDir;
        int bulletWait;
        /// <summary>
        /// Player position before this update's movement. UpdateCamera stores it and restores it
        /// when a zombie blocks the move, and Update places the weapon relative to it.
        /// </summary>
        Vector3 prevPosition;
        Player player;
        Effect effect;
        /// <summary>
        /// View frustum refreshed at the end of UpdateCamera. Draw uses it to skip off-screen level
        /// meshes and zombies, and AddZombie uses it to prefer spawn points the player cannot see.
        /// </summary>
        Frustum frustum;
        /// <summary>
        /// Set after the empty-click sound plays, so the click is heard once per empty trigger. A
        /// completed reload clears it.
        /// </summary>
        bool dryFire;
        /// <summary>
        /// scopeView is set only for weapons 1 and 4 while aiming, and switches to the narrow scope
        /// projection and overlay. ironSights covers aiming with the other weapons, and the weapon
        /// offset step in Update also sets it for every weapon.
        /// </summary>
        bool scopeView;
        bool ironSights;
        /// <summary>
        /// weaponPos is where Draw puts the held gun: the pre-move player position plus
        /// weaponOffset. SetStandardOffsets or SetIronSightsOffsets rebuilds the offset from camera
        /// yaw and pitch each update.
        /// </summary>
        Vector3 weaponPos;
        Vector3 weaponOffset;
        /// <summary>
        /// Every creature created this game. Dead ones whose dying has finished stay in the list
        /// and are reused by AddZombie.
        /// </summary>
        List<Creature> zombies;
        Model[] zombieModels;
        int levelMsgCounter;
        /// <summary>
        /// Counts down once per HUD draw from 120. The centred "Level N" banner shows while it is
        /// not negative.
        /// </summary>
        int newLevelMsgCounter;
        Weapon[] weapon;
        Vector2[] laserOffsets;
        /// <summary>
        /// Survivors reused from level to level. ResetLevel places one at each point in the level's
        /// survivorPoints table by index, so the list needs at least as many entries as the longest
        /// table, which is 4.
        /// </summary>
        List<Survivor> survivors;
        Model[] survivorModel;
        /// <summary>
        /// Zombies that collision, shooting and drawing consider. Update assigns the zombies list
        /// itself to this field, so it names the same list and holds every zombie.
        /// </summary>
        List<Creature> nearZombies;
        /// <summary>
        /// Scenery close to the player, rebuilt by updateNearObjectsLists; collisionTest and
        /// zombieInWall test against the boxes only.
        /// </summary>
        List<BoundingSphere> nearScenerySpheres;
        List<BoundingBox> nearSceneryBoxes;
        /// <summary>
        /// Update compares the old value to 30 before incrementing it, and updateNearObjectsLists
        /// sets it back to 0, so the near lists are rebuilt every 31 updates.
        /// </summary>
        int nearFrameCount;
        bool wallHit;
        /// <summary>
        /// Per-level point tables indexed by (Level - 1) % maxLevels: zombie spawn points, power-up
        /// points and survivor points. teleportPoints holds one point per level.
        /// </summary>
        List<Vector3[]> spawnPoints;
        List<Vector3[]> pickupPoints;
        List<Vector3[]> survivorPoints;
        Vector3[] teleportPoints;
        Texture2D crossHairTexture;
        /// <summary>
        /// Top-left of the crosshair sprite: the viewport centre moved 32 pixels left and up. Draw
        /// raises it further by twice weaponAngle during recoil.
        /// </summary>
        int crossX;
        int crossY;
        Texture2D scopeFullTexture;
        Texture2D damageIndText;
        Texture2D gameOverText;
        Texture2D muzzleFlashTexture;
        Texture2D knifeTexture;
        Texture2D healthBarTexture;
        Texture2D healthBarOutlineTexture;
        /// <summary>
        /// Tiny sphere (radius 0.01) at the player, rebuilt by UpdateCamera after movement.
        /// Power-ups and ammo drops are tested against it.
        /// </summary>
        BoundingSphere playerBound;
        /// <summary>
        /// Zombies killed this level. Once it reaches level.ZombiesForNextLevel, Update spawns no
        /// more.
        /// </summary>
        int hit;
        int frameOffset;
        int key;
        bool moveCamera;
        Vector3 prevCamAngle;
        /// <summary>
        /// Set by UpdateTeleporter when the player is within 5 units of the level's teleporter, and
        /// read by drawHUD for the teleporter prompt.
        /// </summary>
        bool nearTeleporter;
        float teleDistance;
        int currentFireWeaponVibrateTime;
        /// <summary>
        /// fireWeapon sets laserCounter to 5. While the player is not aiming, Update counts it down
        /// and sets showLaser for those updates.
        /// </summary>
        bool showLaser;
        int laserCounter;
        bool sceneryOn = true;
        #endregion

        #region Constructors-Initializations
        public PlayingState( Game game ) : base( game )
        {
            // Registers itself at construction, so the service can be found before Initialize
            // runs.
            game.Services.AddService( typeof( IPlayingState ), this );
        }

        /// <summary>
        /// Creates the player, lists and per-level tables. The work comes before base.Initialize
        /// because in XNA that call runs LoadContent, which already adds survivors to the list
        /// created here.
        /// </summary>
        public override void Initialize()
        {
            player = new Player();
            player.Position = new Vector3( 75, 3, -105 );
            // A first pool array; LoadContent replaces it with 25 filled entries.
            pool = new BloodPool[25];

            frustum = new Frustum();
            rand = new Random();
            zombies = new List<Creature>();
            nearZombies = new List<Creature>();

            nearScenerySpheres = new List<BoundingSphere>();
            nearSceneryBoxes = new List<BoundingBox>();

            powerUp = new PickUp();
            currentPowerUp = new PickUp();
            droppedAmmo = new List<AmmoDrop>();

            survivors = new List<Survivor>();

            spawnPoints = new List<Vector3[]>();
            pickupPoints = new List<Vector3[]>();
            survivorPoints = new List<Vector3[]>();

            // One teleporter point per level, found with (Level - 1) % maxLevels in Draw and
            // UpdateTeleporter, so the order must follow the level order.
            teleportPoints = new Vector3[] {
                new Vector3(64.8f, 2, -31.7f), //Demonic Path
                new Vector3(58, 2, -30.4f), //Middle room
                new Vector3(34, 2, -3.9f), //East of Lvl 4 heritance
                new Vector3(-65.8f, 2, 54.4f), //West of Besement entrance
                new Vector3(22.7f, 2, -49.9f), //Cocaine room on rampart
                new Vector3(14.7f, 2, -2.9f), //Second lowest room
                new Vector3(15.6f, 2, 19.1f), //Room colored as background
                new Vector3(67.1f, 2, 22.3f),
                new Vector3(-0.5f, 2, 28.2f), //Where testing room is
            };

            laserOffsets = new Vector2[]
        {
            new Vector2(1f, .5f),
            new Vector2 (15f, 1f),
            new Vector2(0, 0),
            new Vector2(0, 0),
            new Vector2(0, 0),
            new Vector2(0, 0)
        };

            // Must run after the three table lists are created above, since it appends to them.
            SetSpawnPoints();

            base.Initialize();
        }
        #endregion

        #region Spawn points for each level
        /// <summary>
        /// Appends one array per level to each table, in level order, so entry k is used by levels
        /// k + 1, k + 10 and so on. Spawn and survivor points sit at height 1.1 and pickup points
        /// at 1.0. The arrays differ in length, and each caller picks within the current array's
        /// Length.
        /// </summary>
        private void SetSpawnPoints()
        {

            // Level 1 zombie spawn points. AddZombie picks among them at random and prefers ones
            // outside the view frustum.
            spawnPoints.Add(new Vector3[6] {
                    new Vector3(69.9f, 1.1f, -63.2f),
                    new Vector3(40.1f, 1.1f, -85f),
                    new Vector3(-2.7f, 1.1f, -57.1f),
                    new Vector3(-2.4f, 1.1f, 0f),
                    new Vector3(69.5f, 1.1f, -3.1f),
                    new Vector3(44.4f, 1.1f, -20.1f),
                    });


            spawnPoints.Add(new Vector3[8] {
                    new Vector3(75f, 1.1f, -77f),
                    new Vector3(46.9f, 1.1f, -96.9f),
                    new Vector3(11f, 1.1f, -74.3f),
                    new Vector3(33.4f, 1.1f, -51.3f),
                    new Vector3(5.4f, 1.1f, -26.3f),
                    new Vector3(63.9f, 1.1f, 14.9f),
                    new Vector3(23.9f, 1.1f, 29.9f),
                    new Vector3(-1.8f, 1.1f, -3f),
                    });

            spawnPoints.Add(new Vector3[9] {
                    new Vector3(43.4f, 1.1f, -108.8f),
                    new Vector3(3.2f, 1.1f, -107.5f),
                    new Vector3(70.5f, 1.1f, -63.6f),
                    new Vector3(31.3f, 1.1f, -56.5f),
                    new Vector3(-1.8f, 1.1f, -66.1f),
                    new Vector3(65.9f, 1.1f, -37.9f),
                    new Vector3(73.4f, 1.1f, 4.2f),
                    new Vector3(15.6f, 1.1f, 27.3f),
                    new Vector3(13.6f, 1.1f, 8.4f),
                    });

            spawnPoints.Add(new Vector3[11] {
                    new Vector3(54.2f, 1.1f, -34.1f),
                    new Vector3(71.2f, 1.1f, 7.3f),
                    new Vector3(24.6f, 1.1f, -90.8f),
                    new Vector3(28.3f, 1.1f, -85.8f),
                    new Vector3(-80.4f, 1.1f, -44.3f),
                    new Vector3(-54.5f, 1.1f, 2.2f),
                    new Vector3(-23.8f, 1.1f, -32.7f),
                    new Vector3(-31.4f, 1.1f, 30.6f),
                    new Vector3(29.1f, 1.1f, 0.1f),
                    new Vector3(27.9f, 1.1f, 54.2f),
                    new Vector3(-8.3f, 1.1f, 51.4f),
                    });

            spawnPoints.Add(new Vector3[10] {
                    new Vector3(11.5f, 1.1f, -110.2f),
                    new Vector3(-4f, 1.1f, -94.2f),
                    new Vector3(26.8f, 1.1f, -88.1f),
                    new Vector3(71.7f, 1.1f, -73.4f),
                    new Vector3(49f, 1.1f, -56.9f),
                    new Vector3(-4f, 1.1f, 27.7f),
                    new Vector3(58.1f, 1.1f, -12.9f),
                    new Vector3(-0.3f, 1.1f, -16.5f),
                    new Vector3(-0.7f, 1.1f, 10.7f),
                    new Vector3(72.5f, 1.1f, 18.2f),
                    });

            spawnPoints.Add(new Vector3[9] {
                    new Vector3(24.6f, 1.1f, -98.8f),
                    new Vector3(-3.1f, 1.1f, -92.3f),
                    new Vector3(20.5f, 1.1f, -70f),
                    new Vector3(6.2f, 1.1f, -46.6f),
                    new Vector3(39.4f, 1.1f, -53.3f),
                    new Vector3(-2.7f, 1.1f, -21.9f),
                    new Vector3(64.4f, 1.1f, -23.2f),
                    new Vector3(63.4f, 1.1f, 18.3f),
                    new Vector3(14f, 1.1f, 26.4f),
                    });


            spawnPoints.Add(new Vector3[10] {
                    new Vector3(55.4f, 1.1f, -65.7f),
                    new Vector3(32.2f, 1.1f, -67.6f),
                    new Vector3(-3.7f, 1.1f, -103f),
                    new Vector3(-8.1f, 1.1f, -50.7f),
                    new Vector3(8.5f, 1.1f, -17.4f),
                    new Vector3(7.9f, 1.1f, -54.8f),
                    new Vector3(-2.9f, 1.1f, 1.5f),
                    new Vector3(28.5f, 1.1f, 30f),
                    new Vector3(52.2f, 1.1f, 29.8f),
                    new Vector3(56.2f, 1.1f, -37.4f),
                    });

            spawnPoints.Add(new Vector3[9] {
                    new Vector3(53.6f, 1.1f, -64f),
                    new Vector3(57.5f, 1.1f, -22f),
                    new Vector3(-0.9f, 1.1f, -52.7f),
                    new Vector3(-2.8f, 1.1f, -77.2f),
                    new Vector3(24f, 1.1f, -68.7f),
                    new Vector3(-2.8f, 1.1f, -22.3f),
                    new Vector3(-6.7f, 1.1f, 24.3f),
                    new Vector3(20.5f, 1.1f, 31.4f),
                    new Vector3(49.1f, 1.1f, -5.3f),
                    });

            spawnPoints.Add(new Vector3[9]{
                    new Vector3(13.1f, 1.1f, -110.4f),
                    new Vector3(26f, 1.1f, -90.5f),
                    new Vector3(78, 1.1f, -27.5f), //above training room (hidden)

                    new Vector3(63.7f, 1.1f, 6.9f), //middle room
                    new Vector3(50.5f, 1.1f, 34.9f), // next to testing armory

                    new Vector3(29.6f, 1.1f, 21.8f), //next to medic bay
                    new Vector3(18f, 1.1f, 3f), //near closet
                    new Vector3(1.1f, 1.1f, -20.3f), //in the closet
                    new Vector3(32.5f, 1.1f, -27.1f), //above demon school room
                    });


            // Power-up points, one array per level. updatePowerUps spawns pickups only from level
            // 4 on, so these first three arrays are reached only once levels wrap past 9.
            pickupPoints.Add(new Vector3[2]{ //2-1
                    new Vector3(17.3f, 1.0f, -69.6f),   //middle room
                    new Vector3(38.7f, 1.0f, -1.1f),    //above bounty room
                    });

            pickupPoints.Add(new Vector3[3]{ //2-2
                    new Vector3(-5.9f, 1.0f, -52f),     //hallway
                    new Vector3(66.8f, 1.0f, -47.7f),   //lvl 1 heritance
                    new Vector3(33f, 1.0f, 25.8f),      //teleporter room
                    });

            pickupPoints.Add(new Vector3[5]{ //4-1
                    new Vector3(-5.2f, 1.0f, -84.6f),   //around collectable room
                    new Vector3(72.9f, 1.0f, -62.2f),    //over middle room
                    new Vector3(7.3f, 1.0f, -40.3f),    //near back room
                    new Vector3(71.2f, 1.0f, -41.5f),   //over bounty room
                    new Vector3(48.6f, 1.0f, 30.1f),    //near parts room
                    });

            pickupPoints.Add(new Vector3[3]{ //4-2
                    new Vector3(56.5f, 1.0f, -27.4f),    //past wall in middle room
                    new Vector3(-55.1f, 1.0f, -22.9f),    //cocaine room
                    new Vector3(0,0,0), //not currently used
                    });

            pickupPoints.Add(new Vector3[3]{ //6-1
                    new Vector3(42.5f, 1.0f, -110.1f),    //starting room
                    new Vector3(73.5f, 1.0f, -35.2f),    //above middle room
                    new Vector3(23.2f, 1.0f, 25f),    //above back room
                    });

            pickupPoints.Add(new Vector3[2]{ //6-2
                    new Vector3(41.8f, 1.0f, -52.4f),    //hallway holding bounty
                    new Vector3(7.0f, 1.0f, -14.7f),    //Lvl 4 heritance
                    });

            pickupPoints.Add(new Vector3[2]{ //8-1
                    new Vector3(28.0f, 1.0f, -108.4f),   //starting room
                    new Vector3(8.3f, 1.0f, 3.1f),      //jump room
                    });

            pickupPoints.Add(new Vector3[2]{ //8-2
                     new Vector3(17.3f, 1.0f, -83.5f),   //near back in wall
                     new Vector3(21.4f, 1.0f, -21.9f),   //somewhere in walls
                    });

            pickupPoints.Add(new Vector3[3]{ //9-1
                    new Vector3(-3.1f, 1.0f, 29.5f),    //area near back wall
                    new Vector3(42.5f, 1.0f, -94.4f),   //niche near back wall
                    new Vector3(29.9f, 1.0f, -109.7f),    //someplace in wall
                    });

            //Add survivors
            survivorPoints.Add(new Vector3[4]{ //1
                    new Vector3(50.3f, 1.1f, -107.9f),
                    new Vector3(20.4f, 1.1f, -109.0f),
                    new Vector3(27.2f, 1.1f, -42.6f),
                    new Vector3(-2.8f, 1.1f, -38.1f),
                    });

            // Each survivor table holds four points, matching the four survivors created in
            // LoadContent and StartGame.
            survivorPoints.Add(new Vector3[4]{ //2
                    new Vector3(38.4f, 1.1f, -77.1f),
                    new Vector3(-2.8f, 1.1f, -107f),
                    new Vector3(40.7f, 1.1f, 17.2f),
                    new Vector3(-4.7f, 1.1f, -25.6f),
                    });

            survivorPoints.Add(new Vector3[4]{ //3
                    new Vector3(53.9f, 1.1f, -63.4f),
                    new Vector3(77.2f, 1.1f, -31.5f), //Above booty room
                    new Vector3(67.9f, 1.1f, 30.9f), //Parts room
                    new Vector3(-4.1f, 1.1f, -7.6f), //closet (irregular)
                    });

            survivorPoints.Add(new Vector3[4]{ //4
                    new Vector3(61.4f, 1.1f, 53.7f), //near generator
                    new Vector3(-74f, 1.1f, -103.2f),    //near bloodtype b room
                    new Vector3(-3.0f, 1.1f, 8.3f), //center jump room
                    new Vector3(-31.2f, 1.1f, 59.4f),    //4th wall
                    });

            survivorPoints.Add(new Vector3[4]{ //5
                    new Vector3(-6.3f, 1.1f, -76.5f),    //barrels maze
                    new Vector3(51.3f, 1.1f, -76.8f),    //balcony 1
                    new Vector3(27.4f, 1.1f, -18.6f),
                    new Vector3(22.5f, 1.1f, 31.3f),     //4&7 number on wall
                    });

            survivorPoints.Add(new Vector3[4]{ //6
                    new Vector3(60.0f, 1.1f, -93.0f),    //parts below medic bay
                    new Vector3(70.0f, 1.1f, -46.2f),
                    new Vector3(73f, 1.1f, 28.9f),
                    new Vector3(-6.3f, 1.1f, 27.9f),     //above cocaine room
                    });

            survivorPoints.Add(new Vector3[4]{ //7
                    new Vector3(70.7f, 1.1f, -80.1f),    //area in wall near bloodtype b room
                    new Vector3(8.2f, 1.1f, -31.2f),    //bounty hunter room
                    new Vector3(10.1f, 1.1f, -68.2f),     //wall area in back
                    new Vector3(71.5f, 1.1f, -13.6f),     //wall area in parts room
                    });

            survivorPoints.Add(new Vector3[4]{ //8
                    new Vector3(71.8f, 1.1f, -80.1f),    //bloodtype #'s room
                    new Vector3(17.3f, 1.1f, -106.2f),
                    new Vector3(26.8f, 1.1f, -22.1f),
                    new Vector3(17.9f, 1.1f, -3.0f),
                    });

            survivorPoints.Add(new Vector3[4]{ //9
                    new Vector3(-1.7f, 1.1f, -84.9f),    //brickwork back room
                    new Vector3(75.1f, 1.1f, -69.4f),    //Middle back room
                    new Vector3(-8.4f, 1.1f, 8.9f),
                    new Vector3(7.7f, 1.1f, -35.9f),
                    });
        }
        #endregion

        #region Content
        /// <summary>
        /// Loads fonts, models and textures, and builds the weapons, blood pools, level and
        /// survivors. It runs from base.Initialize, after the collections and tables exist.
        /// </summary>
        protected override void LoadContent()
        {
            crossX = GraphicsDevice.Viewport.Width / 2 - 32;
            crossY = GraphicsDevice.Viewport.Height / 2 - 32;

            // Centre of the viewport, used as the pivot for damage indicators and the knife
            // overlay and for centring banners.
            screenCenter = new Vector2(
                GraphicsDevice.Viewport.Width / 2,
                GraphicsDevice.Viewport.Height / 2
                );

            fontArial = Content.Load<SpriteFont>("Fonts\\ArialFont");
            fontShlop = Content.Load<SpriteFont>("Fonts\\ShlopFont");

            // From here on both font fields refer to the Shlop font, so every HUD string drawn
            // with fontArial uses it.
            fontArial = fontShlop;

            // Load the background and character models.
            dungeonModel = new Model[maxLevels];
            // Slot index is the level number minus 1: slot 0 (level 1) receives the Lvl8 asset,
            // slot 6 (level 7) the Lvl1 asset, and so on.
            dungeonModel[6] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl1");
            dungeonModel[3] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl2");
            dungeonModel[8] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl3");
            dungeonModel[2] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl4");
            dungeonModel[1] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl5");
            dungeonModel[7] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl6");
            dungeonModel[4] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl7");
            dungeonModel[0] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl8");
            dungeonModel[5] = Content.Load<Model>("Models\\NewBigDungeonDecoLvl9");

            bloodPoolModel = Content.Load<Model>("Models\\BloodStain");
            // Refilled with 25 pools at the origin. Draw shows only pools marked active, which a
            // kill does.
            pool = new BloodPool[25];
            for (int i = 0; i < 25; i++)
            {
                pool[i] = new BloodPool(new Vector3(0, 0, 0));
            }

            //load the level
            level = new Level(4, 0, 3, dungeonModel[0]);
            // Rebuilds the level's collision spheres from the current model; ResetLevel repeats
            // this after swapping models.
            level.SetSceneSpheres();

            //Load each zombies models
            zombieModels = new Model[4];
            // AddZombie picks a slot with rand.Next(4), and all four slots hold the same asset.
            zombieModels[0] = Content.Load<Model>("Models\\Alien-5");
            zombieModels[1] = Content.Load<Model>("Models\\Alien-5");
            zombieModels[2] = Content.Load<Model>("Models\\Alien-5");
            zombieModels[3] = Content.Load<Model>("Models\\Alien-5");

            bloodModel = Content.Load<Model>("Models\\BloodSplatter1");
            laserModel = Content.Load<Model>("Models\\Laser");

            //load survivor models 
            survivorModel = new Model[10];
            survivorModel[0] = Content.Load<Model>("Models/TexturedGear");
            survivorModel[1] = Content.Load<Model>("Models/Resistor");
            survivorModel[2] = Content.Load<Model>("Models/TexturedSpring");
            survivorModel[3] = Content.Load<Model>("Models/TexturedGear");
            survivorModel[4] = Content.Load<Model>("Models/Resistor");
            survivorModel[5] = Content.Load<Model>("Models/TexturedSpring");
            survivorModel[6] = Content.Load<Model>("Models/TexturedGear");
            survivorModel[7] = Content.Load<Model>("Models/Resistor");
            survivorModel[8] = Content.Load<Model>("Models/TexturedSpring");
            survivorModel[9] = Content.Load<Model>("Models/Resistor");

            for (int i = 0; i < 4; i++)
            {
                survivors.Add(new Survivor(survivorModel[rand.Next(10)]));
            }

            crossHairTexture = Content.Load<Texture2D>("Textures\\Target1");
            scopeFullTexture = Content.Load<Texture2D>("Textures\\ScopeFull");
            damageIndText = Content.Load<Texture2D>("Textures\\DamageInd");
            gameOverText = Content.Load<Texture2D>("Textures\\GameOverBanner");
            muzzleFlashTexture = Content.Load<Texture2D>("Textures\\Flash");
            knifeTexture = Content.Load<Texture2D>("Textures\\Knife3");

            healthBarTexture = Content.Load<Texture2D>("Textures\\HealthBar2");
            healthBarOutlineTexture =
                Content.Load<Texture2D>("Textures\\HealthBarOutline");

            // First player bound, placed at the camera; UpdateCamera rebuilds it at the player
            // each update.
            playerBound = new BoundingSphere(OurGame.Camera.Position, 0.01f);
            pistolModel = Content.Load<Model>("Models/WHandgun2");
            boltRifleModel = Content.Load<Model>("Models/BoltRifle-Scope");
            semiRifleModel = Content.Load<Model>("Models/BoltRifle");
            assaultRifleModel = Content.Load<Model>("Models/ARifle2");
            shotgunModel = Content.Load<Model>("Models/PumpShotgun");

            OurGame.Camera.Position = new Vector3(75, 3, -100);


            //Weapons
            weapon = new Weapon[4];
            weapon[0] = new Weapon(25, 70, 10, "9mm Pistol", pistolModel, 5, "fletcher_02", 100, false);
            weapon[1] = new Weapon(75, 80, 6, "Scoped Rifle", boltRifleModel, 5, "fletcher_02", 300, false);
            weapon[2] = new Weapon(50, 80, 25, "Assault Rifle", assaultRifleModel, 5, "fletcher_02", 1000, true);
            weapon[3] = new Weapon(25, 100, 8, "Pump Shotgun", shotgunModel, 66, "shotgunFire_Pump", 500, false);



            // Indexed by power-up type, which comes from rand.Next(3). Slot 0 is also drawn for
            // every ammo drop.
            pickupItemModels = new Model[3];
            pickupItemModels[0] = Content.Load<Model>("Models/BigClip");
            pickupItemModels[1] = Content.Load<Model>("Models/HealthPack");
            pickupItemModels[2] = Content.Load<Model>("Models/AmmoBox");

            teleporterModel = Content.Load<Model>("Models/Teleporter3");
            teleporter = new Sprite3D(teleporterModel);

            base.LoadContent();
            // Shows the "Level N" banner for the first 121 HUD draws.
            newLevelMsgCounter = 120;
        }
        #endregion

        #region Update
        /// <summary>
        /// Runs one gameplay tick in a fixed order: timers and pickups, pause and level-end checks,
        /// weapon input, spawning, zombies, survivors and teleporter, then movement, reload, firing
        /// and weapon placement. Several branches only push another state. The pushed state
        /// disables this one through StateChanged, but the rest of the current tick still runs.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            PlayerIndex playerIndex;

            //update dropped ammo
            for (int i = 0; i < droppedAmmo.Count; i++)
            {
                // Ages each drop by one update; a drop older than 300 updates is removed.
                droppedAmmo[i].incAge();
                if (droppedAmmo[i].Age > 300)
                {
                    droppedAmmo.RemoveAt(i);
                }
            }
            
            //this stops player's bounty goes into negative
            if (player.Bounty < 0)
            {
                // Bounty is reset to 0 whenever it is found negative at the start of a tick.
                player.Bounty = 0;
            }

            //start the background game environment
            if (!OurGame.sound.IsPlaying("quarantine"))
            {
                OurGame.sound.Play("quarantine");
            }

            //stop zombie march
            if (OurGame.sound.IsPlaying("ZombieMarch"))
            {
                OurGame.sound.Stop("ZombieMarch");
            }

            //check if controller is connected
                //or player pauses game scenes
            if( !Input.GamePads[(int)PlayerIndexInControl].IsConnected || 
                Input.WasPressed(PlayerIndexInControl, Buttons.Start, Keys.Enter, out playerIndex )
                || Guide.IsVisible) 
            {

                // The ContainsState check keeps repeated triggers, such as a pad that stays
                // disconnected, from stacking more than one paused state.
                if(!GameManager.ContainsState(OurGame.PausedState.Value))
                    GameManager.PushState(OurGame.PausedState.Value, PlayerIndexInControl);                
            }
            #region Vibration
            
            // These are prefix decrements. fireWeapon sets vibHiCount to 9, so the high motor
            // stays on for the next 8 updates and is zeroed on the 9th; a zombie hit's count of 30
            // keeps the low motor on for 29.
            if ((vibHiCount -=1) <= 0)
            {
                vibHiValue = 0;
            }
            if((vibLoCount -=1) <= 0)
            {
                vibLoValue = 0;
            }
            

            // PlayerIndexInControl is nullable, and .Value requires a controlling player to be
            // set.
            GamePad.SetVibration(PlayerIndexInControl.Value, vibLoValue, vibHiValue);
            #endregion

            updatePowerUps();
            testAmmoCollision();

            // Update counts the award down, once per update, and banks it on the update the
            // countdown reaches 0, so a pause holds the award instead of losing it.
            if (pointsTimer > 0 && --pointsTimer == 0)
            {
                player.Bounty += pointsAdded;
            }


            //Check if the level is complete, if so start a new level
            if (levelComplete)
            {
                // Only an award still counting down is banked here; ResetLevel ends the countdown.
                if (pointsTimer > 0)
                    player.Bounty += pointsAdded;
                // Update is disabled while the fading state is the current one (see StateChanged),
                // so this runs on the first update once play resumes. NewLevel is then cleared on
                // the fading state.
                ResetLevel();
                OurGame.FadingState.NewLevel = false;
            }

            #region CheckForLevelCompletion - below
            if (zombiesKilled) //Used the teleporter with 4 parts
            {
                // levelComplete is acted on by the next enabled Update. FadeCode carries the
                // finished level number to the fading state.
                levelComplete = true;

                OurGame.FadingState.FadeCode = Level;
                GameManager.PushState(OurGame.FadingState.Value);
            }
            #endregion

            #region TrialCheck - below
            //If you're in a Demo, end at level 5
            if (Guide.IsTrialMode)
            {
                // In trial mode, reaching level 5 pushes the fading state with code -2. Death uses
                // -1, and a finished level uses its positive number.
                if (Level >= 5)
                {
                    OurGame.FadingState.FadeCode = -2;
                    GameManager.PushState(OurGame.FadingState.Value);
                }
            }
            #endregion

            #region Death - below
            // Check If player died
            if (player.Health <= 0)
            {
                OurGame.FadingState.FadeCode = -1;
                GameManager.PushState(OurGame.FadingState.Value);
            }
            #endregion

            // Press B to change weapons
            if (Input.WasPressed(PlayerIndexInControl, Buttons.B, Keys.F2, out playerIndex))
            {
                // Switching stops the current weapon's cue, clears the shot delay, cancels any
                // reload and leaves aiming. WeaponIndex then steps up and wraps: with maxWeapon 2
                // the order is 0, 1, 2, 0.
                if (OurGame.sound.IsPlaying(weapon[player.CurrentWeapon].AudioCue))
                {
                    OurGame.sound.Stop(weapon[player.CurrentWeapon].AudioCue);
                }
                player.ShotCounter = 0;
                isReloading = false;
                ironSights = scopeView = false;
                if (OurGame.sound.IsPlaying("gun_mono"))
                {
                    OurGame.sound.Stop("gun_mono");
                }
                player.WeaponIndex += 1;
                if (player.WeaponIndex > maxWeapon)
                {
                    player.WeaponIndex = 0;
                }
            }
            //knife melee attack
            if (Input.WasPressed(PlayerIndexInControl, Buttons.RightStick, Keys.F, out playerIndex))
            {
                // knifeTimer falls below 0 only after Draw has counted it down, so the melee rate
                // is limited by draws, not updates.
                if(knifeTimer < 0)
                    meleeAttack();
            }

            #region Territory the dum dum forgot

            if (nearFrameCount++ == 30)
            {
                updateNearObjectsLists();
            }

            

            // Make more zombies!
            if (zombiesCreated < level.TotalZombies)
            {
                // Spawning needs fewer zombies created than level.TotalZombies, fewer kills than
                // ZombiesForNextLevel, a ready timer and a roll above 40 (59 of 100 values). The
                // timer is tested before it is decremented, so after a spawn sets it to 150 the
                // next roll comes 152 updates later. A failed roll is retried on each following
                // update.
                if (hit < level.ZombiesForNextLevel)
                {
                    if (zombieSpawnTimer-- < 0 && rand.Next(100) > 40)
                    {
                        AddZombie();
                        zombieSpawnTimer = 150;
                        zombiesCreated++;
                    }
                }
            }
            
            // Update the nearZombies List.
            nearZombies = zombies;

            if (recoilCounter > -1)
            {
                UpdateWeapon();
            }
            
            showLaser = false;
            // While aiming, the current recoil angle is handed to the camera and cleared, so the
            // kick moves the view instead of the gun. Otherwise the laser flag follows
            // laserCounter.
            if (scopeView || ironSights)
            {
                OurGame.Camera.weaponAngle = weaponAngle;
                weaponAngle = 0;
            }
            else if (laserCounter >= 0)
            {
                laserCounter--;
                showLaser = true;
            }

            

            // Zombies move before the player, so checkBorders in UpdateCamera tests against their
            // new positions.
            UpdateEnemies();
            UpdateSurvivors();
            UpdateTeleporter();

            if (Input.KeyboardState.IsKeyDown(Keys.LeftShift) || Input.ButtonHandler.GamePads[(int)PlayerIndexInControl].Triggers.Left > 0.25f)
            {
                // Weapons 1 and 4 use the scope, and every other slot aims down iron sights.
                // Releasing the trigger or Shift clears both modes.
                if (player.CurrentWeapon == 1 || player.CurrentWeapon == 4)  //if using weapons that have scopes
                {
                    scopeView = true;
                }
                else
                    ironSights = true;
            }
            else
                ironSights = scopeView = false;



            // Camera position before moving; UpdateCamera then overwrites prevPosition with the
            // player position before it applies movement.
            prevPosition = OurGame.Camera.Position;
            UpdateCamera();



            // A shot is allowed only while ShotCounter is below 0. Firing sets it to the weapon's
            // ShotDelay, and this call counts it down.
            player.DecShotCounter();
            #region reload
            if (isReloading)
            {
                // The refill lands on the 61st update after the reload starts. Example: ClipSize
                // 10 with WideClip active asks for 20, and with TotalAmmo 12 the clip gets 12 and
                // TotalAmmo becomes 0.
                if (reloadCounter-- <= 0)
                {
                    int bullets;
                    if (currentPowerUp.IsActive && currentPowerUp.Type == (int)PickUpType.WideClip)
                    {
                        bullets = 2 * weapon[player.CurrentWeapon].ClipSize;
                    }
                    else
                    {
                        bullets = weapon[player.CurrentWeapon].ClipSize;
                    }
                    if (player.TotalAmmo < bullets)
                    {
                        bullets = player.TotalAmmo;
                    }
                    weapon[player.CurrentWeapon].BulletsInClip = bullets;
                    player.TotalAmmo -= bullets;
                    dryFire = false;
                    isReloading = false;
                }
            }

            if (!isReloading)
            {
                // A reload starts on X or R, or on an empty clip when autoReload is on. It needs
                // reserve ammo and a clip below capacity, which is ClipSize, or twice that under
                // WideClip.
                if (Input.WasPressed(PlayerIndexInControl, Buttons.X, Keys.R, out playerIndex)
                || (OurGame.autoReload && (weapon[player.CurrentWeapon].BulletsInClip == 0)))
                {
                    if (!currentPowerUp.IsActive || currentPowerUp.Type != (int)PickUpType.WideClip)
                    {
                        if (player.TotalAmmo > 0 && weapon[player.CurrentWeapon].BulletsInClip != weapon[player.CurrentWeapon].ClipSize)
                        {
                            OurGame.sound.Play("reload");

                            isReloading = true;
                            reloadCounter = 60;
                        }
                    }
                    else
                    {
                        if (player.TotalAmmo > 0 && weapon[player.CurrentWeapon].BulletsInClip != (2 * weapon[player.CurrentWeapon].ClipSize))
                        {
                            OurGame.sound.Play("reload");

                            isReloading = true;
                            reloadCounter = 60;
                        }
                    }
                }
            }
            #endregion
            // Press Right trigger, to fire weapon
            if( GamePad.GetState(PlayerIndexInControl.Value).Triggers.Right > 0.25f)
            {
                if( previousPadState.Triggers.Right < 0.25f || 
                    weapon[player.CurrentWeapon].IsAutomatic)
                {
                    if( player.ShotCounter < 0)
                    {
                        // fireWeapon resolves the shot before the clip is decremented. Setting
                        // recoilCounter to 0 starts UpdateWeapon's kick on the next update.
                        if( !isReloading && weapon[player.CurrentWeapon].BulletsInClip > 0)
                        {
                            OurGame.sound.Play(weapon[player.CurrentWeapon].AudioCue);

                            recoilCounter = 0;
                            fireWeapon();
                            weapon[player.CurrentWeapon].DecBulletsInClip();
                            player.ShotCounter = weapon[player.CurrentWeapon].ShotDelay;
                        }
                        else if(!isReloading && !dryFire)
                        {
                            OurGame.sound.Play("gun_mono");
                            dryFire = true;
                        }
                    }
                }
            }
            
            // Saved after the firing test, so the next update can detect a fresh trigger pull.
            previousPadState = GamePad.GetState(PlayerIndexInControl.Value);
            bulletWait++;

            wallHit = checkBorders();

            //Reset Weapon Offset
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

            // Let the base Update do any updating it needs.
            base.Update(gameTime);
        }

        #endregion

        #region PowerUps
        /// <summary>
        /// Each ammo drop whose sphere touches the player's tiny bound is collected for 10 rounds
        /// and removed.
        /// </summary>
        private void testAmmoCollision()
        {
            for (int i = 0; i < droppedAmmo.Count; i++)
            {
                if (droppedAmmo[i].BoundSphere.Intersects(playerBound))
                {
                    player.TotalAmmo += 10;
                    OurGame.sound.Play("AmmoPickup");
                    droppedAmmo.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Spins the world power-up, sometimes spawns one, expires it, and applies it on contact. A
        /// spawn is tried only when RotationAngle is a multiple of 60, from level 4 on, with no
        /// item alive, and it then needs a 1-in-50 roll, which averages one spawn per 3000 eligible
        /// updates.
        /// </summary>
        private void updatePowerUps()
        {

            powerUp.RotationAngle++; //Spin it!

            int r;
            Vector3 vec;

            if (powerUp.RotationAngle % 60 == 0 && Level >= 4 && !powerUp.IsAlive && rand.Next(50) == 5)
            {
                //randomize powerup
                int randPowerUp = rand.Next(3);
                // The type, 0 to 2, also selects the model in pickupItemModels.
                powerUp.Type = randPowerUp;
                powerUp.RotationAngle = 0;
                powerUp.IsAlive = true;

                //get a spot on the powerup spawnmap
                r = rand.Next(pickupPoints[(Level - 1) % maxLevels].Length);
               
                //retrieve a random point
                vec = (Vector3)pickupPoints[(Level -1) % maxLevels].GetValue(r);

                //set powerup near that point, stops it from falling into the ground though
                powerUp.Position = vec + new Vector3(0, 2f, 0);

                // Raised 2 units above the table point, with a 2-unit pickup radius.
                powerUp.BoundSphere = new BoundingSphere(powerUp.Position, 2f);
                powerUp.Model = pickupItemModels[randPowerUp];
                powerUpTime = 0;
            }

            // The count keeps rising while nothing is out. A spawn resets it to 0, and the item
            // disappears on the update that finds it at 1201.
            if (powerUpTime++ > 1200)
            {
                powerUp.IsAlive = false;
            }

            // On contact the effect is recorded in currentPowerUp. Health restores 100, and the
            // remaining type adds 100 rounds to TotalAmmo. WideClip has no immediate effect here,
            // because the reload code reads currentPowerUp to double the clip.
            if (powerUp.IsAlive == true && playerBound.Intersects(powerUp.BoundSphere))
            {
                //this clears your current power up if you have one
                player.ChangeWeapon(0, 0);

                powerUp.IsActive = true;
                currentPowerUp.Type = powerUp.Type;
                currentPowerUp.Model = powerUp.Model;
                currentPowerUp.IsActive = true;
                powerUp.IsAlive = false;

                switch (powerUp.Type)
                {
                    case (int)PickUpType.WideClip:
                    {
                        OurGame.sound.Play("DoubleClipsPickup");
                        break;
                    }
                    case (int)PickUpType.Health:
                    {
                        OurGame.sound.Play("HealthPickup");
                        player.Health = 100;
                        break;
                    }
                    default: //Bounty
                    {
                        OurGame.sound.Play("MoneyPickup");
                        player.TotalAmmo += 100;
                        break;
                    }
                }
            }
        }
        #endregion

        #region IronSights Offsets for each gun, separated by mesh
        /// <summary>
        /// Places the held gun relative to the camera in hip fire. Forward at yaw θ is (-sin θ, 0,
        /// -cos θ), so using θ - a puts the gun a degrees to the side at the given radius, and the
        /// pitch term sets its height. Example for slot 0 at yaw 0 and pitch 0: x = 0.26, z = -1.48
        /// and y = 1.5·cos(-110°) ≈ -0.51, slightly right of, ahead of and below the eye.
        /// </summary>
        private void SetStandardOffsets()
        {
            switch (player.CurrentWeapon)
            {
                case 0:
                    weaponOffset = new Vector3(
                        -1.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 10)),
                        1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 20)),
                        -1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 10)));
                    break;
                case 1:
                    weaponOffset = new Vector3(
                        -0.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                        .1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 60)) - 1,
                        -0.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 2:
                    weaponOffset = new Vector3(
                        -0.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                        .1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 60)) - 0.5f,
                        -0.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 3:
                    weaponOffset = new Vector3(
                        -1f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                        .1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 60)) - 1,
                        -1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 4:
                    weaponOffset = new Vector3(
                        -1f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                        .1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 60)) - 1,
                        -1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40))); 
                    break;
                case 5:
                    weaponOffset = new Vector3(
                        -1.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 20)),
                        1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 20)),
                        -1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 20)));
                    break;
                default:
                    weaponOffset = new Vector3(
                        -0.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                        .1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 60)) - 1,
                        -.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
            }
        }

        /// <summary>
        /// Aim positions. Slots 0 and 2 centre the gun 2 units straight ahead, lowered slightly.
        /// Slot 1 and the default put it at the player's x and z, with the camera height minus 3.6
        /// added to the player's height: at height 3 both ways, the gun sits at y 2.4. Draw does
        /// not show the gun in scope view anyway.
        /// </summary>
        private void SetIronSightsOffsets()
        {
            switch (player.CurrentWeapon)
            {
                case 0:
                    // At pitch 0 the cosine of -90° is 0, so the pistol sits 0.17 below eye level.
                    weaponOffset = new Vector3(
                        -2f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw)),
                        2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90)) - 0.17f,
                        -2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw)));
                    break;
                case 1:
                    weaponOffset = new Vector3(0, OurGame.Camera.Position.Y - 3.6f, 0);
                    break;
                case 2:
                    weaponOffset = new Vector3(
                        -2f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw)),
                        2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 88)) - 0.4f,
                        -2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw)));
                    break;
                case 3:
                    weaponOffset = new Vector3(
                        -1f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)),
                        .1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 60)) - 1,
                        -1f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw - 40)));
                    break;
                case 4:
                    weaponOffset = new Vector3(
                        -1.5f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw)),
                        1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90 - 1.5f)) - 0.2f,
                        -1.5f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw)));
                    break;
                case 5:
                    weaponOffset = new Vector3(
                        -2f * (float)Math.Sin(MathHelper.ToRadians(OurGame.Camera.cameraYaw)),
                        2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraPitch - 90)) - 0.2f,
                        -2f * (float)Math.Cos(MathHelper.ToRadians(OurGame.Camera.cameraYaw)));
                    break;

                default:
                    weaponOffset = new Vector3(0, OurGame.Camera.Position.Y - 3.6f, 0);
                    break;
            }
            
        }
        #endregion

        #region Methods
        /// <summary>
        /// Knife strike. It plays the swing, starts the cooldown, and hits only the first living
        /// zombie in nearZombies whose sphere the view ray meets within 5 units. The hit deals 30
        /// damage, stores decHealth's result as IsAlive, and knocks the zombie 5 units along the
        /// view, held at y 1.1.
        /// </summary>
        private void meleeAttack()
        {
            //get player view
            Ray playerView = new Ray(player.Position, GetCameraDirection());
            OurGame.sound.Play("Whoosh2");
            knifeTimer = 10;
            foreach (Creature zom in nearZombies)
            {
                if (zom.IsAlive)
                {
                    if (playerView.Intersects(zom.BoundSphere) < 5 && playerView.Intersects(zom.BoundSphere) != null)
                    {
                        float steps = 5f;
                        zom.IsAlive = zom.decHealth(30);

                        Vector3 prevposition = zom.Position;
                        zom.Position += steps * GetCameraDirection();
                        zom.Position = new Vector3(zom.Position.X, 1.1f, zom.Position.Z);

                        // While the pushed position overlaps nearby scenery boxes, the push is
                        // retried from the start point one unit shorter each time: 4, then 3, and
                        // so on.
                        while (zombieInWall(zom))
                        {
                            zom.Position = prevposition;

                            steps += -1;
                            zom.Position += steps * GetCameraDirection();
                            zom.Position = new Vector3(zom.Position.X, 1.1f, zom.Position.Z);
                        }


                        // A kill drops ammo on rolls 71-99 (29 in 100), starts the death clip,
                        // marks a blood stain and awards points. The DeathCounter of 1000 drives
                        // MoveZombie's dying sequence.
                        if (!zom.IsAlive)
                        {
                            if (rand.Next(100) > 70)
                            {
                                droppedAmmo.Add(new AmmoDrop(zom.Position));
                            }

             
                            zom.IsAlive = false;
                            zom.IsDying = true;
                            zom.DeathCounter = 1000;

                            zom.IsAttacking = false;

                            SkinningData skinningData = zom.Model.Tag as SkinningData;
                            if (skinningData == null)
                                throw new InvalidOperationException
                                    ("This model does not contain a SkinningData tag.");

                            AnimationClip clip = skinningData.AnimationClips[animations[(int)AnimationType.Die1]];
                            zom.AnimationPlayer.StartClip(clip);
                            pool[poolCounter].Position = zom.Position;
                            pool[poolCounter++].IsActive = true;
                            poolCounter %= 25;
                            
                            zom.Chasing = true;
                            zom.IsShooting = false;

                            if (OurGame.sound.IsPlaying("ZombieYells"))
                            {
                                OurGame.sound.Stop("ZombieYells");
                            }
                            OurGame.sound.Play("DyingSound");

                            hit++;
                            zombiesKilledInGame++;

                            // Bank the points that are still on their way to the score
                            if (pointsTimer > 0)
                                player.Bounty += pointsAdded;
                            // The knife award is 100, twice a body-shot kill and half a head shot.
                            pointsTimer = 60;
                            pointsAdded = 100;

                        }

                        // Stops after the first zombie struck, so one swing hurts one zombie.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any zombie in the full list is alive; an empty list gives false.
        /// </summary>
        private bool zombiesStillAlive()
        {
            foreach (Creature zom in zombies)
            {
                if (zom.IsAlive)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Spawns one zombie, preferring to recycle the first creature that is neither alive nor
        /// dying. A recycled one is reset for the current level and given a random facing and walk
        /// clip. It is placed at a spawn point outside the view if one turns up among the first 10
        /// draws; otherwise the 11th draw is kept, visible or not. When none can be recycled, a new
        /// Creature is appended at a random spawn point without the view test.
        /// </summary>
        private void AddZombie()
        {

            int i = 0;
            foreach (Creature zom in zombies)
            {
                if (!zom.IsAlive && !zom.IsDying)
                {
                    // Pay attention! Update this when you add a new AI for the zombies.
                    zom.Reset(this.Level);
                    // i tracks zom's position in the list, so zombies[i] is the same creature.
                    zombies[i].IsAlive = true;
                    zombies[i].NewAnimation = true;    
                    zombies[i].Rotation = new Vector3(rand.Next(360), 0, 0);
                    
                    Vector3 randomSpot = (Vector3)spawnPoints[(Level - 1) % maxLevels].GetValue(rand.Next(spawnPoints[(Level - 1) % maxLevels].Length));
                    BoundingSphere boundBox = new BoundingSphere(randomSpot, .5f);

                    int prevent = 10;
                    // Redraws while the point's 0.5-unit sphere is at least partly inside the
                    // frustum. prevent counts the redraws, and after the 10th the loop stops
                    // without testing that point.
                    while (frustum.CullTest(boundBox) != Frustum.CullResult.TotallyOutside)
                    {
                        randomSpot = (Vector3)spawnPoints[(Level - 1) % maxLevels].GetValue(rand.Next(spawnPoints[(Level - 1) % maxLevels].Length));
                        boundBox = new BoundingSphere(randomSpot, .5f);
                        prevent--;
                        if (prevent <= 0)
                        {
                            break;
                        }
                    }
                    zombies[i].Position = randomSpot;
                    SkinningData skinningData = zom.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    // 1 or 2, which selects Walk1 or Walk2.
                    int random = rand.Next(2) + 1;
                    AnimationClip clip = skinningData.AnimationClips[animations[random]];
                    zom.AnimationPlayer.StartClip(clip);

                    zombiesRecycled++;

                    return;
                }
                i++;
            }

            // New creatures start without a clip here; UpdateZombie starts one because
            // NewAnimation is set.
            int count = zombies.Count;
            int zombieModelIndex = rand.Next(4);
            zombies.Add(new Creature(zombieModels[zombieModelIndex], bloodModel, Level));
            zombies[count].IsAlive = true;
            zombies[count].NewAnimation = true;
            zombies[count].Rotation = new Vector3(rand.Next(360), 0, 0);
            zombies[count].Position =  (Vector3)spawnPoints[(Level -1) % maxLevels].GetValue(rand.Next(spawnPoints[(Level - 1) % maxLevels].Length));
        }

        /// <summary>
        /// Adds a new zombie at a given position, skipping recycling and the spawn tables.
        /// </summary>
        private void AddZombie(Vector3 pos)
        {
            int count = zombies.Count;
            int zombieModelIndex = rand.Next(4); 
            zombies.Add(new Creature(zombieModels[zombieModelIndex], bloodModel, Level));
            zombies[count].IsAlive = true;
            zombies[count].NewAnimation = true;
            zombies[count].Rotation = new Vector3(rand.Next(360), 0, 0);
            zombies[count].Position = pos;
        }

        /// <summary>
        /// Refreshes the zombie's bounding sphere, then tests it against the scenery boxes near the
        /// player; boxes outside the 50-unit near list are not considered.
        /// </summary>
        private bool zombieInWall(Creature zombie)
        {
            zombie.SetBoundSphere();

            foreach (BoundingBox mesh in nearSceneryBoxes)
            {
                if (zombie.BoundSphere.Intersects(mesh))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// True when any living zombie's sphere touches a 3-unit sphere around the player;
        /// UpdateCamera undoes the move when this is true.
        /// </summary>
        private bool checkBorders()
        {


            BoundingSphere closeCheck = new BoundingSphere(player.Position, 3f);

            //stop these zombies from walking through player
            foreach (Creature zom in nearZombies)
            {
                if (zom.IsAlive && closeCheck.Intersects(zom.BoundSphere))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tests a 0.3-unit sphere one unit below the requested eye position (y 2 for an eye at 3)
        /// against nearby scenery boxes.
        /// </summary>
        private bool collisionTest(Vector3 requestedPosition)
        {
            BoundingSphere playerSphere = new BoundingSphere(requestedPosition + new Vector3(0, -1, 0), 0.3f);

            foreach (BoundingBox mesh in nearSceneryBoxes)
            {
                if (playerSphere.Intersects(mesh))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Turns camera yaw and pitch, held in degrees, into a unit view direction. At yaw 90 and
        /// pitch 0 it returns about (-1, 0, 0).
        /// </summary>
        private Vector3 GetCameraDirection()
        {
            Matrix rotation;

            rotation = Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(OurGame.Camera.cameraYaw),
                MathHelper.ToRadians(OurGame.Camera.cameraPitch),
                0);

            return Vector3.Normalize(Vector3.Transform(Vector3.Forward, rotation));
        }

        /// <summary>
        /// Turns a facing angle in radians, read from angle.X, into a flat direction. Negating the
        /// rotation flips Forward, giving (sin a, 0, cos a), which matches ComputeAngle's atan2(dx,
        /// dz): an angle of π/2 points along +X.
        /// </summary>
        private Vector3 GetObjectDirection(Vector3 angle)
        {
            Matrix rotation;

            rotation = -Matrix.CreateRotationY(angle.X);

            return Vector3.Normalize(Vector3.Transform(Vector3.Forward, rotation));
        }



        /// <summary>
        /// Renders the 3D scene, then the 2D overlay in one SpriteBatch pass. Several counters
        /// (knifeTimer, AttackDelay, the blood count and the HUD timers) also step here, so their
        /// durations are counted in draws.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Time to draw stuff on the screen!

            Matrix identity = Matrix.Identity;

            // SpriteBatch.Begin changes the blend and depth states, so they are reset to opaque
            // and depth-tested before the 3D drawing of each frame.
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            // The clear colour equals the fog colour in DrawObject, so distant geometry fades into
            // the background.
            GraphicsDevice.Clear(new Color(new Vector3(.1f)));

            drawingScene = true;
            // Only the level model is frustum-tested per mesh, and drawingScene makes DrawObject
            // count its visible meshes.
            DrawObject(level.LevelModel, ref identity, OurGame.Camera.Projection, OurGame.Camera.View, true);
            drawingScene = false;

            if (powerUp.IsAlive == true)
            {
                Matrix world = Matrix.CreateRotationY(MathHelper.ToRadians(powerUp.RotationAngle)) * Matrix.CreateTranslation(powerUp.Position);
                DrawObject(powerUp.Model, ref world, OurGame.Camera.Projection, OurGame.Camera.View, false);
            }

            // Teleporter points sit at y 2, and lowering them by 2.1 puts the model at y -0.1.
            Matrix teleworld = Matrix.CreateTranslation(teleportPoints[(Level - 1) % maxLevels] + new Vector3(0, -2.1f, 0));
            DrawSkinnedObject(gameTime, teleporter, teleworld, OurGame.Camera.Projection, OurGame.Camera.View);

            foreach (AmmoDrop ammo in droppedAmmo)
            {
                Matrix worldMatrix = Matrix.CreateTranslation(ammo.Position);
                DrawObject(pickupItemModels[0], ref worldMatrix, OurGame.Camera.Projection, OurGame.Camera.View, false);
            }

            for (int i = 0; i < 25; i++)
            {
                if (pool[i].IsActive)
                {
                    // Stains are drawn flat at y 0.2, whatever height the kill happened at.
                    Matrix world = Matrix.CreateTranslation(new Vector3(pool[i].Position.X, 0.2f, pool[i].Position.Z));
                    DrawObject(bloodPoolModel, ref world, OurGame.Camera.Projection, OurGame.Camera.View, false);
                }
            }

            // If DrawSpheres is on, draw all of the spheres that the zombies and the levels know about.
            if (zSpheresOn)
            {
                // Draw the zombie. || Head Shots!
                foreach (Creature zomb in zombies)
                {
                    Matrix bulletWorld =
                            Matrix.CreateScale(zomb.HeadSphere.Radius) *
                        Matrix.CreateTranslation(zomb.HeadSphere.Center);
                    DrawObject(bulletModel, ref bulletWorld, OurGame.Camera.Projection, OurGame.Camera.View, false);
                }

            }
            if (spheresOn)
            {

                // Draw the level.
                foreach (BoundingSphere sphere in level.IntersectSpheres)
                {
                    Matrix bulletWorld =
                            Matrix.CreateScale(sphere.Radius) *
                        Matrix.CreateTranslation(sphere.Center);
                    DrawObject(bulletModel, ref bulletWorld, OurGame.Camera.Projection, OurGame.Camera.View, false);
                }

                

                // Draw the zombie.
                foreach (Creature zomb in zombies)
                {
                        Matrix bulletWorld =
                            Matrix.CreateScale(zomb.BoundSphere.Radius) *
                        Matrix.CreateTranslation(zomb.BoundSphere.Center);
                        DrawObject(bulletModel, ref bulletWorld, OurGame.Camera.Projection, OurGame.Camera.View, false);
                }

                //Show Survivors
                foreach (Survivor surv in survivors)
                {
                        Matrix bulletWorld =
                            Matrix.CreateScale(surv.BoundSphere.Radius) *
                            Matrix.CreateRotationY(MathHelper.ToRadians(surv.Rotation.X)) *
                        Matrix.CreateTranslation(surv.BoundSphere.Center);
                        DrawObject(bulletModel, ref bulletWorld, OurGame.Camera.Projection, OurGame.Camera.View, false);
                }
            }



            // Draw all of the zombies.
            foreach (Creature zom in nearZombies)
            {
                // Rotation.X is used in radians here, and the model is lowered 0.5 units.
                Matrix world2 =
                    Matrix.CreateRotationY(zom.Rotation.X) *
                    Matrix.CreateTranslation(zom.Position + new Vector3(0, -.5f, 0));
                if (zom.IsAlive || zom.IsDying)
                {
                    // Dying zombies skip the frustum test, so their death clip keeps advancing
                    // even off screen.
                    if (frustum.CullTest(zom.BoundSphere) != Frustum.CullResult.TotallyOutside ||
                        zom.IsDying)
                    {
                        DrawSkinnedObject(gameTime, zom, world2, OurGame.Camera.Projection, OurGame.Camera.View);

                        if (zom.BloodCounter > 0)
                        {
                            Matrix bloodWorld =
                                Matrix.CreateRotationY(zom.Rotation.X) *
                                Matrix.CreateTranslation(zom.Position + zom.BloodOffset);
                            DrawSkinnedObject(gameTime, zom.BloodSplatter, bloodWorld, OurGame.Camera.Projection, OurGame.Camera.View);
                        }
                        // Counts the splatter down once per draw of a visible zombie.
                        zom.decBloodCount();

                    }
                }
                // AttackDelay is decremented here for every zombie, before the IsAlive test, and
                // UpdateEnemies also decrements it. While it is positive, a living zombie shows
                // its laser, turned by π and shifted by (-1, 1, 0) in world axes.
                if (zom.AttackDelay-- > 0 && zom.IsAlive)
                {
                    Matrix laserWorld = Matrix.CreateRotationY(zom.Rotation.X + MathHelper.Pi) * Matrix.CreateTranslation(zom.Position + new Vector3(-1, 1, 0));
                    DrawObject(laserModel, ref laserWorld, OurGame.Camera.Projection, OurGame.Camera.View, false);
                }
            }

            foreach (Survivor surv in survivors)
            {
                if (surv.IsAlive)
                {
                    // Survivors spin with the power-up's RotationAngle, converted from degrees.
                    Matrix world3 = Matrix.CreateRotationY(MathHelper.ToRadians(powerUp.RotationAngle)) * Matrix.CreateTranslation(surv.Position);
                    DrawObject(surv.Model, ref world3, OurGame.Camera.Projection, OurGame.Camera.View, false);
                }
            }

            // The held gun is hidden in scope view and while the knife is out. Its pitch adds
            // weaponAngle, so recoil tilts it up.
            if (!scopeView)
            {
                Matrix world = Matrix.CreateRotationX(MathHelper.ToRadians(OurGame.Camera.cameraPitch + weaponAngle)) *
                                Matrix.CreateRotationY(MathHelper.ToRadians(OurGame.Camera.cameraYaw));
                world *= Matrix.CreateTranslation(weaponPos);
                if (knifeTimer < 0)
                    DrawLighterObject(weapon[player.CurrentWeapon].Model, ref world, OurGame.Camera.Projection, OurGame.Camera.View, false);
            }

            // Let's DRAW WITH THE SPRITEBATCH! WOOOOO!!!
            OurGame.SpriteBatch.Begin();

            /** DRAW THOSE TEXTURES **/


            // CROSSHAIR.
            if (scopeView && knifeTimer < 0)
            {
                // Offsets by half of 1280 by 720 from the viewport centre, which centres an
                // overlay of that size.
                OurGame.SpriteBatch.Draw(scopeFullTexture, new Vector2(GraphicsDevice.Viewport.Width / 2 - 1280 / 2, GraphicsDevice.Viewport.Height / 2 - 720 / 2), Color.White);
            }
            else
            {
                // Shown in hip fire, and also when the shotgun aims down sights; subtracting 2 ×
                // weaponAngle lifts it with the recoil.
                if (!ironSights || player.CurrentWeapon == 3)
                    OurGame.SpriteBatch.Draw(crossHairTexture, new Vector2(crossX, crossY - 2 * weaponAngle), Color.White);
            }

            // DAMAGE INDICATORS!
            foreach (Creature zom in nearZombies)
            {
                if (zom.IsAlive && zom.IsHitting)
                {
                    // The arrow's rotation is the camera yaw minus the bearing to the zombie,
                    // turned by a further -π. The point (32, 64) on the texture is the pivot,
                    // drawn at the screen centre.
                    float angleToZom = (float)(MathHelper.ToRadians(OurGame.Camera.cameraYaw) - ComputeAngle(player.Position, zom.Position));
                    angleToZom = (-MathHelper.Pi) + angleToZom;
                    OurGame.SpriteBatch.Draw(damageIndText, screenCenter, null, Color.White, angleToZom,
                                                new Vector2(32, 64), 1, SpriteEffects.None, 0);
                }
            }


            // KNIFE TIMER
            if (knifeTimer-- > 0)
            {
                OurGame.SpriteBatch.Draw(knifeTexture, screenCenter, Color.White);
            }

            // Draw the HUD over top.
            drawHUD(gameTime);



            OurGame.SpriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws each HUD string twice, first in black offset by (-2, -2) and then in colour,
        /// giving a drop shadow. The left column steps down from y 40. Several prompts clear the
        /// flags that raised them, and the ammo warnings return early, which skips the reload
        /// prompt.
        /// </summary>
        private void drawHUD(GameTime gTime)
        {
            int leftTextY = 40;
            int rightTextY = 40;

            OurGame.SpriteBatch.DrawString( //Health
                fontArial, "Health", new Vector2(98, leftTextY - 2), Color.Black);
            OurGame.SpriteBatch.DrawString( //Health
                fontArial, "Health", new Vector2(100, leftTextY), Color.LimeGreen);

            // Let's put the color of the health bar to reflect the player's health.
            Color drawColor;
            // Bar colour: green at 50 and up, yellow at 25-49, red below 25.
            if (player.Health >= 50)
            {
                drawColor = Color.Green;
            }
            else if (player.Health >= 25)
            {
                drawColor = Color.Yellow;
            }
            else
            {
                drawColor = Color.Red;
            }

            
            // Source and destination share a width of 2 pixels per health point, so 50 health
            // crops the texture to 100 of its 200 pixels rather than squashing it.
            Rectangle sourceRectangle = new Rectangle(0, 0,
                (int)(200f * player.Health / 100f), 30);
            Rectangle destinationRectangle = new Rectangle(100, leftTextY += 30,
                (int)(200f * player.Health / 100f), 30);
            OurGame.SpriteBatch.Draw(healthBarTexture,
                destinationRectangle, sourceRectangle, drawColor);


            OurGame.SpriteBatch.Draw(healthBarOutlineTexture,
                new Vector2(100, leftTextY), drawColor);

            leftTextY += 40;
            OurGame.SpriteBatch.DrawString( //Parts
                fontArial, "Parts Acquired: " + survivorsSaved, new Vector2(98, leftTextY - 2), Color.Black);
            OurGame.SpriteBatch.DrawString( //Parts
                fontArial, "Parts Acquired: " + survivorsSaved, new Vector2(100, leftTextY), Color.LimeGreen);

            leftTextY += 40;
            OurGame.SpriteBatch.DrawString( //Bounty
                fontArial, "Score: " + player.Bounty, new Vector2(938, rightTextY - 2), Color.Black);
            OurGame.SpriteBatch.DrawString( //Bounty
                fontArial, "Score: " + player.Bounty, new Vector2(940, rightTextY), Color.LimeGreen);


            // The pending award slides from (600, 360) to the score at (940, 40) over 60 updates.
            // With 30 updates left it is halfway, at (770, 200).
            if(pointsTimer > 0)
            {
                int t = 60;
                float x = MathHelper.Lerp(600, 940, 
                    (t - pointsTimer) / (float)t );
                float y = MathHelper.Lerp(360, rightTextY, 
                    (t - pointsTimer) / (float)t  );
                OurGame.SpriteBatch.DrawString( //points added
                    fontArial, pointsAdded.ToString(), new Vector2(x, y), Color.White);
            }

            leftTextY += 40;

            if (nearTeleporter)
            {
                // Four parts are needed; with fewer, the prompt asks for more.
                if (survivorsSaved >= 4) //Enough parts to escape?
                {

                    int xPosition = GraphicsDevice.Viewport.Width / 2;
                    int strLength = (int)(OurGame.shlopFont.MeasureString("Use Teleporter").X / 2);
                    int strPos = xPosition - strLength;


                    OurGame.SpriteBatch.DrawString( //Controller Sprite
                    OurGame.controllerFont, "(",
                    new Vector2(xPosition - 17, 405), Color.White, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 1f);
                    OurGame.SpriteBatch.DrawString( //Teleport
                        fontArial, "Use Teleporter", new Vector2(strPos - 2, 398), Color.Black);
                    OurGame.SpriteBatch.DrawString( //Teleport
                        fontArial, "Use Teleporter", new Vector2(strPos, 400), Color.LimeGreen);
                    // Cleared here; UpdateTeleporter sets it again on the next update if the
                    // player is still in range.
                    nearTeleporter = false;
                }
                else
                {
                    int xPosition = GraphicsDevice.Viewport.Width / 2;
                    int strLength = (int)(OurGame.shlopFont.MeasureString("More Parts Required").X / 2);
                    int strPos = xPosition - strLength;

                    OurGame.SpriteBatch.DrawString( //Teleport
                        fontArial, "More Parts Required", new Vector2(strPos - 2, 398), Color.Black);
                    OurGame.SpriteBatch.DrawString( //Teleport
                        fontArial, "More Parts Required", new Vector2(strPos, 400), Color.LimeGreen);
                }
            }

            // The part prompt shows only when no survivor is being saved, and is cleared after
            // drawing.
            if (nearSurvivor && survivorBeingSaved == null)
            {
                OurGame.SpriteBatch.DrawString( //Controller Sprite
                    OurGame.controllerFont, "(",
                    new Vector2(583, 368), Color.White, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 1f);
                OurGame.SpriteBatch.DrawString( //Prompt
                    fontArial, "Press      to get part.", new Vector2(463, 398), Color.Black);
                OurGame.SpriteBatch.DrawString( //Prompt
                    fontArial, "Press      to get part.", new Vector2(465, 400), Color.LimeGreen);
                nearSurvivor = false;
            }

            if (survivorBeingSaved != null)
            {
                OurGame.SpriteBatch.DrawString( //Saving
                    fontArial, "Saving a survivor", new Vector2(523, 398), Color.Black);
                OurGame.SpriteBatch.DrawString( //Saving
                    fontArial, "Saving a survivor", new Vector2(525, 400), Color.LimeGreen);
                survivorBeingSaved = null;
            }

            leftTextY += 20;
            OurGame.SpriteBatch.DrawString( //Level
                fontArial, "Level: " + Level, new Vector2(98, 623), Color.Black);
            OurGame.SpriteBatch.DrawString( //Level
                fontArial, "Level: " + Level, new Vector2(100, 625), Color.LimeGreen);

            OurGame.SpriteBatch.DrawString( //weapon name
                fontArial, weapon[player.CurrentWeapon].Name,
                new Vector2(898, 588), Color.Black);
            OurGame.SpriteBatch.DrawString( //weapon name
                fontArial, weapon[player.CurrentWeapon].Name,
                new Vector2(900, 590), Color.LimeGreen);

            // Below 15 rounds, each round is drawn as a red I, 10 pixels apart, starting at x 900.
            // From 15 rounds on, the count is printed instead.
            int nextAmmoPos = 900;
            //Only show a count when the ammo gets too high
            if (weapon[player.CurrentWeapon].BulletsInClip < 15)
            {
                //Draw a sprite for each bullet
                for (int i = 0; i < weapon[player.CurrentWeapon].BulletsInClip; i++)
                {
                    OurGame.SpriteBatch.DrawString( //| symbol
                                fontArial, "I", new Vector2(nextAmmoPos - 2, 623), Color.Black);
                    OurGame.SpriteBatch.DrawString( //| symbol
                        fontArial, "I", new Vector2(nextAmmoPos, 625), Color.Red);
                    nextAmmoPos += 10;
                }
            }
            else //Draw a number
            {
                OurGame.SpriteBatch.DrawString( //Clip Ammo
                fontArial, weapon[player.CurrentWeapon].BulletsInClip.ToString(), new Vector2(nextAmmoPos - 2, 623), Color.Black);
                OurGame.SpriteBatch.DrawString( //Clip Ammo
                    fontArial, weapon[player.CurrentWeapon].BulletsInClip.ToString(), new Vector2(nextAmmoPos, 625), Color.Red);
            }

            OurGame.SpriteBatch.DrawString( //Total Ammo
                fontArial, player.TotalAmmo.ToString(), new Vector2(1098, 623), Color.Black);
            OurGame.SpriteBatch.DrawString( //Total Ammo
                fontArial, player.TotalAmmo.ToString(), new Vector2(1100, 625), Color.Red);

            // Post-decrement, so a start value of 120 shows the banner for 121 draws.
            if (newLevelMsgCounter-- >= 0)
            {
                //adjust the properties so the text is centered
                string line = "Level " + Level;
                float textX = screenCenter.X -
                                OurGame.bigShlopFont.MeasureString(line).X / 2;

                OurGame.SpriteBatch.DrawString( //"Level x"
                    OurGame.bigShlopFont, line, new Vector2(textX - 2, 198),
                    Color.Black);
                OurGame.SpriteBatch.DrawString( //"Level x"
                    OurGame.bigShlopFont, line, new Vector2(textX, 200),
                    Color.LimeGreen);
            }
                        

            //Weapon Unlocked!!
            string upgrade = "";

            // This will count down for how long to show the weapon unlocked, and which
            // type of weapon to unlock
            if(unlockedDisplayTimer-- >= 0 && Level < 7)
            {
                //adjust the properties so the text is centered
                int x = OurGame.GraphicsDevice.Viewport.Width;
                float textX = (float)x / 2;

                // Only levels 4 and 6 name a weapon. Level 8 also sets the timer, but the Level <
                // 7 test keeps the banner hidden there, while the timer still counts down.
                switch(Level)
                {
                    case 4:
                        upgrade = "Pump Shotgun";
                     break;
                    case 6:
                        upgrade = "Assault Rifle";
                     break;
                }


                //String that says "Weapon Unlocked!"
                string line = "Weapon Unlocked!";
                float strLength = OurGame.bigShlopFont.MeasureString(line).X / 2;
                OurGame.SpriteBatch.DrawString( //"Weapon Unlocked"
                    OurGame.bigShlopFont, line, new Vector2(textX - strLength - 2, 298),
                    Color.Black);
                OurGame.SpriteBatch.DrawString( //"Weapon Unlocked"
                    OurGame.bigShlopFont, line, new Vector2(textX - strLength, 300),
                    Color.Lime);

                //String of whatever weapon you've unlocked
                strLength = OurGame.bigShlopFont.MeasureString(upgrade).X / 2;
                OurGame.SpriteBatch.DrawString( //"weapon"
                    OurGame.bigShlopFont, upgrade, new Vector2(textX - strLength - 2, 398),
                    Color.Black);
                OurGame.SpriteBatch.DrawString( //"weapon"
                    OurGame.bigShlopFont, upgrade, new Vector2(textX - strLength, 400),
                    Color.Lime);
            }

            // Low Ammo needs 1-4 rounds in the clip and an empty reserve. Both ammo warnings
            // return, so the reload prompt is not drawn with them.
            if (weapon[player.CurrentWeapon].BulletsInClip > 0 && weapon[player.CurrentWeapon].BulletsInClip < 5 && player.TotalAmmo == 0)
            {
                int strXPos = GraphicsDevice.Viewport.Width / 2;
                int strLength = (int)(OurGame.shlopFont.MeasureString("Low Ammo").X / 2);
                int textX = strXPos - strLength;
                OurGame.SpriteBatch.DrawString( //"insert"
                    fontArial, "Low Ammo", new Vector2(textX - 2, 289), Color.Black);
                OurGame.SpriteBatch.DrawString( //"insert"
                    fontArial, "Low Ammo", new Vector2(textX, 291), Color.LimeGreen);
                return;
            }

            if (weapon[player.CurrentWeapon].BulletsInClip == 0 && player.TotalAmmo == 0)
            {
                int strXPos = GraphicsDevice.Viewport.Width / 2;
                int strLength = (int)(OurGame.shlopFont.MeasureString("No Ammo").X / 2);
                int textX = strXPos - strLength;
                OurGame.SpriteBatch.DrawString( //"insert"
                    fontArial, "No Ammo", new Vector2(textX - 2, 289), Color.Black);
                OurGame.SpriteBatch.DrawString( //"insert"
                    fontArial, "No Ammo", new Vector2(textX, 291), Color.Red);
                return;
            }

            // Reached for a clip under 3 only when reserve ammo remains, so the prompt appears
            // when a reload can start.
            if (weapon[player.CurrentWeapon].BulletsInClip < 3)
            {
                OurGame.SpriteBatch.DrawString( //Controller Sprite
                    OurGame.controllerFont, "&",
                    new Vector2(570, 258), Color.White, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 1f);
                OurGame.SpriteBatch.DrawString( //Reload
                    fontArial, "Reload", new Vector2(618, 289), Color.Black);
                OurGame.SpriteBatch.DrawString( //Reload
                    fontArial, "Reload", new Vector2(620, 291), Color.LimeGreen);
            }
        }

        /// <summary>
        /// Advances a skinned sprite's clip by the frame's elapsed time, unless it is frozen
        /// (Animate false) or the level is complete, then draws every mesh with the current bone
        /// palette. The model's effects must be SkinnedEffect, because the foreach casts them.
        /// </summary>
        private void DrawSkinnedObject(GameTime gametime, Sprite3D sprite, Matrix world, Matrix projection, Matrix view)
        {
            if (sprite.Animate && !levelComplete)sprite.AnimationPlayer.Update(gametime.ElapsedGameTime, true, world);

            Matrix[] bones = sprite.AnimationPlayer.GetSkinTransforms();

            // Render the skinned mesh.
            foreach (ModelMesh mesh in sprite.Model.Meshes)
            {
                foreach (SkinnedEffect effect in mesh.Effects)
                {
                    effect.SetBoneTransforms(bones);
                    effect.View = view;
                    effect.Projection = projection;
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws a rigid model with shared fog and lighting: fog from 5 to 150 units, ambient 0.6
        /// and emissive 0.4. When testFrustum is set, each mesh whose bounding sphere is fully
        /// outside the frustum is skipped. The model's effects must be BasicEffect, because the
        /// foreach casts them.
        /// </summary>
        private void DrawObject(Model model, ref Matrix world, Matrix projection, Matrix view, bool testFrustum)
        {
            // Draw any model we need on screen.
            Matrix[] transforms = new Matrix[model.Bones.Count];

            model.CopyAbsoluteBoneTransformsTo(transforms);

            if (drawingScene)drawnMeshes = 0;


            foreach (ModelMesh mesh in model.Meshes)
            {
                if (!testFrustum || frustum.CullTest(mesh.BoundingSphere) != Frustum.CullResult.TotallyOutside)
                {
                    if (drawingScene)drawnMeshes++;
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
        /// Same as DrawObject but with full ambient light (1 instead of 0.6); Draw uses it for the
        /// held weapon so the gun stays bright.
        /// </summary>
        private void DrawLighterObject(Model model, ref Matrix world, Matrix projection, Matrix view, bool testFrustum)
        {
            // Draw any model we need on screen.
            Matrix[] transforms = new Matrix[model.Bones.Count];

            model.CopyAbsoluteBoneTransformsTo(transforms);

            if (drawingScene) drawnMeshes = 0;

            foreach (ModelMesh mesh in model.Meshes)
            {
                if (!testFrustum || frustum.CullTest(mesh.BoundingSphere) != Frustum.CullResult.TotallyOutside)
                {
                    if (drawingScene) drawnMeshes++;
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
        /// Puts a bullet sprite at the camera and sets bulletDir along the view.
        /// </summary>
        private void CreateBullet(Sprite3D bullet)
        {
            bullet.Position = OurGame.Camera.Position;
            bullet.IsAlive = true;

            bulletDir = GetCameraDirection();
            bulletWait = 0;
        }

        #endregion

        #region TELEPORTER - UPDATES


        /// <summary>
        /// The Y press is read only within 5 units of the level's teleporter point, and it counts
        /// only with 4 or more parts. UpdateSurvivors reads the same button.
        /// </summary>
        private void UpdateTeleporter()
        {
            nearTeleporter = false;
            PlayerIndex playerIndex;

            if (Vector3.Distance(teleportPoints[(Level-1) %maxLevels], player.Position) < 5)
            {
                nearTeleporter = true;
                if (Input.WasPressed(PlayerIndexInControl, Buttons.Y, Keys.Y, out playerIndex) && survivorsSaved >= 4)
                {
                    zombiesKilled = true;
                }
            }
        }
        #endregion

        #region SURVIVORS - UPDATES
        /// <summary>
        /// A live survivor within 10 units raises the part prompt. Pressing Y then collects it and
        /// counts it for both the level and the game.
        /// </summary>
        private void UpdateSurvivors()
        {
            PlayerIndex playerIndex;
            foreach (Survivor surv in survivors)
            {
                if (surv.IsAlive == true && Vector3.Distance(player.Position, surv.Position) < 10)
                {
                    nearSurvivor = true;
                    if (OurGame.input.WasPressed(PlayerIndexInControl, Buttons.Y, Keys.Y, out playerIndex))
                    {
                        surv.IsAlive = false;
                        survivorsSaved++;
                        survivorsSavedInGame++;
                    }
                }
            }
        }
        #endregion

        #region ENEMIES - UPDATES
        /// <summary>
        /// Steps each zombie. A living shooter keeps firing while it has a clear line to the player
        /// and returns to chasing once it loses it. Every other zombie moves through MoveZombie.
        /// UpdateZombie then picks a clip if a state change asked for one.
        /// </summary>
        private void UpdateEnemies()
        {
            List<Creature> zombiesDead = new List<Creature>();
            // The player target for line-of-sight rays is a 2-unit sphere.
            BoundingSphere playBound = new BoundingSphere(player.Position, 2f);

            foreach (Creature zom in nearZombies)
            {

                if (zom.IsShooting && zom.IsAlive)
                {
                   
                    Ray zomRay = new Ray(zom.Position, GetObjectDirection(zom.Rotation));

                    float? zomResult = zomRay.Intersects(playBound);
                    // 2000 is the starting nothing-hit distance, so any level sphere on the ray
                    // nearer than that blocks the line of sight.
                    float zomSceneResult = 2000.0f;
                    foreach (BoundingSphere mesh in level.BoundSpheres)
                    {
                        float? meshHit = zomRay.Intersects(mesh);
                        if (meshHit.HasValue && meshHit < zomSceneResult)
                            zomSceneResult = meshHit.Value;
                    }
                    // The player counts as visible only when nearer along the ray than every level
                    // sphere hit.
                    if (zomResult.HasValue && zomResult < zomSceneResult)
                    {
                        zom.Rotation = new Vector3((float)ComputeAngle(zom.Position, player.Position), 0, 0);
                        zom.AttackCounter--;

                        // AttackDelay is also decremented in Draw, so it can step past 0; the hit
                        // indicator clears once it has run out, as the laser fades.
                        if( zom.AttackDelay-- <= 0 )
                        {
                            zom.IsHitting = false;
                        }
 
                        // In this branch AttackCounter counts down only while the player is
                        // visible, and the zombie fires when it reaches 0, after which the counter
                        // restarts at 60. A shot hits on rolls 71-99 (29 in 100) for 10 damage and
                        // a low rumble.
                        if (zom.AttackCounter == 0)
                        {
                            OurGame.sound.Play("LaserBlast");
                            zom.AttackCounter = 60;
                            zom.IsFiring = true;
                            zom.AttackDelay = 30;

                            if (rand.Next(100) > 70)
                            {
                                zom.IsHitting = true;
                                player.Health = player.Health - 10;
                                vibLoValue = 0.75f;
                                vibLoCount = 30;
                            }
                        }
                    }
                    else
                    {
                        zom.Chasing = true;
                        zom.IsShooting = false;
                    }
                }

                else
                {

                    MoveZombie(zombiesDead, ref playBound, zom);
                }
                UpdateZombie(zom);
            }
        }

        /// <summary>
        /// Starts a clip only when NewAnimation is set on a living zombie: run when chasing, shoot
        /// when shooting, walk otherwise. An attacking zombie within 6 units replaces that with
        /// Attack1 or Attack2 (indices 4-5). NewAnimation is cleared either way, so clips restart
        /// only when the movement code asks.
        /// </summary>
        private void UpdateZombie(Creature zombie)
        {
            if (zombie.IsAlive && zombie.NewAnimation)
            {
                if (zombie.Chasing)
                {
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    // AnimationType must list its members in the same order as the animations
                    // array, because the enum value is used as the index.
                    AnimationClip clip = skinningData.AnimationClips[animations[(int)AnimationType.Run1]];
                    zombie.AnimationPlayer.StartClip(clip);
                }
                else if (zombie.IsShooting)
                {
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    AnimationClip clip = skinningData.AnimationClips[animations[(int)AnimationType.Shooting]];
                    zombie.AnimationPlayer.StartClip(clip);
                }
                else
                {
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    AnimationClip clip = skinningData.AnimationClips[animations[(int)AnimationType.Walk1]];
                    zombie.AnimationPlayer.StartClip(clip);
                }

                if (zombie.IsAttacking && Vector3.Distance(player.Position, zombie.Position) < 6)
                {
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    int r = rand.Next(2) + 4;

                    AnimationClip clip = skinningData.AnimationClips[animations[r]];

                    zombie.AnimationPlayer.StartClip(clip);
                    zombie.NewAnimation = false;
                }
                else
                {
                    if (zombie.Chasing)
                    {
                        SkinningData skinningData = zombie.Model.Tag as SkinningData;
                        if (skinningData == null)
                            throw new InvalidOperationException
                                ("This model does not contain a SkinningData tag.");

                        AnimationClip clip = skinningData.AnimationClips[animations[(int)AnimationType.Run1]];
                        zombie.AnimationPlayer.StartClip(clip);


                    }
                    zombie.NewAnimation = false;
                }
            }
        }

        /// <summary>
        /// Advances a zombie that is not a living shooter. It runs out the dying sequence, applies
        /// melee damage, chases, or wanders and may start shooting, then sets the attacking state
        /// by distance.
        /// </summary>
        private void MoveZombie(List<Creature> zombiesDead, ref BoundingSphere playBound, Creature zombie)
        {
            if (zombie.IsDying)
            {
                // DeathCounter is decremented twice per update here. From 1000 the first test sees
                // 1000, 998 and so on, and freezes the animation on the 101st update, when it sees
                // 800. After that it takes 400 more updates for the second test to reach 0, when
                // the creature becomes free for AddZombie.
                if (zombie.DeathCounter-- == 800)
                {
                    // Stop the animation
                    zombie.Animate = false;
                    return;
                }

                // we finished dying
                if (zombie.DeathCounter-- <= 0)
                {
                    zombie.IsAlive = false;
                    zombie.IsDying = false;
                }
                return;
            }
            #region attack code - below

            // (NO Animation)
            if (zombie.IsAttacking)
            {
                // A zombie in melee range deals 10 damage each time its AttackCounter reaches 0,
                // then restarts it at 60, so once in rhythm a hit lands every 60 updates.
                zombie.Chasing = true;
                zombie.IsShooting = false;

                if (!OurGame.sound.IsPlaying("ZombieYells"))
                {
                    OurGame.sound.Play("ZombieYells");
                }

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
            #endregion

            // FOLLOW THE PLAYER
            if (zombie.Chasing && zombie.IsAlive && !zombie.IsShooting)
            {
                // A chasing zombie steps toward the player, and ActionStep alternates between 0
                // and 1 each time ActionCounter exceeds 120. Out of melee range the run clip is
                // restarted only if it is not already playing, and the method returns, skipping
                // the shared distance check below.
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
                if (zombie.IsAlive && Vector3.Distance(zombie.Position, player.Position) < 5f)
                {
                    if (!zombie.IsAttacking)
                    {
                        zombie.NewAnimation = true;
                    }
                    zombie.IsAttacking = true;
                    zombie.IsShooting = false;
                }
                else
                {
                    zombie.IsAttacking = false;
                    zombie.IsHitting = false;
                    SkinningData skinningData = zombie.Model.Tag as SkinningData;
                    if (skinningData == null)
                        throw new InvalidOperationException
                            ("This model does not contain a SkinningData tag.");

                    AnimationClip clip = skinningData.AnimationClips[animations[(int)AnimationType.Run1]];
                    if (!clip.Equals(zombie.AnimationPlayer.CurrentClip))
                    {
                        zombie.AnimationPlayer.StartClip(clip);
                    }
                    return;
                }
            }

   

            // BABY IFF IT AIN'T MOVING IT MIGHT BE DEAD
            else if (zombie.IsAlive) //zombie not moving
            {
                // A living zombie that is not chasing looks along its facing. If the player is the
                // nearest thing on that ray, it takes one chase step on rolls 51-99 (49 in 100)
                // and starts shooting otherwise.
                Ray zomRay = new Ray(zombie.Position, GetObjectDirection(zombie.Rotation));

                float? zomResult = zomRay.Intersects(playBound);
                float zomSceneResult = 2000.0f;

                foreach (BoundingSphere mesh in level.BoundSpheres)
                {
                    float? meshHit = zomRay.Intersects(mesh);
                    if (meshHit.HasValue)
                    {
                        if (meshHit < zomSceneResult)
                        {
                            zomSceneResult = (float)meshHit;
                        }
                    }
                }
                if (zomResult.HasValue && zomResult < zomSceneResult)
                {
                    if (rand.Next(100) > 50)
                    {
                        followPlayer(zombie);
                    }
                    else
                    {
                        zombie.IsShooting = true;
                        zombie.NewAnimation = true;
                    }
                }
                else if (!zombie.IsShooting)
                {
                    // Walks 0.01 units forward: steps is the negated direction, and it is
                    // subtracted.
                    Vector3 steps = -GetObjectDirection(zombie.Rotation); //Forward
                    zombie.PrevPosition = zombie.Position;
                    zombie.Position -= 0.01f * steps;

                    // A 1.4-unit sphere centred 1 unit up is tested against every level sphere. On
                    // contact the zombie steps back, its sphere shrinks to 0.0001 five units up,
                    // and it turns by a random amount from -1 to 9 radians.
                    zombie.BoundSphereCenter = zombie.Position + new Vector3(0, 1, 0);
                    zombie.BoundSphereRadius = 1.4f;

                    foreach (BoundingSphere mesh in level.BoundSpheres)
                    {
                        // If the zombie hit something, move it back
                        if (mesh.Intersects(zombie.BoundSphere))
                        {
                            zombie.Position = zombie.PrevPosition;
                            zombie.BoundSphereCenter = zombie.Position + new Vector3(0, 5, 0);
                            zombie.BoundSphereRadius = 0.0001f;

                            zombie.Rotation +=
                                new Vector3((float)(10 * rand.NextDouble() - 1), 0, 0);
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
 
            // Shared melee-range check: within 5 units the zombie attacks, and it gets a new clip
            // if it was not already attacking.
            if (zombie.IsAlive && Vector3.Distance(zombie.Position, player.Position) < 5f)
            {
                if (!zombie.IsAttacking)
                {
                    zombie.NewAnimation = true;
                }
                zombie.IsAttacking = true;
                zombie.IsShooting = false;
            }
            else
            {
                zombie.IsAttacking = false;
                zombie.IsHitting = false;
            }
        }
        #endregion

        #region Fires weapons and figures if zombie is dead
        /// <summary>
        /// One chase step: face the player, move 0.15 units, and test against every level sphere. A
        /// blocked step is undone with a random turn of -1 to 1 radians, and the chase ends. A step
        /// that brings the zombie inside a 3-unit sphere around the player is undone too, so
        /// zombies stop at about that distance.
        /// </summary>
        private void followPlayer(Creature zombie)
        {
            zombie.Rotation = new Vector3((float)ComputeAngle(zombie.Position, player.Position), 0, 0);

            Vector3 steps = GetObjectDirection(zombie.Rotation); //Forward
            zombie.PrevPosition = zombie.Position;
            zombie.Position += 0.15f * steps;
            zombie.SetBoundSphere();

            foreach (BoundingSphere mesh in level.BoundSpheres)
            {
                // If it hits something, move it backwards
                if (mesh.Intersects(zombie.BoundSphere))
                {
                    zombie.Position = zombie.PrevPosition;
                    zombie.SetBoundSphere();

                    zombie.Rotation +=
                        new Vector3((float)(2 * rand.NextDouble() - 1), 0, 0);

                    zombie.Chasing = false;
                    zombie.NewAnimation = true;
                    break;
                }
            }
            BoundingSphere playBound = new BoundingSphere(player.Position, 3f);
            if (zombie.BoundSphere.Intersects(playBound))
            {
                zombie.Position = zombie.PrevPosition;
                zombie.SetBoundSphere();
            }
        }

        /// <summary>
        /// Bearing from origin to target in radians around Y, measured from +Z toward +X. A target
        /// straight along +Z gives 0, and one along +X gives π/2.
        /// </summary>
        private double ComputeAngle(Vector3 origin, Vector3 target)
        {
            return Math.Atan2(target.X - origin.X, target.Z - origin.Z);
        }

        /// <summary>
        /// Starts the high rumble and the laser counter, then resolves one ray for most weapons or
        /// five for the shotgun. The spread vectors shift only the direction's Z component, by up
        /// to ±0.015, and pellet 0 goes straight.
        /// </summary>
        private void fireWeapon()
        {
            vibHiValue = 1f;
            vibHiCount = 9;
            laserCounter = 5;

            Vector3[] spread = new Vector3[] {
                Vector3.Zero,
                new Vector3(0, 0, 0.01f),
                new Vector3(0, 0, -0.01f),
                new Vector3(0, 0, 0.015f),
                new Vector3(0, 0, -0.015f)
            };

            // The shotgun fires a spread of pellets
            if (player.CurrentWeapon == 3)
            {
                for (int i = 0; i < 5; i++)
                {
                    ProcessShot(spread, i);
                }
            }
            else
            {
                ProcessShot(spread, 0);
            }
        }

        /// <summary>
        /// Resolves one ray from the camera. It finds the nearest level intersect sphere and the
        /// nearest living zombie, and the zombie is hit only if it is nearer than the scenery.
        /// Every near zombie also gets fresh body and head spheres, and any within 50 units of the
        /// player starts chasing, hit or not.
        /// </summary>
        private void ProcessShot(Vector3[] spread, int i)
        {
            Ray shot = new Ray(OurGame.Camera.Position, GetCameraDirection() + spread[i]);
            muzzleFlashCounter = 10;

            // 2000 and 3000 are the starting nothing-hit distances. With no scenery on the ray,
            // any zombie hit nearer than 2000 counts.
            float sceneDistance = 2000.0f;
            float zombieDistance = 3000.0f;
            Creature target = null;

            // Find the closest piece of scenery in the line of fire
            foreach (BoundingSphere sphere in level.IntersectSpheres)
            {
                float? sceneHit = shot.Intersects(sphere);
                if (sceneHit.HasValue && sceneHit < sceneDistance)
                {
                    sceneDistance = sceneHit.Value;
                }
            }

            // Find the closest zombie in the line of fire
            foreach (Creature zom in nearZombies)
            {
                zom.BoundSphereCenter = zom.Position + new Vector3(0, 2, 0);
                zom.BoundSphereRadius = 0.4f;
                zom.HeadSphere = new BoundingSphere(zom.Position + new Vector3(0, 2.1f, 0), 0.35f);
                zom.SetBoundSphere();

                float? zomHit = shot.Intersects(zom.BoundSphere);
                if (zom.IsAlive && zomHit.HasValue && zomHit < zombieDistance)
                {
                    zombieDistance = zomHit.Value;
                    target = zom;
                }

                // Gunfire alerts the zombies nearby
                if (Vector3.Distance(player.Position, zom.Position) < 50)
                {
                    zom.Chasing = true;
                    zom.IsShooting = false;
                    zom.NewAnimation = true;
                }
            }

            if (target == null || zombieDistance >= sceneDistance)
                return;

            // A ray through the 0.35-unit head sphere, 2.1 units up, scores head-shot damage;
            // otherwise body damage applies.
            float? headHit = shot.Intersects(target.HeadSphere);
            if (!headHit.HasValue)
            {
                int damage;
                if (player.CurrentWeapon == 3)
                {
                    // Shotgun body damage falls off by 2% per unit of distance. At 10 units the
                    // factor is 0.8, so a Damage of 25 becomes 20, and from 50 units on the damage
                    // is 0.
                    damage = Math.Max(0, (int)((-0.02 * Vector3.Distance(player.Position, target.Position) + 1) *
                        weapon[player.CurrentWeapon].Damage));
                }
                else
                {
                    damage = weapon[player.CurrentWeapon].Damage;
                }
                target.decHealth(damage);
                target.BloodCounter = 10;
                ResetBloodAnim(target, new Vector3(0, 1.25f, 0));
                target.Chasing = true;
                target.NewAnimation = true;
            }
            else
            {
                int damage;
                if (player.CurrentWeapon == 3)
                {
                    // Shotgun head damage falls off by 0.5% per unit: at 20 units the factor is
                    // 0.9, and it reaches 0 at 200 units.
                    damage = Math.Max(0, (int)((-0.005 * Vector3.Distance(player.Position, target.Position) + 1) *
                        weapon[player.CurrentWeapon].HeadShotDamage));
                }
                else
                {
                    damage = weapon[player.CurrentWeapon].HeadShotDamage;
                }
                target.decHealth(damage);
                target.BloodCounter = 10;
                if (player.CurrentWeapon == 3)
                {
                    ResetBloodAnim(target, new Vector3(0, 1.25f, 0));
                }
                else
                {
                    ResetBloodAnim(target, new Vector3(0, 2, 0));
                }

                // Only the straight pellet (index 0) can earn the head-shot bonus, and only if it
                // kills.
                if (target.Health <= 0 && i == 0)
                {
                    headShot = true;
                    headShotClock = 50;
                }
            }

            // IsAlive is cleared here, and targets must be alive, so later pellets of the same
            // blast pass on to other zombies.
            if (target.IsAlive && target.Health <= 0)
            {
                if (rand.Next(100) > 70)
                {
                    droppedAmmo.Add(new AmmoDrop(target.Position));
                }

                target.IsAlive = false;
                target.IsDying = true;
                if (!target.WasKilled)
                {
                    target.WasKilled = true;
                }
                target.DeathCounter = 1000;
                target.IsAttacking = false;

                SkinningData skinningData = target.Model.Tag as SkinningData;
                if (skinningData == null)
                    throw new InvalidOperationException
                        ("This model does not contain a SkinningData tag.");

                AnimationClip clip = skinningData.AnimationClips["Die1"];
                target.AnimationPlayer.StartClip(clip);
                OurGame.sound.Play("DyingSound");

                hit++;
                zombiesKilledInGame++;

                pool[poolCounter].Position = target.Position;
                pool[poolCounter++].IsActive = true;
                poolCounter %= 25;

                // Bank the points that are still on their way to the score
                if (pointsTimer > 0)
                {
                    player.Bounty += pointsAdded;
                }

                // Awards 200 points for a head-shot kill and 50 otherwise, added over the next 60
                // updates.
                pointsTimer = 60;
                if (headShot)
                {
                    pointsAdded = 200;
                    headShot = false;
                }
                else
                {
                    pointsAdded = 50;
                }
            }
        }

        /// <summary>
        /// Restarts the blood splatter attached to the zombie, using a new AnimationPlayer on the
        /// blood model's Default Take clip at the given offset (1.25 for body hits, 2 for
        /// non-shotgun head hits).
        /// </summary>
        private void ResetBloodAnim(Creature zombie, Vector3 offset)
        {
            zombie.BloodOffset = offset;

            SkinningData skinningData = bloodModel.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            zombie.BloodSplatter.AnimationPlayer = new AnimationPlayer(skinningData);
            AnimationClip clip = skinningData.AnimationClips["Default Take"];
            zombie.BloodSplatter.AnimationPlayer.StartClip(clip);
        }
        #endregion

        /// <summary>
        /// Prepares a new game. It clears the game totals, refreshes Y-axis inversion when the
        /// signed-in profile differs from the last one, and rebuilds the four survivors. It then
        /// calls ResetLevel with Level 0, so play begins at level 1 with 0 bounty, full clips and
        /// 25 reserve rounds. A controlling player with no profile gets a message and a switch back
        /// to the start menu.
        /// </summary>
        public void StartGame()
        {
            survivorsSavedInGame = 0;
            zombiesKilledInGame = 0;
            zombiesCreated = 0;

            if (OurGame.gamerIndex[(int)OurGame.controllingPlayer] == -1)
            {
                OurGame.menuMessage = "You must sign into a profile to play!";
                OurGame.menuMessageDisplay = 240;
                OurGame.menuMessageColor = Color.Yellow;
                GameManager.ChangeState(OurGame.StartMenuState.Value,
                    OurGame.controllingPlayer);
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
            Level = 0;
            maxWeapon = 1;

            survivors.Clear();
            for (int i = 0; i < 4; i++)
            {
                // Only the first two survivor models are used here; ResetLevel chooses from all
                // ten for the survivors it places.
                survivors.Add(new Survivor(survivorModel[rand.Next(2)]));
            }

            ResetLevel();
            player.Bounty = 0;

            foreach (Weapon wep in weapon)
            {
                wep.BulletsInClip = wep.ClipSize;
            }
            player.TotalAmmo = 25;

            // Volume settings are divided by 10 before being passed to the sound categories.
            OurGame.sound.SetVolume("Music", OurGame.musicVolume/10f);
            OurGame.sound.SetVolume("Default", OurGame.sfxVolume/10f);
        }

        /// <summary>
        /// Ends any held power-up and trims clips that a WideClip reload filled beyond ClipSize
        /// back to ClipSize.
        /// </summary>
        private void ClearCurrentPowerUp()
        {
            player.ChangeWeapon(0, 0);

            foreach (Weapon weap in weapon)
            {
                if (weap.BulletsInClip > weap.ClipSize)
                {
                    weap.BulletsInClip = weap.ClipSize;
                }
            }

            currentPowerUp.IsActive = false;
            currentPowerUp.IsAlive = false;
        }

        /// <summary>
        /// Advances to the next level and resets its state: zombie targets, power-ups, unlocks,
        /// kill and award counters, player health and position, blood stains, creatures, level
        /// model and survivors.
        /// </summary>
        private void ResetLevel()
        {
            zombiesCreated = 0;
            // Show the new level message.
            newLevelMsgCounter = 120;

            // We're doing a new level! Reset everything!
            levelMsgCounter = 720;
            
            Level++;

            // Levels 1 and 2 have fixed targets (15 of 20 and 30 of 35). From level 3 the kills
            // needed cycle through 45, 60 and 70 by Level % 3, and the total is 5 more: level 3
            // needs 45 of 50, level 4 needs 60 of 65, level 5 needs 70 of 75, and level 6 needs 45
            // again.
            if (Level < 3)
            {
                switch (Level)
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
            else       // 45/60/70
            {
                int[] numZombies = { 45, 60, 70 };
                level.ZombiesForNextLevel = numZombies[Level % 3];
                level.TotalZombies = numZombies[Level % 3]+5;
            }

            // PowerUp
            powerUpThisLevel = false;
            powerUp.IsActive = false;
            powerUpTime = 0;
            powerUp.IsAlive = false;
            powerUp.Type = -1;
            levelTime = 0;
            ClearCurrentPowerUp();

            // We unlock new weapons at 4, 6, then we get them all...
            if (Level == 4 || Level == 6 || Level == 8)
            {
                unlockedDisplayTimer = 240;
            }

            // maxWeapon only rises here; StartGame lowers it to 1 for a new game.
            if (Level >= 4)
                maxWeapon = 2;
            if (Level >= 6)
                maxWeapon = 3;

            //Reset number of zombies killed
            hit = 0;
            // Any award still counting is dropped here, so a caller that should keep it must bank
            // it first.
            pointsTimer = 0;
            
            // Reset for next level.
            levelMsgCounter = 0;
            zombiesKilled = allSurvivorsSaved = false;
            levelComplete = false;

            // Set up Players Initial Health and Position
            player.Health = 100;
            // Player and camera start at the same spot on each level.
            player.Position = new Vector3(75, 3, -109);
            OurGame.Camera.Position = new Vector3(75, 3, -109);

            //Clear blood spills for the new level or game
            for (int i = 0; i < 25; i++)
            {
                pool[i] = new BloodPool(new Vector3(0, 0, 0));
            }

            // Reset Enemies
            foreach (Creature zom in zombies)
            {
                // Reset - Pay attention, update this when you add a new AI behavior.
                zom.Reset(Level);
            }

            // Set up Level model and spheres for collision detection.
            level.LevelModel = dungeonModel[(Level - 1) % maxLevels];
            // Level 1 uses slot 0, and the collision spheres are rebuilt from the new model.
            level.SetSceneSpheres();
            numSurvivors = 0;

            int levelIndex = (Level - 1) % maxLevels;
            // Set Up Survivors
            foreach (Survivor surv in survivors)
            {
                // All survivors are hidden first, then one is shown per point in the level's
                // table, so survivors beyond the table's length stay hidden.
                surv.IsAlive = false;
            }

            for (int i = 0; i < survivorPoints[levelIndex].Length; i++)
            {
                survivors[i].Position = (Vector3)survivorPoints[levelIndex].GetValue(i);
                survivors[i].Rotation = new Vector3(360 * (float)rand.NextDouble(), 0, 0);
                survivors[i].IsAlive = true;
                survivors[i].Health = 100;
                survivors[i].Model = survivorModel[rand.Next(10)];
                numSurvivors++;
            }

            survivorsSaved = 0;

            //Delay the start of the game
            startDelay = 60;
        }

        #region Called when sate is changed - below
        /// <summary>
        /// Each state change stops both rumble motors. Under the pause screen this state stays
        /// visible but stops updating and freezes the camera. Under the fading state it stays
        /// visible with the camera enabled, and as the current state it updates and draws. Any
        /// other state leaves the flags as they were.
        /// </summary>
        protected override void StateChanged(object sender, EventArgs e)
        {
            base.StateChanged(sender, e);
            vibLoCount = 0;
            vibLoValue = 0;
            vibHiCount = 0;
            vibHiValue = 0;
            
            if (GameManager.State == OurGame.PausedState.Value)
            {
                Visible = true;
                Enabled = false;
                OurGame.Camera.Enabled = false;
                return;
            }

            if (GameManager.State == OurGame.FadingState.Value )
            {
                Visible = true;
                Enabled = false;
                OurGame.Camera.Enabled = true;
                return;
            }

            if (GameManager.State == Value)
            {
                Visible = true;
                Enabled = true;
                OurGame.Camera.Enabled = true;
                return;
            }

        }
        #endregion

        #region Push things off a ledge
        /// <summary>
        /// Collects the level spheres whose centres, and the boxes whose midpoints, lie within 50
        /// units of the player. A large box is included only when its midpoint is that close.
        /// </summary>
        private void updateNearObjectsLists()
        {
            nearFrameCount = 0;
            nearScenerySpheres.Clear();

            if (level.BoundSpheres != null)
            {
                foreach (BoundingSphere sph in level.BoundSpheres)
                {
                    if (Vector3.Distance(player.Position, sph.Center) < 50)
                    {
                        nearScenerySpheres.Add(sph);
                        nearSpheres++;
                    }
                }
            }

            nearSceneryBoxes.Clear();

            if (level.BoundingBoxes != null)
            {
                foreach (BoundingBox bb in level.BoundingBoxes)
                {
                    if (Vector3.Distance(player.Position, Vector3MidPoint(bb.Min, bb.Max)) < 50)
                    {
                        nearSceneryBoxes.Add(bb);
                    }

                }
            }
        }

        /// <summary>
        /// Returns the average of the two points; (0, 0, 0) and (4, 2, 6) give (2, 1, 3).
        /// </summary>
        private Vector3 Vector3MidPoint(Vector3 a, Vector3 b)
        {
            Vector3 midPoint;
            float midX = (a.X + b.X) / 2;
            float midY = (a.Y + b.Y) / 2;
            float midZ = (a.Z + b.Z) / 2;
            midPoint = new Vector3(midX, midY, midZ);
            return midPoint;
        }
        #endregion

        #region Whatever this stuff is.... Methods for scores and such
        /// <summary>
        /// Current bounty, exposed through IPlayingState.
        /// </summary>
        public int Score
        {
            get
            {
                return player.Bounty;
            }
        }

        /// <summary>
        /// Returns the level being played, which is the highest level reached in this game.
        /// </summary>
        public int MaxLevel
        {
            get
            {
                return Level;
            }
        }

        public int TotalZombiesKilled
        {
            get { return zombiesKilledInGame; }
        }

        public int TotalSurvivorsSaved
        {
            get { return survivorsSavedInGame; }
        }
        #endregion

        #region Weapon Spring/Movement
        /// <summary>
        /// Recoil angle in degrees, added to the gun's pitch and used to lift the crosshair. While
        /// aiming, it is handed to the camera instead.
        /// </summary>
        public float weaponAngle = 0;
        private float desiredWeaponAngle = 0;

        /// <summary>
        /// Steps the recoil kick. With maxAngle 3, counters 0 to 5 give angles 0, 1, 2, 3, 2 and 1,
        /// then counter 6 sets the angle to 0 and the counter back to idle (-1).
        /// </summary>
        private void UpdateWeapon()
        {
            float maxAngle = 3;

            if(recoilCounter < maxAngle)
            {
                weaponAngle = MathHelper.Lerp(0,maxAngle, recoilCounter/maxAngle);
                recoilCounter++;                
            }
            else if(recoilCounter < 2 * maxAngle)
            {
                weaponAngle = MathHelper.Lerp(0, maxAngle, (2*maxAngle - recoilCounter)/maxAngle);
                recoilCounter++;
            }
            else
            {
                weaponAngle = 0;
                recoilCounter = -1;
            }
        }
        #endregion

        #region Updates The Camera, not the player, too, nope
        /// <summary>
        /// Moves the player from the left stick and places the camera. It keeps yaw in 0-360 and
        /// pitch within ±30, and moves along X and Z separately, so a blocked axis still lets the
        /// player slide along a wall. It then plays footsteps, updates the projection, undoes the
        /// move if a zombie is too close, and refreshes the player bound and frustum.
        /// </summary>
        private void UpdateCamera()
        {
            Vector3 moveVector = Vector3.Zero;
            bool playerMove = false;

            #region Fix Camera Border

            // One wrap per update: a yaw of 370 becomes 10.
            if (OurGame.Camera.cameraYaw > 360)
            {
                OurGame.Camera.cameraYaw = OurGame.Camera.cameraYaw - 360;
            }
            else if (OurGame.Camera.cameraYaw < 0)
            {
                OurGame.Camera.cameraYaw = OurGame.Camera.cameraYaw + 360;
            }

            if (OurGame.Camera.cameraPitch > 30)
            {
                OurGame.Camera.cameraPitch = 30;
            }
            if (OurGame.Camera.cameraPitch < -30)
            {
                OurGame.Camera.cameraPitch = -30;
            }
            #endregion

            #region Controller Moves - below
            // Post-decrement: a delay of 60 blocks movement for 61 updates. Pinning it at -1
            // afterwards keeps the counter from running ever lower.
            if (startDelay-- < 0)
            {
                // Move camera left/right and forward/backward

                    if (Math.Abs(OurGame.input.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Left.X) > 0.3f)
                    {
                        moveVector.X += 0.5f *
                            OurGame.input.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Left.X;
                    }

                    if (Math.Abs(OurGame.input.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Left.Y) > 0.3f)
                    {
                        // Stick up is positive Y, and forward at yaw 0 is -Z, so Y is negated. A
                        // full tilt moves 0.5 units per update, and tilts of 0.3 or less are
                        // ignored.
                        moveVector.Z += -0.5f *
                            OurGame.input.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Left.Y;
                    }

                    startDelay = -1;
                }  
            else
            {
                 OurGame.Camera.cameraPitch = 0;
            }
            #endregion

            // Rotating the stick vector by the yaw turns it from view space into world space.
            Matrix rotate = Matrix.CreateRotationY(MathHelper.ToRadians(OurGame.Camera.cameraYaw));

            prevPosition = player.Position;

            //Actually move the camera
            Vector3.Transform(ref moveVector, ref rotate, out moveVector);

            Vector3 requestedPosition = new Vector3(player.Position.X + moveVector.X, player.Position.Y,
                    player.Position.Z);

            if (moveVector.X != 0)
            {
                if (!collisionTest(requestedPosition))
                {
                    player.SetX(player.Position.X + moveVector.X);
                    playerMove = true;
                }
            }

            requestedPosition = new Vector3(player.Position.X, player.Position.Y,
                player.Position.Z + moveVector.Z);

            if (moveVector.Z != 0)
            {
                if (!collisionTest(requestedPosition))
                {
                    player.SetZ(player.Position.Z + moveVector.Z);
                    playerMove = true;
                }
            }

            if (playerMove)
            {
                // Footsteps play when the counter drops below 0, then wait 20 decrements.
                if (player.DecFootstepCounter() < 0)
                {
                    OurGame.sound.Play("Footsteps_Concrete");
                    player.FootstepCounter = 20;
                }
            }

            SetView();

            OurGame.Camera.Position = player.Position;

            // A zombie within 3 units cancels this update's whole move.
            if (checkBorders()) // Hit a zombie!
            {
                OurGame.Camera.Position = prevPosition;
                player.Position = prevPosition;
            }

            playerBound = new BoundingSphere(player.Position, 0.01f);
            // The frustum is rebuilt only after view and projection are final for this update, so
            // Draw and AddZombie use the current view.
            viewproj = OurGame.Camera.View * OurGame.Camera.Projection;
            frustum.Update(ref viewproj);
        }

        /// <summary>
        /// Chooses the projection and turning speed from the aim mode. Scope view uses a π/10 (18°)
        /// field of view out to 1000 units. Iron sights use π/6 (30°) out to 200, except the
        /// shotgun, which keeps the previous projection. Hip fire uses π divided by the weapon's
        /// ZoomFactor out to 150, matching the fog end in DrawObject.
        /// </summary>
        private void SetView()
        {
            // Change the perspective if in scopeView mode.
            Matrix projectionMatrix;
            if (scopeView)
            {
                float aspectRatio = (float)GraphicsDevice.Viewport.Width /
                    GraphicsDevice.Viewport.Height;
                Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 10f, aspectRatio,
                    0.1f, 1000.0f, out projectionMatrix);
                OurGame.Camera.SpinRate = 0.14f;
                OurGame.Camera.Projection = projectionMatrix;
            }
            else if (ironSights)
            {
                if (player.CurrentWeapon != 3)
                {
                    float aspectRatio = (float)GraphicsDevice.Viewport.Width /
                        GraphicsDevice.Viewport.Height;
                    Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 6f, aspectRatio,
                        0.1f, 200.0f, out projectionMatrix);
                    OurGame.Camera.Projection = projectionMatrix;
                }
                    
                OurGame.Camera.SpinRate = 0.3f;

                // Iron-sight turning scales with the right stick: 0.1 at light tilt, 0.2 past 0.5,
                // and 0.3 past 0.95.
                float X = Math.Abs(Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Right.X);
                float Y = Math.Abs(Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Right.Y);

                if (X > 0.95f || Y > 0.95f)
                {
                    OurGame.Camera.SpinRate = 0.3f;
                }
                else if (X > 0.5f || Y > 0.5f)
                {
                    OurGame.Camera.SpinRate = 0.2f;
                }
                else
                {
                    OurGame.Camera.SpinRate = 0.1f;
                }
            }
            else
            {
                float aspectRatio = (float)GraphicsDevice.Viewport.Width /
                GraphicsDevice.Viewport.Height;
                // A ZoomFactor of 4 would give π/4, a 45° field of view.
                Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / weapon[player.CurrentWeapon].ZoomFactor,
                    aspectRatio, 0.1f, 150.0f, out projectionMatrix);

                float X = Math.Abs(Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Right.X);
                float Y = Math.Abs(Input.ButtonHandler.GamePads[(int)PlayerIndexInControl.Value].ThumbSticks.Right.Y);

                // Hip-fire turning ramps up with tilt: 0.35 at light tilt, 0.65 past 0.5, 1.5 past
                // 0.7, and 2 past 0.95.
                if (X > 0.95f || Y > 0.95f)
                {
                    OurGame.Camera.SpinRate = 2f;
                }
                else if (X > 0.7f || Y > 0.7f)
                {
                    OurGame.Camera.SpinRate = 1.5f;
                }
                else if (X > 0.5f || Y > 0.5f)
                {
                    OurGame.Camera.SpinRate = 0.65f;
                }
                else
                {
                    OurGame.Camera.SpinRate = 0.35f;
                }

                OurGame.Camera.Projection = projectionMatrix;
            }
        } 
        #endregion
    }
}
