/*
 * Sets a 1280x720 back buffer, adds input, camera and gamer-services components, makes the sound
 * and state managers, builds one instance of each screen, then switches to the developer intro.
 * Screens share this object's fields: the sprite batch and fonts, which stay null until
 * LoadContent, plus settings and menu-message values. The typed getters resolve screens from
 * Services on every call, so they find a screen only once the constructor has built it.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// The game both programs run: holds what the screens share and creates every screen, each
    /// of which registers itself as a service. Play begins at the developer splash.
    /// </summary>
    public class ZombieHunterGame : Game
    {
        /// <summary>
        /// Must be made in the constructor, since Game creates the graphics device from it before
        /// Initialize and LoadContent.
        /// </summary>
        GraphicsDeviceManager graphics;

        public SpriteBatch SpriteBatch;
        public Camera Camera;
        public SoundManager sound;
        public InputHandler input;

        public SpriteFont shlopFont;
        public SpriteFont bigShlopFont;
        public SpriteFont arialFont;
        public SpriteFont controllerFont;

        public PlayerIndex controllingPlayer = PlayerIndex.One;
        /// <summary>Index into Gamer.SignedInGamers for each pad; -1 = no gamer.</summary>
        public int[] gamerIndex = { -1, -1, -1, -1 };
        public string prevGamerTag;
        public int invertYAxis = 1;
        public bool invertYSet;
        public int musicVolume = 7;
        public int sfxVolume = 10;
        public bool autoReload;
        public bool saveHighScores = true;
        public string menuMessage = "";
        public Color menuMessageColor = Color.White;
        public int menuMessageDisplay;

        public ZombieHunterGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            // Components with equal UpdateOrder update in the order added, so by default input is
            // polled before the camera updates.
            input = new InputHandler(this);
            Components.Add(input);
            Camera = new Camera(this);
            Components.Add(Camera);
            Components.Add(new GamerServicesComponent(this));
            sound = new SoundManager(this, "Sounds", new Dictionary<string, string>
            {
                { "ZombieMarch", "Music" }, { "quarantine", "Music" }, { "Breathing", "Music" }
            });
            GameStateManager stateManager = new GameStateManager(this);

            SignedInGamer.SignedIn += delegate(object sender, SignedInEventArgs e)
            {
                // Stores the gamer's position in SignedInGamers under the pad's slot; e.g. a gamer
                // at position 0 of that list signing in on pad Two sets gamerIndex[1] = 0.
                gamerIndex[(int)e.Gamer.PlayerIndex] = Gamer.SignedInGamers.IndexOf(e.Gamer);
            };

            // Only the developer intro is kept in a local, for the ChangeState call below; the
            // rest are reached later through the typed getters.
            DevIntroState devIntro = new DevIntroState(this);
            new TitleIntroState(this);
            new StartMenuState(this);
            new PlayingState(this);
            new PausedState(this);
            new FadingState(this);
            new BuyScreenState(this);
            new WinnerCircleState(this);
            new CreditsState(this);
            new ControlScreenState(this);
            new CommercialState(this);
            new HighScoresState(this);
            new OptionsMenuState(this);
            new HelpState(this);
            new MessageDialogState(this);

            // Runs after every screen exists, so the first state can find any other through the
            // getters.
            stateManager.ChangeState(devIntro, null);
        }

        /// <summary>
        /// Looks the service up on each call, with no caching; GameServiceContainer gives null for
        /// an unregistered type, and the cast then gives null for these interface types.
        /// </summary>
        T State<T>()
        {
            return (T)Services.GetService(typeof(T));
        }

        /// <summary>
        /// Each getter resolves a screen by its interface; the developer intro, help, options and
        /// message dialog screens have no getter here.
        /// </summary>
        public IPlayingState PlayingState { get { return State<IPlayingState>(); } }
        public IFadingState FadingState { get { return State<IFadingState>(); } }
        public IStartMenuState StartMenuState { get { return State<IStartMenuState>(); } }
        public IPausedState PausedState { get { return State<IPausedState>(); } }
        public IBuyScreenState BuyScreenState { get { return State<IBuyScreenState>(); } }
        public ITitleIntroState TitleIntroState { get { return State<ITitleIntroState>(); } }
        public IWinnerCircleState WinnerCircleState { get { return State<IWinnerCircleState>(); } }
        public ICreditsState CreditsState { get { return State<ICreditsState>(); } }
        public IControlScreenState ControlScreenState { get { return State<IControlScreenState>(); } }
        public ICommercialState CommercialState { get { return State<ICommercialState>(); } }
        public IHighScoresState HighScoresState { get { return State<IHighScoresState>(); } }

        protected override void LoadContent()
        {
            // SpriteBatch needs the graphics device, which exists only from LoadContent on.
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            shlopFont = Content.Load<SpriteFont>(@"Fonts\ShlopFont");
            bigShlopFont = Content.Load<SpriteFont>(@"Fonts\BigShlopFont");
            arialFont = Content.Load<SpriteFont>(@"Fonts\ArialFont");
            controllerFont = Content.Load<SpriteFont>(@"Fonts\ControllerFont");
            base.LoadContent();
        }

        protected override void Draw(GameTime gameTime)
        {
            // Cleared before base.Draw, so the drawable components draw over black.
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
