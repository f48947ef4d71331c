/*
 * Empty marker: ZombieHunterGame.TitleIntroState finds its service by this type.
 */
using XELibrary;

namespace ZombieHunter
{
    public interface ITitleIntroState : IGameState
    {
    }
}
