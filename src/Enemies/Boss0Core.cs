/*
 * Sets up a boss core enemy worth 3000 points with int.MaxValue hit points, a four-frame sprite,
 * and zero-sized attack and collision boxes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
	class Boss0Core : Enemy
	{
		public Boss0Core(Level level, Vector2 position)
			: base(level, position, "Boss0Core", int.MaxValue, 10.0f, 512.0f)
		{
			points = 3000;

			sprite.Animation.FrameCount = 4;
			// Both boxes are zero-sized, replacing the full-frame boxes the base constructor
			// computes.
			attackLocalBounds = new Rectangle(0, 0, 0, 0);
			collisionLocalBounds = new Rectangle(0, 0, 0, 0);
		}
	}
}
