/*
 * One-time upgrade costing 10000 points that raises GameState.MaxSpeed by 100. It loads the
 * engine2 ship-builder pattern and names Agility4Upgrade as its next level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Upgrades
{
	public class Agility3Upgrade : Upgrade
	{
		public Agility3Upgrade()
			: base(10000, "Capital Engines", "Greatly increases your ship's maximum speed.", "Sprites/Upgrades/upEngine2", typeof(Agility4Upgrade), true)
		{
			pattern = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/engine2");
		}

		public override bool DoUpgrade()
		{
			GameState.MaxSpeed += 100.0f;
			return true;
		}
	}
}
