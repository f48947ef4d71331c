/*
 * Empty marker: ZombieHunterGame.CommercialState finds its service by this type.
 */
using XELibrary;

namespace ZombieHunter
{
    public interface ICommercialState : IGameState
    {
    }
}
