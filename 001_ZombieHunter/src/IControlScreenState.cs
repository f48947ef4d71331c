/*
 * Empty marker: ZombieHunterGame.ControlScreenState finds its service by this type.
 */
using XELibrary;

namespace ZombieHunter
{
    public interface IControlScreenState : IGameState
    {
    }
}
