#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BorderWars.Enemies
{
    /// <summary>
    /// A medium-strength enemy that employs sine interpolation to move around the screen.
    /// </summary>
    class BouncingMediumEnemy : Enemy
    {
        // We use a sine function to control our y position for the bouncing effect.
        private float bounce;

        // Cooldown that separates attacks.
        private float attackDelay = 1.3f;

        /// <summary>
        /// Constructs the enemy with the given parameters.
        /// </summary>
        /// <param name="level">The level we're now on.</param>
        /// <param name="position">The position it spawns at.</param>
        public BouncingMediumEnemy(Level level, Vector2 position)
            : base(level, position, "BouncingMedium", 60, 20, 512.0f)
        {
            // Worth 50 points when vanquished.
            points = 50;
        }

        /// <summary>
        /// Performs an attack when the cooldown expires.
        /// </summary>
        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack1.Play();
            level.EnemyFire(ProjectileStates.EnemyGun1, position);
        }

        /// <summary>
        /// Updates info about the bouncing enemy.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        public override void Update(GameTime gameTime)
        {
            // The phase depends on X as well as time, so enemies at different X bounce out of
            // step.
            double frequency = (gameTime.TotalGameTime.TotalSeconds * 1.5) + Position.X * -0.75f;
            // The offset per update is at most 3% of the collision height; 64 pixels gives at most
            // about 1.9.
            bounce = ((float)Math.Sin(frequency) * 0.03f) * CollisionBoundingRectangle.Height;
            position.Y += bounce;
            // Counts down even while off screen, unlike the other enemies.
            attackDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (attackDelay <= 0)
            {
                DoAttack();
                attackDelay = 1.3f;
            }
            base.Update(gameTime);
        }
    }
}
