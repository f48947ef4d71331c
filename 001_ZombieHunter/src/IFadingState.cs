/*
 * Extends the game-state contract with a color, an integer fade code and a new-level flag.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
#endregion

namespace ZombieHunter
{
    public interface IFadingState : IGameState
    {
        Color Color { get; set; }
        int FadeCode { get; set; }
        bool NewLevel { get; set; }
    }
}
