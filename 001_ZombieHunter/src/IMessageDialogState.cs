/*
 * Game-state contract carrying a message string and a flag marking it as an error.
 */
#region Using Statements
using Microsoft.Xna.Framework.Input;
using XELibrary;
#endregion

namespace ZombieHunter
{
    public interface IMessageDialogState : IGameState
    {
        string Message { get; set; }
        bool IsError { get; set; }
    }
}
