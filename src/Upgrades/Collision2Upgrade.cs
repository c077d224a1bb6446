/*
 * An upgrade whose DoUpgrade adds two to the shared collision defense and always returns true,
 * passing Collision3Upgrade's type to the base constructor.
 */
using System.Linq;

namespace BorderWars.Upgrades
{
    public class Collision2Upgrade : Upgrade
    {
        public Collision2Upgrade()
            : base(5000, "Inertial Dampeners", "Decreases the amount of damage taken from collisions.", "Sprites/Upgrades/upCollision1", typeof(Collision3Upgrade), true)
        { }

        public override bool DoUpgrade()
        {
            GameState.CollisionDefense += 2;
            return true;
        }
    }
}
