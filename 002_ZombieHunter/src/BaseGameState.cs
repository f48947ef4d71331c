#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XELibrary;
#endregion

namespace ZombieHunter
{
    // Provides a helper class that's shared between our game states. These menu screens
    // are all quite similar, so it makes sense to collect all our shared functionality
    // in a single base class.
    public class BaseGameState : GameState
    {
        protected ZombieHunterGame OurGame;

        protected ContentManager Content;

        public BaseGameState(Game game)
            : base(game)
        {
            Content = game.Content;
            // The cast throws InvalidCastException if these states are built with any Game other
            // than ZombieHunterGame, so every derived screen can rely on OurGame being set.
            OurGame = (ZombieHunterGame)game;
        }
    }
}
