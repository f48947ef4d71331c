/*
 * Game-state contract adding a high-score save call and an always-display flag.
 */
namespace ZombieHunter
{
    public interface IHighScoresState : XELibrary.IGameState
    {
        void SaveHighScore();
        bool AlwaysDisplay { get; set; }
    }
}
