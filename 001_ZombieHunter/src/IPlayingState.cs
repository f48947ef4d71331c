/*
 * Game-state contract with a start call and read-only score, highest level, kills and
 * survivors-saved totals.
 */
#region Using Statements
using XELibrary;
#endregion

namespace ZombieHunter
{
    public interface IPlayingState : IGameState
    {
        void StartGame();
        int Score { get; }
        int MaxLevel { get; }
        int TotalZombiesKilled { get; }
        int TotalSurvivorsSaved { get; }
    }
}
