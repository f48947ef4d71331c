#region Using Statements
#endregion

namespace ZombieHunter
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (ZombieHunterGame game = new ZombieHunterGame())
            {
                game.Run();
            }
        }
    }
#endif
}
