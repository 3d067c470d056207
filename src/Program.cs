/*
 * Creates the game, runs its loop, and disposes it once Run returns or throws.
 */
namespace Starsuckers
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (StarsuckersGame game = new StarsuckersGame())
            {
                game.Run();
            }
        }
    }
}
