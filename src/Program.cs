namespace BirdSmash
{
    /// <summary>
    /// Starts the game on the desktop.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the game.
        /// </summary>
        static void Main()
        {
            using (Game1 game = new Game1())
            {
                // The mouse stands in for the phone's touch screen.
                game.Components.Add(new TouchScreen(game));
                game.Run();
            }
        }
    }
}
