/*
 * Runs a boss that is placed at x 700 and drifts right at 250 units per second. It drops a time
 * bomb every 2 seconds and fires a gun volley every 3.5 seconds, and the volley widens with
 * GameState.NumberOfGuns. When the tile ahead of it is not passable, it looks for an open row 6 or
 * 12 tiles above or below. It marks that tile breakable and slides vertically to it through
 * moveToward. Its hit points are added to the level's shared boss meter totals, and an empty
 * override turns off tile collision.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
	class Boss2 : BossEnemy
	{
		/// <summary>
		/// True while the boss is moving vertically toward yDestination; no new row is searched
		/// until it arrives.
		/// </summary>
		bool shifting = false;
		float yDestination;

		/// <summary>
		/// Both timers count up in seconds. Subtracting the period keeps any leftover time, so the
		/// firing rhythm does not drift with frame length.
		/// </summary>
		float bombDelay = 0.0f;
		float gunDelay = 0.0f;

		public Boss2(Level level, Vector2 position)
			: base(level, new Vector2(700.0f, position.Y), "Boss2", 6000, 20.0f, 512)
		{
			points = 10000;
			level.Boss = this;
			level.BossHP += 6000;
			level.MaxBossHP += 6000;
			collisionLocalBounds = new Rectangle(0, 0, 192, 64);
		}

		protected override void handleCollisions()
		{

		}

		protected override void DoAttack()
		{
			SoundHelper.EnemyAttack3.Play();
			level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024.0f, 0.0f, 1.0f),
				position);

			// One shot always fires. Three or more guns adds two angled shots (3 in total), and
			// exactly five adds two more straight shots 20 units above and below (5 in total).
			// Four guns still gives 3.
			if (GameState.NumberOfGuns >= 3)
			{
				level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024.0f, 256.0f, 1.0f),
					position);
				level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024.0f, -256.0f, 1.0f),
					position);
			}

			if (GameState.NumberOfGuns == 5)
			{
				level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024.0f, 0.0f, 1.0f),
					position - new Vector2(0.0f, 20.0f));
				level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024.0f, 0.0f, 1.0f),
					position + new Vector2(0.0f, 20.0f));
			}
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			base.Draw(gameTime, spriteBatch);

			// Overlays the player's image, flipped and 64 by 64, at the top-left corner of the
			// boss frame.
			spriteBatch.Draw(GameState.PlayerImage, new Rectangle(
				(int)(position.X - runAnimation.FrameWidth / 2.0f),
				(int)(position.Y - runAnimation.FrameHeight / 2.0f),
				64, 64),
				null, color, 0.0f, Vector2.Zero, SpriteEffects.FlipHorizontally, 0.0f);
		}

		public override void Update(GameTime gameTime)
		{
			// Set every frame, so the boss meter stays visible while this boss updates.
			Level.ShowBossMeter = true;

			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

			bombDelay += dt;
			if (bombDelay >= 2.0f)
			{
				SoundHelper.BombFire.Play();
				level.EnemyFire(ProjectileStates.EnemyTimeBomb, position);
				bombDelay -= 2.0f;
			}

			gunDelay += dt;
			if (gunDelay >= 3.5f)
			{
				gunDelay -= 3.5f;
				DoAttack();
			}

			position.X += 250.0f * dt;

			// Probes the tile column 256 units ahead in 32-unit tiles and the row at its y in
			// 24-unit rows. For example, x 700 and y 240 give column 956 / 32 = 29 and row 10.
			int x = (int)((position.X + 256.0f) / 32);
			int y = (int)(position.Y / 24);
			if (!shifting && Level.GetCollision(x, y) != TileCollision.Passable)
			{
				// Candidates are tried in this order: 12 up, 6 up, 6 down, 12 down. The first
				// passable one wins.
				int[] ys = { y - 12, y - 6, y + 6, y + 12 };

				for (int i = 0; i < ys.Length; i++)
				{
					// A row is taken only if its index is above 8 and inside the tile array's
					// height.
					if (ys[i] > 8 && ys[i] < Level.Tiles.GetLength(1) && Level.GetCollision(x, ys[i]) == TileCollision.Passable)
					{
						shifting = true;
						// The chosen open tile is switched to Breakable before the boss moves
						// there.
						Level.Tiles[x, ys[i]].Collision = TileCollision.Breakable;
						yDestination = Level.GetBounds(x, ys[i]).Top;
						break;
					}
				}
			}
			else if (shifting)
			{
				// Exact float equality is reached because the destination shares the boss's
				// current x. This makes moveToward move only in y and snap y onto yDestination on
				// overshoot.
				if (position.Y == yDestination)
				{
					shifting = false;
				}
				else
				{
					moveToward(gameTime, new Vector2(position.X, yDestination));
				}
			}

			// Runs the base timer countdown; the collision step is the empty override.
			base.Update(gameTime);
		}
	}
}
