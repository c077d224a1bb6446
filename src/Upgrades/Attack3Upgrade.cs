/*
 * An upgrade built with the name "Quantum Separator", its icon, the value 16000 and true passed to
 * the Upgrade base. Applying it adds 3 to the shared GameState.AttackPower and always reports
 * success. Player.DoAttack also looks for it to choose the Gun3 projectile.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BorderWars.Upgrades
{
    public class Attack3Upgrade : Upgrade
    {
        public Attack3Upgrade()
            : base(16000, "Quantum Separator", "Greatly increases your ship's attack power.", "Sprites/Upgrades/upAttack2", null, true)
        {
            // The pattern texture is loaded on every construction, including the instances
            // Player.DoAttack builds for its checks.
            pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/weapon2");
        }

        public override bool DoUpgrade()
        {
            GameState.AttackPower += 3;
            return true;
        }
    }
}
