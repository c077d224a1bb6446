/*
 * Each DoUpgrade adds 100 to GameState.MaxSpeed and returns true. Unlike Agility1Upgrade, it
 * passes null rather than a follow-on upgrade type to Upgrade, and it loads the engine3 texture
 * into pattern.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class Agility4Upgrade : Upgrade
    {
        public Agility4Upgrade()
            : base(12000, "Vector Thrusters", "Maximizes your ship's maneuvering speed.", "Sprites/Upgrades/upEngine3", null, true)
        {
            pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/engine3");
        }

        /// <summary>
        /// Upgrades the player's ship.
        /// </summary>
        /// <returns>True if the performs, false otherwise.</returns>
        public override bool DoUpgrade()
        {
            GameState.MaxSpeed += 100.0f;
            return true;
        }
    }
}
