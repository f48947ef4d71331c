/*
 * Empty marker: ZombieHunterGame.WinnerCircleState finds its service by this type.
 */
using XELibrary;

namespace ZombieHunter
{
    #region IWinnerCircle Interface
    public interface IWinnerCircleState : IGameState { }
    #endregion
}
