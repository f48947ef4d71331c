/*
 * Empty marker: ZombieHunterGame.StartMenuState finds its service by this type.
 */
using XELibrary;

namespace ZombieHunter
{
    public interface IStartMenuState : IGameState
    {
    }
}
