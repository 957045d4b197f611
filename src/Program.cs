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
                int iMainThreadProcessorAffinity = GLOBALS.iMainThreadProcessorAffinity;
                int [] holder = new int[1];
                holder[0] = iMainThreadProcessorAffinity;

                Thread.CurrentThread.SetProcessorAffinity( holder );

                GLOBALS.Game = game;

                game.Run();
            }
            GLOBALS.bGameEnded = true;
        }

    }
}
