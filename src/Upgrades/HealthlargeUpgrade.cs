/*
 * An upgrade named "Large Health Refill" that adds 50 to the shared PlayerHP. It reports failure
 * when that leaves the stored value unchanged. Because true is passed to the base here and false
 * for this one, the two kinds of upgrade are separated at construction.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BorderWars.Upgrades
{
    public class HealthlargeUpgrade : Upgrade
    {
        public HealthlargeUpgrade()
            : base(500, "Large Health Refill", "Restores 50 HP to your ship.", "Sprites/Upgrades/upLgHealth", null, false)
        {

        }

        public override bool DoUpgrade()
        {
            int tmp = GameState.PlayerHP;
            GameState.PlayerHP += 50;
            // Success rests on whether the PlayerHP property actually stores the raised value; a
            // plain add of 50 always changes it.
            if (GameState.PlayerHP == tmp)
                return false;

            return true;
        }
    }
}
