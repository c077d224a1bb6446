using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class Defense2Upgrade : Upgrade
    {
        public Defense2Upgrade()
            : base(5000, "Polarized Plates", "Increases your ship's defense.", "Sprites/Upgrades/upDefense1", typeof(Defense3Upgrade), true)
        {
        }

        /// <summary>
        /// Upgrades the player's ship.
        /// </summary>
        /// <returns>True if the performs, false otherwise.</returns>
        public override bool DoUpgrade()
        {
            // Each purchase adds 2 again with no upper limit.
            GameState.AttackDefense += 2;
            return true;
        }
    }
}
