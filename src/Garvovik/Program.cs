/*
 * Creates the game, runs its loop until it exits, and disposes it when the using block ends.
 */
#region Using Statements

#endregion

namespace Garvovik
{
    static class Program
    {
        /// <summary>
        /// Main entry point on the PC.
        /// </summary>
        static void Main(string[] args)
        {
            using (EctoplasmicGame game = new EctoplasmicGame())
            {
                game.Run();
            }
        }
    }
}
