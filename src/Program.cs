/*
 * Entry point: runs the game, disposing it when the loop ends.
 */
using System;

namespace ScourgeBringer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            using (var game = new GameMain())
                game.Run();
        }
    }
}
