/*
 * Defines an upgrade that adds 25 to the player's HP and reports failure when the HP property ends
 * up unchanged.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class HealthsmallUpgrade : Upgrade
    {

        public HealthsmallUpgrade()
            : base(250, "Small Health Refill", "Restores 25 HP to your ship.", "Sprites/Upgrades/upSmHealth", null, false)
        {
        }

        public override bool DoUpgrade()
        {
            int old = GameState.PlayerHP;
            GameState.PlayerHP += 25;

            // Reading the value back after the add detects a setter that leaves HP as it was, and
            // then the purchase returns false.
            if (GameState.PlayerHP == old)
                return false;

            return true;
        }

    }
}
