using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    /// <summary>
    /// purchases a mag repulsion ram catch which reduces velocity and prevents damage
    /// </summary>
    public class Collision4Upgrade : Upgrade
    {
        /// <summary>
        /// Costs 12000, adds 4 to collision defense and loads the ship-builder pattern texture.
        /// </summary>
        public Collision4Upgrade()
            : base(12000, "Mag Repulsion C.C.", "Eliminates the damage taken from collisions.", @"Sprites/Upgrades/upCollision3", null, true)
        {
            this.pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/cowCatcher");
        }

        public override bool DoUpgrade()
        {
            // Adds to any levels already held rather than setting a value.
            GameState.CollisionDefense += 4;
            return true;
        }
    }
}
