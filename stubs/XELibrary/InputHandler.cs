// Replacement for the missing XELibrary: keyboard and pad input, written from its callers.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XELibrary
{
    public interface IInputHandler
    {
        bool WasPressed(PlayerIndex? player, Buttons button, Keys key, out PlayerIndex playerIndex);
    }

    public class KeyboardHandler
    {
        private KeyboardState previous;
        private KeyboardState current;

        internal void Update()
        {
            previous = current;
            current = Keyboard.GetState();
        }

        public bool IsKeyDown(Keys key)
        {
            return current.IsKeyDown(key);
        }

        /// <summary>True only on the frame the key goes down.</summary>
        public bool WasKeyPressed(Keys key)
        {
            return current.IsKeyDown(key) && !previous.IsKeyDown(key);
        }
    }

    public class ButtonHandler
    {
        private readonly GamePadState[] previous = new GamePadState[4];
        public readonly GamePadState[] GamePads = new GamePadState[4];

        internal void Update()
        {
            for (int i = 0; i < 4; i++)
            {
                previous[i] = GamePads[i];
                GamePads[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>True only on the frame the button goes down on that pad.</summary>
        internal bool WasButtonPressed(PlayerIndex player, Buttons button)
        {
            return GamePads[(int)player].IsButtonDown(button) && !previous[(int)player].IsButtonDown(button);
        }
    }

    /// <summary>
    /// Refreshed once a frame, before the states update.
    /// </summary>
    public class InputHandler : GameComponent, IInputHandler
    {
        public KeyboardHandler KeyboardState { get; } = new KeyboardHandler();
        public ButtonHandler ButtonHandler { get; } = new ButtonHandler();

        public GamePadState[] GamePads
        {
            get { return ButtonHandler.GamePads; }
        }

        public InputHandler(Game game)
            : base(game)
        {
            UpdateOrder = -2;
            game.Services.AddService(typeof(IInputHandler), this);
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState.Update();
            ButtonHandler.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// True on the frame the button goes down on that player's pad (any pad when player is
        /// null) or the key goes down; playerIndex is who pressed it.
        /// </summary>
        public bool WasPressed(PlayerIndex? player, Buttons button, Keys key, out PlayerIndex playerIndex)
        {
            playerIndex = player ?? PlayerIndex.One;
            if (KeyboardState.WasKeyPressed(key))
                return true;
            for (int i = 0; i < 4; i++)
            {
                if ((player == null || (int)player == i) && ButtonHandler.WasButtonPressed((PlayerIndex)i, button))
                {
                    playerIndex = (PlayerIndex)i;
                    return true;
                }
            }
            return false;
        }
    }
}
