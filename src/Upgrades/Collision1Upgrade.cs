/*
 * A collision upgrade whose DoUpgrade adds 1 to GameState.CollisionDefense and always returns
 * true. It passes 2000, its name, description and icon path, typeof(Collision2Upgrade) and true to
 * the base Upgrade.
 */
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    /// <summary>
    /// buckling plating, first level for the collision defense upgrade
    /// </summary>
    public class Collision1Upgrade : Upgrade
    {
        public Collision1Upgrade()
            : base(2000, "Buckling Plating", "Slightly decreases the amount of damage taken from collisions.", @"Sprites/Upgrades/upCollision0", typeof(Collision2Upgrade), true)
        {
        }

        public override bool DoUpgrade()
        {
            GameState.CollisionDefense += 1;
            return true;
        }
    }
}
