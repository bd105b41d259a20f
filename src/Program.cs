namespace CastleNinja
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
            // Disposing the game releases graphics and content once Run returns.
            using (CastleNinjaGame game = new CastleNinjaGame())
            {
                game.Run();
            }
        }
    }
}
