/*
 * An upgrade that loads a ship-builder weapon pattern when constructed. Applying it adds 2 to the
 * global attack power and always reports success.
 */
using Microsoft.Xna.Framework.Graphics;
namespace BorderWars.Upgrades
{
    public class Attack2Upgrade : Upgrade
    {
        public Attack2Upgrade() : base(8000, "Particle Disruptors", "Increases your ship's attack power.", "Sprites/Upgrades/upAttack1", typeof(Attack3Upgrade), true) { pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/weapon1"); }

        public override bool DoUpgrade()
        {
            GameState.AttackPower += 2;
            return true;
        }
    }
}
