/*
 * Drives a gate enemy worth 35 points. It plays its opening animation while the level boss's
 * collision box overlaps it horizontally, and its closing animation otherwise or when there is no
 * boss. Each frame its collision box is rebuilt from the current frame index, so the solid part
 * shrinks or grows by 27 units per frame, with a 20-unit attack strip on top. When it dies, every
 * breakable tile in its column is destroyed. It skips the base Update, so it never resolves tile
 * collisions or counts down a contact timer, and its contact damage is 0.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
	class GatewayEnemy : Enemy
	{
		/// <summary>
		/// Tile coordinates passed in at creation; only the column is used, by DeathEffects.
		/// </summary>
		Point tilePosition;

		Animation opening;
		Animation closing;

		public GatewayEnemy(Level level, Vector2 position, int x, int y)
			: base(level, position + new Vector2(16.0f, 12.0f), "GatewayEnemy", 50, 0.0f, 0.0f)
		{
			opening = new Animation(GameState.Content.Load<Texture2D>("Sprites/GatewayEnemy/Open"), 0.1f, false, 5);
			closing = new Animation(GameState.Content.Load<Texture2D>("Sprites/GatewayEnemy/Close"), 0.1f, false, 5);
			runAnimation = closing;

			collisionDamage = 0;
			points = 35;

			tilePosition = new Point(x, y);
		}

		public override List<VisualEffectState> DeathEffects()
		{
			// Scans every row of the gate's column and destroys each breakable tile with
			// int.MaxValue damage.
			for (int j = 0; j < Level.Tiles.GetLength(1); j++)
				if (Level.GetCollision(tilePosition.X, j) == TileCollision.Breakable)
					Tile.InflictDamage(int.MaxValue, tilePosition.X, j);

			return base.DeathEffects();
		}

		public override void Update(GameTime gameTime)
		{
			if (Level.Boss == null)
			{
				// Over the five closing frames the solid part grows upward from the bottom. Frame
				// 0 gives a height of FrameHeight - 108, and frame 4 gives the full FrameHeight.
				var hardY = closing.FrameHeight - ((closing.FrameCount - this.sprite.FrameIndex - 1) * 27);
				collisionLocalBounds = new Rectangle(0, closing.FrameHeight - hardY, closing.FrameWidth, hardY);
				attackLocalBounds = new Rectangle(0, closing.FrameHeight - hardY, closing.FrameWidth, 20);
				sprite.PlayAnimation(closing);

				return;
			}

			// The two tests check horizontal overlap only; the boss's vertical position is
			// ignored.
			if (Level.Boss.CollisionBoundingRectangle.Right >= CollisionBoundingRectangle.Left &&
				Level.Boss.CollisionBoundingRectangle.Left < CollisionBoundingRectangle.Right)
			{
				// Opening reverses this: frame 0 is the full height, and frame 4 is FrameHeight -
				// 108.
				var hardY = opening.FrameHeight - sprite.FrameIndex * 27;
				collisionLocalBounds = new Rectangle(0, opening.FrameHeight - hardY, opening.FrameWidth, hardY);
				attackLocalBounds = new Rectangle(0, opening.FrameHeight - hardY, opening.FrameWidth, 20);
				sprite.PlayAnimation(opening);
			}
			else
			{
				var hardY = closing.FrameHeight - ((closing.FrameCount - this.sprite.FrameIndex - 1) * 27);
				collisionLocalBounds = new Rectangle(0, closing.FrameHeight - hardY, closing.FrameWidth, hardY);
				attackLocalBounds = new Rectangle(0, closing.FrameHeight - hardY, closing.FrameWidth, 20);
				sprite.PlayAnimation(closing);
			}
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			// Draws the chosen animation without the base Draw, which would switch back to
			// runAnimation.
			sprite.Draw(gameTime, spriteBatch, position, SpriteEffects.None);
		}
	}
}
