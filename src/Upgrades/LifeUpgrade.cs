/*
 * An upgrade that increments GameState.Lives. It returns false only if Lives reads the same after
 * the increment as before, so a Lives property that refuses the change makes it report failure.
 */
using Microsoft.Xna.Framework.Graphics;
using BorderWars;

namespace BorderWars.Upgrades
{
    public class LifeUpgrade : Upgrade
    {
        public LifeUpgrade()
            : base(5000, "Extra Life", "Gives you one extra life.", @"Sprites/Upgrades/upExtraLife", null, false)
        {
        }

        public override bool DoUpgrade()
        {
            int num = GameState.Lives;
            GameState.Lives++;
            if (GameState.Lives == num)
                return false;      
            return true;
        }
    }
}
