#region File Description
//Title screen
#endregion

#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// This is the splash screen that appears when you first launch the game.
    /// </summary>
    public sealed class TitleIntroState : BaseGameState, ITitleIntroState
    {
        #region Fields

		/// <summary>
		/// SpriteBatch owned by this state and created in LoadContent, used for the title text
		/// overlay in place of the shared game batch.
		/// </summary>
		SpriteBatch spriteBatch;
        /// <summary>
        /// Fly-through waypoints. Update blends from key - 1 to key, so key must stay between 1 and
        /// the last index it is allowed to reach.
        /// </summary>
        CameraKey[] cameraKeys;
        Model dungeonModel;

        /// <summary>
        /// Waypoint being approached; it starts at 1 so that key - 1 is a valid index.
        /// </summary>
        int key = 1;
        /// <summary>
        /// Frames into the current 120-frame leg, giving t = frameOffset / 120.
        /// </summary>
        int frameOffset = 0;
        int movementDelay = 60;
        bool moveCamera = false;

        /// <summary>
        /// Yaw and pitch, in X and Y, at the start of the current leg. Angles blend from this
        /// reached value, not from the previous key's LookAt.
        /// </summary>
        Vector3 prevCamAngle;

        Random rand = new Random();

        /// <summary>
        /// Labels for the exit prompt; the callback treats index 0 as the exit choice.
        /// </summary>
        static readonly string[] yesnoButtons = { "Exit to Dashboard.", "Return to Game" };
		
        #endregion

        #region Initialization

        public TitleIntroState(Game game) : base(game)
        {
            // Add this GameState as a service.  This is so that states that depend
            // on this service will be able to find a registered instance.
            Game.Services.AddService(typeof(ITitleIntroState), this);
        }

        /// <summary>
        /// Builds the waypoints, places the camera at waypoint 1 with yaw 120 and that key's pitch,
        /// and records this as the first leg's starting angle.
        /// </summary>
        public override void Initialize()
        {

            // we create the array length to at least 14.
            cameraKeys = new CameraKey[14];

            // Each key holds a position and, in LookAt, a yaw in X and a pitch in Y. Only the X
            // and Z of the position are used, because Update fixes the height at 3.
            cameraKeys[0] = new CameraKey(new Vector3(75, 3, -105), new Vector3(122, 0, 0));
            cameraKeys[1] = new CameraKey(new Vector3(50, 3, -83), new Vector3(211, 0, 0));
            cameraKeys[2] = new CameraKey(new Vector3(72, 3, -46), new Vector3(146, 0, 0));
            cameraKeys[3] = new CameraKey(new Vector3(49, 3, -7), new Vector3(193, 0, 0));
            cameraKeys[4] = new CameraKey(new Vector3(44, 3, 19), new Vector3(81, 0, 0));
            cameraKeys[5] = new CameraKey(new Vector3(10, 1, 14), new Vector3(36, 3, 0));
            cameraKeys[6] = new CameraKey(new Vector3(-12, 3, 2), new Vector3(-15, 0, 0));
            cameraKeys[7] = new CameraKey(new Vector3(-8, 3, -73), new Vector3(-10, 0, 0));
            cameraKeys[8] = new CameraKey(new Vector3(9, 3, -107), new Vector3(-113, 0, 0));
            cameraKeys[9] = new CameraKey(new Vector3(29, 3, -101), new Vector3(217, 0, 0));
            cameraKeys[10] = new CameraKey(new Vector3(34, 3, -70), new Vector3(240, 0, 0));
            // Keys 11 and 13 repeat key 2 and key 12 repeats key 1. Update wraps key to 2 once it
            // passes 12, so index 13 is never a target.
            cameraKeys[11] = new CameraKey(new Vector3(72, 3, -46), new Vector3(146, 0, 0));
            cameraKeys[12] = new CameraKey(new Vector3(50, 3, -83), new Vector3(211, 0, 0));
            cameraKeys[13] = new CameraKey(new Vector3(72, 3, -46), new Vector3(146, 0, 0));
            
            OurGame.Camera.Position = cameraKeys[1].Position;
            OurGame.Camera.cameraYaw = 120;
			OurGame.Camera.cameraPitch = cameraKeys[1].LookAt.Y;
			prevCamAngle = new Vector3(OurGame.Camera.cameraYaw, OurGame.Camera.cameraPitch, 0f);
                        
			base.Initialize();
        }

        protected override void LoadContent()
        {
            // Create a new SpriteBatch for this state to use.
            spriteBatch = new SpriteBatch(GraphicsDevice);

			dungeonModel = Content.Load<Model>(@"Models/NewBigDungeonDecoLvl1");

            base.LoadContent();
        }
        #endregion

        #region Various updates
        /// <summary>
        /// Allows us to apply different types of views of the game.
        /// </summary>
        void Updateview()
        {

			// Rebuilds the projection every update from the current viewport aspect, with a 45
			// degree field of view, near plane 0.1 and far plane 150. For a 1280×720 viewport the
			// ratio is about 1.78. The far plane equals FogEnd in DrawObject, so geometry is fully
			// fogged where it gets clipped.
			Matrix projection;
			float ratio;
			

			Viewport vp = OurGame.GraphicsDevice.Viewport ;
			ratio = (float)vp.Width /
				OurGame.GraphicsDevice.Viewport.Height ;
			
			Matrix.CreatePerspectiveFieldOfView(
				MathHelper.ToRadians(45.0f), ratio , .1f, 150f,
				out projection);
			
			OurGame.Camera.SpinRate = 1.5f;
			OurGame.Camera.Projection = projection;
			
		}
        #endregion

        #region Updates

        public override void Update(GameTime gameTime)
        {
            // musicVolume is divided by 10 before it is passed as the Music volume, so 7 becomes
            // 0.7.
            OurGame.sound.SetVolume("Music", OurGame.musicVolume / 10.0f);
            // Starts the march again whenever it is not playing, so it loops while this state
            // updates.
            if (!OurGame.sound.IsPlaying("ZombieMarch"))
            {
                OurGame.sound.Play("ZombieMarch");
            }
            OurGame.Camera.Enabled = true;

            // Input is ignored while the Guide is on screen, and that includes the exit prompt
            // this block opens.
            if (!Guide.IsVisible)
            {
                PlayerIndex playerIndex;
                // The message box is asynchronous and the callback runs later. Only choice 0, the
                // first button, exits; Return to Game or a dismissal with no value does nothing.
                if (Input.WasPressed(null, Buttons.Back, Keys.Escape, out playerIndex) && Guide.IsVisible == false)
                {
                    // Pop up an exit message box
                    Guide.BeginShowMessageBox(
                       playerIndex,
                       "Exit",
                       "Are you sure you wish to exit the game?",
                       yesnoButtons,
                       0,
                       MessageBoxIcon.Alert,
                       delegate(IAsyncResult result)
                       {
                           int? choice = Guide.EndShowMessageBox(result);
                           if (choice.HasValue && choice.Value == 0)
                               OurGame.Exit();
                       },
                       null);
                }
            }

            //// we only want to enable user input when the guide screen is not visible.
            if (!Guide.IsVisible)
            {
                PlayerIndex playerIndex;
                
                //some user input to leave this state
				  if (Input.WasPressed(null, Buttons.Start, Keys.Enter, out playerIndex))
                {
                    // Whichever pad or keyboard pressed Start becomes the controlling player for
                    // this state and for the game.
                    PlayerIndexInControl = playerIndex;
                    OurGame.controllingPlayer = playerIndex;
                    OurGame.sound.Play("fletcher_02");
                    // Rebuilds the map from player index to signed-in gamer. All four slots are
                    // first set to -1, then each gamer's position in SignedInGamers is stored at
                    // that gamer's PlayerIndex. One gamer signed in on pad Two gives {-1, 0, -1,
                    // -1}.
                    for (int i = 0; i < 4; i++)
                    {
                        OurGame.gamerIndex[i] = -1;
                    }
                    for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                    {
                        OurGame.gamerIndex[(int)Gamer.SignedInGamers[i].PlayerIndex] = i;
                    }
                    // A controlling player with no gamer sees a one-pane sign-in with online-only
                    // off. The start menu is pushed anyway, without waiting for the sign-in
                    // result.
                    if (OurGame.gamerIndex[(int)PlayerIndexInControl] == -1)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                    GameManager.PushState(OurGame.StartMenuState.Value, PlayerIndexInControl);
                }
            }

            // we're basically looking where something is, then adding the vectors to the camera so it will rotate around different parts of the map.
			float xLerp = MathHelper.Lerp(cameraKeys[key - 1].Position.X, cameraKeys[key].Position.X, (frameOffset / 120f));
            // All four blends share t = frameOffset / 120, and only the pitch line post-increments
            // frameOffset. Keep it last, or the earlier lines would use the next frame's t. With
            // frameOffset at 60 the camera sits halfway between the two keys.
            float zLerp = MathHelper.Lerp(cameraKeys[key - 1].Position.Z, cameraKeys[key].Position.Z, (frameOffset / 120f));

            float yawLerp = MathHelper.Lerp(prevCamAngle.X, cameraKeys[key].LookAt.X, (frameOffset / 120f));
            float pitchLerp = MathHelper.Lerp(prevCamAngle.Y, cameraKeys[key].LookAt.Y, (frameOffset++ / 120f));

            // Height is fixed at 3 whatever the waypoint Y values are.
            OurGame.Camera.Position = new Vector3(xLerp, 3.0f, zLerp);
            OurGame.Camera.cameraYaw = yawLerp;
            OurGame.Camera.cameraPitch = pitchLerp;
            
            // The leg ends after 120 frames with t at most 119/120. The next leg then starts
            // exactly at cameraKeys[key - 1], the key just approached.
            if (frameOffset == 120) 
            {
                moveCamera = false;
                frameOffset = 0;
                key++;
                // Wrapping to 2 makes the next leg run from key 1 to key 2. Key 12 shares key 1's
                // position, so the loop closes without a jump.
                if (key > 12)
                {
                    key = 2; // we start back at two because we reset our settings here.
                }
                // update our camera view, so she will move back
                prevCamAngle = new Vector3(OurGame.Camera.cameraYaw, OurGame.Camera.cameraPitch , 0f);
                moveCamera = true;
            }
            
            Updateview();

            // Make sure we call the base version of this function at the end of this loop.
            base.Update(gameTime);
        }
        #endregion

        #region Drawing
        //// where most of the drawing occurs
        public override void Draw(GameTime gameTime)
        {
            // Clear our graphics device.
            GraphicsDevice.BlendState = BlendState.Opaque;
            // Opaque blending and default depth are restored before the 3D draw because
            // SpriteBatch leaves its own states set. The clear colour is the same 0.1 grey as the
            // fog.
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            GraphicsDevice.Clear(new Color(new Vector3(0.1f)));
            
            Matrix world = Matrix.Identity;
            // Identity world, so the dungeon is drawn at its own model coordinates.
            DrawObject(dungeonModel, ref world, OurGame.Camera.Projection, OurGame.Camera.View);
            
            spriteBatch.Begin();

			int width, height;
			width = GraphicsDevice.Viewport.Width / 2;
            height = GraphicsDevice.Viewport.Height / 2;

			// Each line is drawn as a black copy 2 pixels up and left with the coloured copy on
			// top. Each is centred at half the viewport width minus half its measured width, with
			// Y given as an offset from the screen centre.
			spriteBatch.DrawString(
				OurGame.bigShlopFont,
				"Alien Hunter",
				new Vector2(width - (OurGame.bigShlopFont.MeasureString("Alien Hunter").X) / 2 - 2, height - 102),
				Color.Black
			);
			
			spriteBatch.DrawString(
				OurGame.bigShlopFont,
				"Alien Hunter",
				new Vector2(width - (OurGame.bigShlopFont.MeasureString("Alien Hunter").X) / 2, height - 100),
				Color.LimeGreen
			);

            spriteBatch.DrawString(
                OurGame.shlopFont,
                "Press START to play,",
                new Vector2(width - (OurGame.shlopFont.MeasureString("Press START to play,").X) / 2 - 2, height + 98),
                Color.Black
            );

            spriteBatch.DrawString(
                OurGame.shlopFont,
                "Press START to play,",
                new Vector2(width - (OurGame.shlopFont.MeasureString("Press START to play,").X) / 2, height + 100 ),
                Color.Red
            );

            spriteBatch.DrawString(
                OurGame.shlopFont,
                "BACK to exit",
                new Vector2(width - (OurGame.shlopFont.MeasureString("BACK to exit").X) / 2 - 2, height + 138),
                Color.Black
            );
            spriteBatch.DrawString(
                OurGame.shlopFont,
                "BACK to exit",
                new Vector2(width - (OurGame.shlopFont.MeasureString("BACK to exit").X) / 2, height + 140),
                Color.Red
            );
			
            // Footer, using the same shadow pattern 240 pixels below centre.
            spriteBatch.DrawString(
                OurGame.shlopFont,
                "Copyright 2010 - Jordan Pike",
                new Vector2(width - (OurGame.shlopFont.MeasureString("Copyright 2010 - Jordan Pike").X) / 2 - 2, height + 238),
                Color.Black
            );
            spriteBatch.DrawString(
                OurGame.shlopFont,
                "Copyright 2010 - Jordan Pike",
                new Vector2(width - (OurGame.shlopFont.MeasureString("Copyright 2010 - Jordan Pike").X) / 2, height + 240),
                Color.Red
            );

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// This is a simple, um, "use this to stream stuff onscreen" method.
        /// </summary>
        private void DrawObject(Model model, ref Matrix world, Matrix projection, Matrix view)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            BasicEffect effect;

            // for more info on this try http://msdn.microsoft.com/en-us/library/microsoft.xna.framework.graphics.model(v=xnagamestudio.31).aspx 
            foreach (ModelMesh mesh in model.Meshes)           
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    // The cast requires every mesh effect to be a BasicEffect; any other effect
                    // type throws InvalidCastException.
                    effect = (BasicEffect)currentEffect;
                    
                    // Linear fog from 5 to 150 units in the clear colour, so distant walls fade
                    // into the background.
                    effect.FogEnabled = true;
                    effect.FogColor  = new Vector3(0.1f);
                    effect.FogStart = 5;
                    effect.FogEnd = 150;
                    // some various effect information here
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = false;

                    // These are set after EnableDefaultLighting, which writes its own ambient
                    // colour, so they take effect only because they come later.
                    effect.AmbientLightColor = new Vector3(0.6f, 0.6f, 0.6f);
                    effect.EmissiveColor = new Vector3(.4f, .4f, .4f);

                    // The matrices go on every effect of the mesh before mesh.Draw, which renders
                    // each part with its own effect.
                    effect.World = world;
                    effect.Projection = projection;
                    effect.View = view;
                }

                mesh.Draw();
            }
        }
        #endregion
    }
}
