#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
#endregion

namespace ZombieHunter
{
    /// <summary>
    /// Serves as the base for the game's states, built on XELibrary.GameState
    /// </summary>
    public class BaseGameState : GameState
    {
        protected ZombieHunterGame OurGame;
        protected ContentManager Content;

        /// <summary>
        /// Throws InvalidCastException when the game passed in is not a ZombieHunterGame, since
        /// every state relies on OurGame.
        /// </summary>
        public BaseGameState(Game game) : base(game)
        {
            Content = game.Content;
            OurGame = (ZombieHunterGame)game;
        }
    }
}
