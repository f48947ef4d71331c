namespace ZombieHunter
{
    #region Enum AnimationsOptions
    /// <summary>
    /// Animation clips a character can play; order matters if values index clip tables.
    /// </summary>
    public enum AnimationsOptions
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
