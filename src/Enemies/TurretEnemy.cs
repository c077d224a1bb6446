/*
 * Defines a turret worth 50 points and a ceiling-mounted variant. Neither moves; both aim at the
 * player every frame. While on screen they fire an EnemyGun2 shot every 0.75 seconds, after a
 * first wait of 0.125 seconds. The aim vector is the player direction scaled to length 512.
 * DoAttack and Draw share it: one passes it into the projectile state, the other rotates the
 * cannon sprite by it. The variant turns the sprite by pi, lowers its collision box by 24 units,
 * and mounts the cannon 16 units above the bottom instead of below the top.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
	class TurretEnemy : Enemy
	{
		protected Texture2D cannon;
		protected Vector2 aim;

		/// <summary>
		/// Seconds until the next shot; it starts short so the first shot comes quickly once on
		/// screen.
		/// </summary>
		protected float attackDelay = 0.125f;

		public TurretEnemy(Level level, Vector2 position)
			: base(level, position, "Turret", 50, 5.0f, 512)
		{
			points = 50;

			collisionLocalBounds = new Rectangle(0, 0, runAnimation.FrameWidth, runAnimation.FrameHeight);
			attackLocalBounds = new Rectangle(0, 0, runAnimation.FrameWidth, runAnimation.FrameHeight);

			cannon = GameState.Content.Load<Texture2D>("Sprites/Turret/cannon");
		}

		public override List<VisualEffectState> DeathEffects()
		{
			// Next(0, 10) < 2 gives a 2 in 10 chance of a health pickup. This is on top of the
			// base class's own random drops.
			if (GameState.Random.Next(0, 10) < 2)
			{
				level.CreateItem(new Items.HealthPickup(level, position));
			}
			return base.DeathEffects();
		}

		protected override void DoAttack()
		{
			SoundHelper.EnemyAttack1.Play();

			// The shot leaves from the cannon mount, 16 units below the top at the box's
			// horizontal centre.
			level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun2, 20, aim.X, aim.Y, 0.5f),
				new Vector2(CollisionBoundingRectangle.Center.X, CollisionBoundingRectangle.Top + 16));
		}

		/// <summary>
		/// base.Update is not called here, so no tile collision runs; collisionTimer is counted
		/// down here instead.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			// Update attack delay.
			var time = (float)gameTime.ElapsedGameTime.TotalSeconds;
			attackDelay -= time;
			// Needed because this Update does not call base.Update; without it, contact damage
			// would apply only once.
			countDownCollisionTimer(gameTime);

			// Calculate aim vector used in draw.
			float x = level.Player.Position.X - position.X;
			float y = level.Player.Position.Y - position.Y;
			aim = new Vector2(x, y);
			aim.Normalize();
			// Scaling gives a fixed length of 512 whatever the player's distance.
			aim *= 512.0f;

			// The timer keeps running below zero off screen, so a turret fires at once when it
			// comes into view.
			if (attackDelay <= 0.0f && IsOnScreen())
			{
				DoAttack();

				attackDelay = 0.75f;
			}
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			sprite.Draw(gameTime, spriteBatch, new Vector2(CollisionBoundingRectangle.Center.X, CollisionBoundingRectangle.Center.Y), SpriteEffects.None, color, rotation, scale);

			// Dividing by |aim.X| keeps the angle between -pi/2 and pi/2, so the cannon only
			// tilts. For example, a player at 45 degrees above on either side gives atan(-1) =
			// -pi/4, drawn as +pi/4.
			spriteBatch.Draw(cannon, new Vector2(CollisionBoundingRectangle.Center.X, CollisionBoundingRectangle.Top + 16), null, Color.White, -(float)Math.Atan(aim.Y / Math.Abs(aim.X)), new Vector2(cannon.Width / 2.0f, cannon.Height / 2.0f), 1.0f, SpriteEffects.None, 0.0f);
		}
	}

	class UpsideDownTurretEnemy : TurretEnemy
	{
		public UpsideDownTurretEnemy(Level level, Vector2 position)
			: base(level, position)
		{
			rotation = (float)Math.PI;

			// The box moves down 24 units to match the upside-down sprite; the attack box stays
			// full-frame.
			collisionLocalBounds = new Rectangle(0, 24, runAnimation.FrameWidth, runAnimation.FrameHeight);
			attackLocalBounds = new Rectangle(0, 0, runAnimation.FrameWidth, runAnimation.FrameHeight);
		}

		protected override void DoAttack()
		{
			SoundHelper.EnemyAttack1.Play();

			// Fires from 16 units above the bottom edge, where this variant's cannon is drawn.
			level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun2, 20, aim.X, aim.Y, 0.5f),
				new Vector2(CollisionBoundingRectangle.Center.X, CollisionBoundingRectangle.Bottom - 16));
		}

		public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			sprite.Draw(gameTime, spriteBatch, new Vector2(CollisionBoundingRectangle.Center.X, CollisionBoundingRectangle.Center.Y), SpriteEffects.None, color, rotation, scale);

			spriteBatch.Draw(cannon, new Vector2(CollisionBoundingRectangle.Center.X, CollisionBoundingRectangle.Bottom - 16), null, Color.White, -(float)Math.Atan(aim.Y / Math.Abs(aim.X)), new Vector2(cannon.Width / 2.0f, cannon.Height / 2.0f), 1.0f, SpriteEffects.None, 0.0f);
		}
	}
}
