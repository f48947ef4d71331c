/*
 * Empty marker: ZombieHunterGame.CreditsState finds its service by this type.
 */
using XELibrary;

namespace ZombieHunter
{
    public interface ICreditsState : IGameState
    {
    }
}
