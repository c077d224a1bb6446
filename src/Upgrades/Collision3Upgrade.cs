/*
 * Upgrade that adds 3 to GameState.CollisionDefense when applied and always reports success. The
 * base call names Collision4Upgrade as its type argument.
 */
using System.Linq;

namespace BorderWars.Upgrades
{
    public class Collision3Upgrade : Upgrade
    {
        public Collision3Upgrade()
            : base(8000,"Oscillating Plates", "Greatly decreases the amount of damage taken from collisions.", "Sprites/Upgrades/upCollision2", typeof(Collision4Upgrade), true)
        { }
        public override bool DoUpgrade()
        {
            GameState.CollisionDefense += 3;
            return true;
        }
    }
}
