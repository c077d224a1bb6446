/*
 * Defines an upgrade that lowers the shared firing delay by 0.03 and loads an air-cooling pattern
 * texture for the ship builder.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class FireRate1Upgrade : Upgrade
    {

        public FireRate1Upgrade()
            : base(3000, "Air Cooling Sys.", "Slightly increases your ship's rate of fire.", "Sprites/Upgrades/upFireSpeed0", typeof(FireRate2Upgrade), true)
        {
            this.pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/airCool");
        }

        public override bool DoUpgrade()
        {
            // The change is relative, so a delay of 0.3 becomes 0.27, and it stacks with other
            // changes to FiringDelay.
            GameState.FiringDelay -= 0.03f;
            return true;
        }
    }
}
