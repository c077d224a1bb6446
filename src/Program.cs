#region Using Statements
#endregion

namespace BorderWars
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game after Run returns frees its graphics resources.
            using (BorderWars game = new BorderWars())
            {
                game.Run();
            }
        }
    }
}
