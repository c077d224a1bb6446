/*
 * An upgrade named "Q-Blaster" that, when applied, sets the ship to five guns and sets all four
 * gun projectile states to 6 damage. It always reports success.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class FivegunUpgrade : Upgrade
    {
        public FivegunUpgrade()
            : base(15000, "Q-Blaster", "Gives your ship five guns.", "Sprites/Upgrades/upQuint", null, true)
        {

        }

        public override bool DoUpgrade()
        {
            // With the value and maximum both 5 and the current count as minimum, any current
            // count up to 5 becomes 5.
            GameState.NumberOfGuns = (int)MathHelper.Clamp(5, GameState.NumberOfGuns, 5);
            // The four projectile states are shared objects, so every later shot from any gun
            // level deals 6.
            ProjectileStates.Gun0.Damage = 6;
            ProjectileStates.Gun1.Damage = 6;
            ProjectileStates.Gun2.Damage = 6;
            ProjectileStates.Gun3.Damage = 6;

            return true;
        }
    }
}
