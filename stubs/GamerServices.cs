/*
 * Stand-in for Microsoft.Xna.Framework.GamerServices, which MonoGame does not have. It holds only
 * what the game calls: the GamerServicesComponent that EctoplasmicGame initializes and updates,
 * and Guide.IsTrialMode, the store's trial check. There is no store here, so the game is never
 * bought: IsTrialMode answers trial (unpaid) whenever the game runs, and nothing in the game, its
 * start or its settings changes that.
 */
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        private static bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }
    }
}
