/*
 * Empty marker: ZombieHunterGame.PausedState finds its service by this type.
 */
using XELibrary;

namespace ZombieHunter
{
    public interface IPausedState : IGameState
    {
    }
}
