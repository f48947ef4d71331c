// Replacement for the missing XELibrary: the stack of screens, written from its callers.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace XELibrary
{
    public interface IGameStateManager
    {
        event EventHandler OnStateChange;
        GameState State { get; }
        void ChangeState(GameState newState, PlayerIndex? player);
        void PushState(GameState newState, PlayerIndex? player = null);
        void PopState();
        bool ContainsState(GameState state);
    }

    /// <summary>
    /// States join the game's components when they enter the stack and leave them when they
    /// leave it; a lower state draws before a higher one.
    /// </summary>
    public class GameStateManager : IGameStateManager
    {
        private readonly Game game;
        private readonly List<GameState> states = new List<GameState>();

        public event EventHandler OnStateChange;

        public GameStateManager(Game game)
        {
            this.game = game;
            game.Services.AddService(typeof(IGameStateManager), this);
        }

        public GameState State
        {
            get { return states.Count > 0 ? states[states.Count - 1] : null; }
        }

        public void ChangeState(GameState newState, PlayerIndex? player)
        {
            while (states.Count > 0)
                RemoveState();
            PushState(newState, player);
        }

        public void PushState(GameState newState, PlayerIndex? player = null)
        {
            newState.PlayerIndexInControl = player;
            newState.DrawOrder = states.Count;
            newState.UpdateOrder = states.Count;
            states.Add(newState);
            game.Components.Add(newState);
            OnStateChange?.Invoke(this, EventArgs.Empty);
        }

        public void PopState()
        {
            if (states.Count == 0)
                return;
            RemoveState();
            OnStateChange?.Invoke(this, EventArgs.Empty);
        }

        public bool ContainsState(GameState state)
        {
            return states.Contains(state);
        }

        private void RemoveState()
        {
            GameState top = states[states.Count - 1];
            states.RemoveAt(states.Count - 1);
            game.Components.Remove(top);
        }
    }
}
