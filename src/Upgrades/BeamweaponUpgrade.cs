/*
 * One-time upgrade costing 12000 points that sets GameState.HasBeamWeapons. It loads the beam
 * ship-builder pattern and names BeamFireRate1Upgrade as its next level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
	public class BeamweaponUpgrade : Upgrade
	{
		public BeamweaponUpgrade()
			: base(12000, "Beam Projectors", "Gives your ship two powerful beam weapons.", "Sprites/Upgrades/upBeam", typeof(BeamFireRate1Upgrade), true)
		{
			pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/beam");
		}

		public override bool DoUpgrade()
		{
			GameState.HasBeamWeapons = true;
			return true;
		}
	}
}
