#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BorderWars.Enemies
{
    /// <summary>
    /// An enemy that moves from right to left towards the player objective.
    /// </summary>
    class ChargingHardEnemy : Enemy
    {
        // Attacks executed in between.
        private float attackDelay = 1.0f;

        /// <summary>
        /// Constructs the enemy with the given parameters.
        /// </summary>
        /// <param name="level">The level we're now on.</param>
        /// <param name="position">The position it spawns at.</param>
        public ChargingHardEnemy(Level level, Vector2 position)
            : base(level, position, "ChargingHard", 20, 20, 512.0f)
        {
            // Worth 100 points on killing.
            points = 100;
        }

        /// <summary>
        /// Performs an attack every few seconds.
        /// </summary>
        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack2.Play();
            level.EnemyFire(ProjectileStates.EnemyGun2, position);
        }

        /// <summary>
        /// Updates the enemy.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // With the second subtraction below, the delay drops by 2 * elapsed per update while
            // on screen, so a shot comes about every 0.5 seconds.
            attackDelay = MathHelper.Clamp(attackDelay - elapsed, 0, 2); 
            if (IsOnScreen())
            {
                // Moves left at the speed set by the base constructor, 512 pixels per second.
                position.X -= Speed * elapsed;
                if ((attackDelay -= elapsed) <= 0)
                {
                    attackDelay = 1.0f;
                    DoAttack();
                }
            }
            base.Update(gameTime);
        }
    }
}
