/*
 * Defines an enemy that, while on screen, moves left at the base Speed. Each time its attack delay
 * runs out it fires an EnemyGun1 projectile and sets the delay back to 1.2 seconds.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace BorderWars.Enemies
{
	class ChargingMediumEnemy : Enemy
	{
		float attackDelay = 1.2f;
		public ChargingMediumEnemy(Level level, Vector2 position) :
			base(level, position, "ChargingMedium", 15, 15, 512)
		{
			points = 65;
		}

		protected override void DoAttack()
		{
			SoundHelper.EnemyAttack2.Play();
			level.EnemyFire(ProjectileStates.EnemyGun1, position);
		}

		public override void Update(GameTime gameTime)
		{
			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
			// The clamp keeps the delay between 0 and 2 seconds before the countdown test below.
			attackDelay = MathHelper.Clamp(attackDelay - dt, 0, 2);

			if (this.IsOnScreen())
			{
				position.X -= Speed * dt;

				if ((attackDelay -=dt) <= 0)
				{
					attackDelay = 1.2f;
					DoAttack();
				}
			}
			

			base.Update(gameTime);
		}
	}
}
