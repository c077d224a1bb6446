/*
 * Each DoUpgrade raises GameState.AttackPower by one and returns true. The constructor passes
 * 4000, its texts, an icon path, the Attack2Upgrade type and true to Upgrade, and loads the
 * weapon0 texture into pattern.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class Attack1Upgrade : Upgrade
    {
        public Attack1Upgrade()
            : base(4000, "Phased Matter Cannons", "Slightly increases your ship's attack power.", "Sprites/Upgrades/upAttack0", typeof(Attack2Upgrade), true)
        {
            pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/weapon0");
        }
        
        /// <summary>
        /// Upgrades the player's ship.
        /// </summary>
        /// <returns>True if the performs, false otherwise.</returns>
        public override bool DoUpgrade()
        {
            GameState.AttackPower++;
            return true;
        }
    }
}
