#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
#endregion

namespace ZombieHunter
{
	/// <summary>
	/// Shows the developer splash screen before moving on to the title intro.
	/// </summary>
	public sealed class DevIntroState : BaseGameState, IDevIntroState
	{
		/// <summary>
		/// Counts frames, so about seven seconds at 60 updates per second before moving on
		/// automatically.
		/// </summary>
		int screenTimer = 420;
		int colorValue = 255;

		SpriteFont devFont;

		//necessary textures
		Texture2D devIntroTexture;

		Vector2 textPos;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="game"></param>
		public DevIntroState(Game game)
			: base(game)
		{
			game.Services.AddService(typeof(IDevIntroState), this);
		}

		/// <summary>
		/// Load graphics content for the state.
		/// </summary>
		protected override void LoadContent()
		{
			GraphicsDevice gDevice = GraphicsDevice;

			devFont = Content.Load<SpriteFont>(@"Fonts\BigShlopFont");
			devIntroTexture = Content.Load<Texture2D>(@"Textures\DevSplash");

			textPos = new Vector2(gDevice.Viewport.Width / 2, 390.0f);
			// Moves the text left by its whole width, not half, so "Presents" ends at screen
			// center.
			textPos.X -= devFont.MeasureString("Presents").X;

			base.LoadContent();
		}


		/// <summary>
		/// Initializes state.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// Updates state.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			screenTimer--;


			//any button starts 
			PlayerIndex playerIndex;
			// A null player index accepts A or the A key from any controller.
			if (Input.WasPressed(null, Buttons.A, Keys.A, out playerIndex) || screenTimer < 0)
			{
				GameManager.ChangeState(OurGame.TitleIntroState.Value, null);
			}

			//continue the music.
			if (!OurGame.sound.IsPlaying("ZombieMarch"))
			{
				OurGame.sound.Play("ZombieMarch");
			}

			base.Update(gameTime);
		}

		/// <summary>
		/// Draws state.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			OurGame.SpriteBatch.Begin();

			OurGame.SpriteBatch.Draw(devIntroTexture, new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), Color.White);
			// The text appears once 180 frames have passed.
			if (screenTimer < 240)
			{
				OurGame.SpriteBatch.DrawString(OurGame.bigShlopFont, "Presents", textPos, Color.LimeGreen);

				// colorValue drops by 44 per frame and is clamped at 0, but it is not used in
				// drawing.
				colorValue -= 44;
				if (colorValue < 0)
					colorValue = 0;
			}

			OurGame.SpriteBatch.End();

			base.Draw(gameTime);
		}
	}
}
