using System.Threading;
using GameStateManagement;

namespace GameStateManagement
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
            using (GameStateManagementGame game = new GameStateManagementGame( args ) )
            {
                // SetProcessorAffinity exists only on the Xbox 360 runtime of XNA; the game thread
                // is pinned before Run.
                Thread.CurrentThread.SetProcessorAffinity( new int[] { GLOBALS.iMainThreadProcessorAffinity } );

                // Published before Run, so code reached from the game loop can reach the game
                // through GLOBALS.
                GLOBALS.Game = game;

                game.Run();
            }
            // Set after the using block, so it turns true only once the game has been disposed.
            GLOBALS.bGameEnded = true;
        }

    }
}
