/*
 * Each DoUpgrade adds 100 to the shared GameState.MaxSpeed and returns true. The constructor
 * passes 2000, its texts, an icon path, the Agility2Upgrade type and true to Upgrade, and loads
 * the engine0 texture into pattern.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class Agility1Upgrade : Upgrade
    {
        public Agility1Upgrade()
            : base(2000, "Engine Mark II", "Slightly increases your ship's maximum speed.", "Sprites/Upgrades/upEngine0", typeof(Agility2Upgrade), true)
        {
            pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/engine0");
        }

        /// <summary>
        /// Upgrades the player's ship.
        /// </summary>
        /// <returns>True if the performs, false otherwise.</returns>
        public override bool DoUpgrade()
        {
            GameState.MaxSpeed += 100f;
            return true;
        }
    }
}
