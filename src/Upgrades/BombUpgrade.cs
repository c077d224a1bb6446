/*
 * Defines an upgrade that adds one to the shared bomb count.
 */
namespace BorderWars.Upgrades
{
    public class BombUpgrade : Upgrade
    {

        public BombUpgrade()
            : base(1000, "Shock Explosive", "Does massive damage to all nearby enemies", "Sprites/Upgrades/upBomb", null, false)
        {
        }

        public override bool DoUpgrade()
        {
            int old = GameState.Bombs;
            GameState.Bombs++;

            // Comparing with the old value makes the purchase report failure if the Bombs property
            // holds the same count after the increment.
            if (GameState.Bombs == old)
                return false;

            return true;
        }

    }
}
