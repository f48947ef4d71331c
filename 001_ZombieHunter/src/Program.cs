namespace ZombieHunter
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game on exit releases the graphics device and loaded content even if
            // Run throws.
            using (ZombieHunterGame game = new ZombieHunterGame())
            {
                game.Run();
            }
        }
    }
}
