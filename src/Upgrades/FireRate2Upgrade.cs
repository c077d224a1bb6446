/*
 * One-time 3000-point upgrade that lowers GameState.FiringDelay by 0.03. It loads the waterCool
 * pattern and has no next level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
	public class FireRate2Upgrade : Upgrade
	{
		public FireRate2Upgrade()
			: base(3000, "Liquid Coolant Sys.", "Increases your ship's rate of fire.", "Sprites/Upgrades/upFireSpeed1", null, true)
		{
			pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/waterCool");
		}

		public override bool DoUpgrade()
		{
			GameState.FiringDelay -= 0.03f;
			return true;
		}
	}
}
