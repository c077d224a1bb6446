using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class ShieldUpgrade : Upgrade
    {
        public ShieldUpgrade()
            : base(1000, "Energy Shielding", "Energy shielding to absorb some damage.", "Sprites/Upgrades/upShield", null, false)
        {
        }

        /// <summary>
        /// Upgrades the player's shields.
        /// </summary>
        /// <returns>True if it's got shields left to acquire.</returns>
        public override bool DoUpgrade()
        {
            int prevShields = GameState.Shields;
            GameState.Shields += 50;
            // Returns false when the Shields setter leaves the value as it was, for example at a
            // cap.
            if (GameState.Shields == prevShields)
                return false;
            return true;
        }
    }
}
