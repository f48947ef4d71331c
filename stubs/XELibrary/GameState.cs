// Replacement for the missing XELibrary: the base of every screen, written from its callers.
using System;
using Microsoft.Xna.Framework;

namespace XELibrary
{
    public interface IGameState
    {
        GameState Value { get; }
    }

    /// <summary>
    /// A screen on the state stack. Every state hears every change of the stack through
    /// StateChanged; by default only the state on top updates and draws.
    /// </summary>
    public abstract class GameState : DrawableGameComponent, IGameState
    {
        protected IGameStateManager GameManager;
        protected InputHandler Input;

        public PlayerIndex? PlayerIndexInControl { get; set; }

        public GameState Value
        {
            get { return this; }
        }

        protected GameState(Game game)
            : base(game)
        {
            GameManager = (IGameStateManager)game.Services.GetService(typeof(IGameStateManager));
            Input = (InputHandler)game.Services.GetService(typeof(IInputHandler));
            GameManager.OnStateChange += StateChanged;
        }

        protected virtual void StateChanged(object sender, EventArgs e)
        {
            bool onTop = GameManager.State == Value;
            Visible = onTop;
            Enabled = onTop;
        }
    }
}
