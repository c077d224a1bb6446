/*
 * An upgrade that adds two to GameState.Missiles. It returns false only if the value reads
 * unchanged afterwards, so a Missiles property that refuses the change makes it report failure.
 */
using Microsoft.Xna.Framework.Graphics;
using BorderWars;

namespace BorderWars.Upgrades
{
    public class MissileUpgrade : Upgrade
    {
        public MissileUpgrade()
            : base(400, "Torpedoes", "Gives you two torpedoes.", @"Sprites/Upgrades/upMissile", null, false)
        {
        }

        public override bool DoUpgrade()
        {
            int num = GameState.Missiles;
            GameState.Missiles += 2;
            if (GameState.Missiles == num)
                return false;
            return true;
        }
    }
}
