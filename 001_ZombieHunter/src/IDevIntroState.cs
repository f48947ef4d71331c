/*
 * Empty marker over IGameState; no ZombieHunterGame getter looks this type up.
 */
using XELibrary;

namespace ZombieHunter
{
    public interface IDevIntroState : IGameState
    {
    }
}
