/*
 * An upgrade that, at construction, loads a ship-builder generator texture into pattern. When
 * applied, it lowers GameState.BeamFiringDelay by 0.05 each time and always returns true.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class BeamFireRate2Upgrade : Upgrade
    {
        public BeamFireRate2Upgrade()
            : base(12000, "Auxiliary Reactor", "Increases your ship's rate of beam fire.", @"Sprites/Upgrades/upBeamFireSpeed1", null, true)
        {
            this.pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/generator");
        }


        public override bool DoUpgrade()
        {
            GameState.BeamFiringDelay = GameState.BeamFiringDelay - 0.05f;
            return true;
        }
    }
}
