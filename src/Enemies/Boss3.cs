/*
 * Sets up a boss worth 3000 points with 200 hit points. It registers itself as the level boss,
 * adds its hit points to the level's boss meter totals, and skips tile collision through an empty
 * override.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
	class Boss3 : BossEnemy
	{
		public Boss3(Level level, Vector2 position) :
			base(level, position, "Boss3", 200, 20.0f, 512)
		{
			points = 3000;
			level.Boss = this;

			level.BossHP += 200;
			level.MaxBossHP += 200;

			collisionLocalBounds = new Rectangle(64, 0, 64, 128);
			attackLocalBounds = new Rectangle(40, 50, 20, 30);
		}

		protected override void handleCollisions()
		{

		}
	}
}
