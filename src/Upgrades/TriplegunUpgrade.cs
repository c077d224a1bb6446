/*
 * Raises the gun count to at least three and sets the damage of Gun0 to Gun3 to 8; DoUpgrade
 * always returns true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class TriplegunUpgrade : Upgrade
    {
        public TriplegunUpgrade()
            : base(6000, "Tribeam", "Gives your ship three guns.", "Sprites/Upgrades/upTriple", typeof(FivegunUpgrade), true)
        {
        }
        /// <summary>
        /// Upgrades the player's ship.
        /// </summary>
        /// <returns>True if the performs, false otherwise.</returns>
        public override bool DoUpgrade()
        {
            // Clamp(3, NumberOfGuns, 3) yields 3 when NumberOfGuns is 3 or less, and NumberOfGuns
            // itself when it is larger, so 5 guns stay 5.
            GameState.NumberOfGuns = (int)MathHelper.Clamp(3, GameState.NumberOfGuns, 3);
            ProjectileStates.Gun0.Damage = 8;
            ProjectileStates.Gun1.Damage = 8;
            ProjectileStates.Gun2.Damage = 8;
            ProjectileStates.Gun3.Damage = 8;
            return true;
        }
    }
}
