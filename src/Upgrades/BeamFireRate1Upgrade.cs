/*
 * Upgrade that lowers GameState.BeamFiringDelay by 0.05 each time it is applied and always reports
 * success. Its constructor loads the battery texture as its pattern.
 */
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
    public class BeamFireRate1Upgrade : Upgrade
    {
        public BeamFireRate1Upgrade()
            : base(6000,"Energy Cells","Slightly increases your ship's rate of beam fire.", "Sprites/Upgrades/upBeamFireSpeed0", typeof(BeamFireRate2Upgrade), true) 
        {
            pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/battery");
        }
        public override bool DoUpgrade()
        {
            GameState.BeamFiringDelay -= 0.05f;
            return true;
        }
    }
}
