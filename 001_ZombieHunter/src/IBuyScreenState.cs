/*
 * Empty marker: ZombieHunterGame.BuyScreenState finds its service by this type.
 */
using XELibrary;

namespace ZombieHunter
{
    public interface IBuyScreenState : IGameState
    {
    }
}
