/*
 * Lists the named animation states, from idle through attacks to shooting.
 */
namespace ZombieHunter
{
    #region Enum AnimationType
    public enum AnimationType
    {
        Idle,
        Walk1,
        Walk2,
        Die1,
        Attack1,
        Attack2,
        Run1,
        Shooting
    }
    #endregion
}
