/*
 * Makes an enemy worth 65 points that bobs up and down on a sine wave, fires an EnemyGun2
 * projectile every 0.9 seconds, and then runs the base tile collision and timer.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
	class BouncingHardEnemy : Enemy
	{
		float bounce;

		float attackDelay = 0.9f;

		public BouncingHardEnemy(Level level, Vector2 position)
			: base(level, position, "BouncingHard", 80, 30, 512.0f)
		{
			points = 65;
		}

		protected override void DoAttack()
		{
			SoundHelper.EnemyAttack1.Play();
			level.EnemyFire(ProjectileStates.EnemyGun2, position);
		}

		public override void Update(GameTime gameTime)
		{
			const float FREQUENCY = 1.5f;
			const float BOUNCEHEIGHT = 0.03f;

			// The phase mixes time with x position, so enemies at different x bob out of step.
			double t = gameTime.TotalGameTime.TotalSeconds * FREQUENCY + Position.X * -0.75f;
			// The amplitude is 3 percent of the collision box height. The offset is added each
			// frame, so it moves the position rather than setting it.
			bounce = (float)Math.Sin(t) * BOUNCEHEIGHT * CollisionBoundingRectangle.Height;
			position.Y += bounce;

			attackDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;

			if (attackDelay <= 0.0f)
			{
				DoAttack();

				attackDelay = 0.9f;
			}

			base.Update(gameTime);
		}
	}
}
