/*
 * Defines an upgrade that adds 100 to the shared maximum speed and loads a ship-builder pattern
 * texture.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class Agility2Upgrade : Upgrade
    {
        public Agility2Upgrade()
            : base(5000, "Twin Boosters", "Increases your ship's maximum speed.", "Sprites/Upgrades/upEngine1", typeof(Agility3Upgrade), true)
        {
            this.pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/engine1");
        }

        public override bool DoUpgrade()
        {
            // Always reports success, and no limit is checked here.
            GameState.MaxSpeed += 100f;
                return true;
        }
    }
}
