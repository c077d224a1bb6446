#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BorderWars.Enemies
{
    /// <summary>
    /// The easy type of enemy that seeks the player with evil intent.
    /// </summary>
    class SwarmEasyEnemy : Enemy
    {
        // Cooldown in between attacks.
        private float attackTimer = GameState.Random.Next(2, 5) + (float)GameState.Random.NextDouble();

        /// <summary>
        /// Constructs the enemy given the level and position.
        /// </summary>
        /// <param name="level">The containing level.</param>
        /// <param name="position">The starting position.</param>
        public SwarmEasyEnemy(Level level, Vector2 position)
            : base(level, position, "SwarmEnemy", 10, 3, 256.0f)
        {
            // Assigned after the base constructor has run.
            points = 10;
            calculateBounds();
        }

        /// <summary>
        /// Performs a full-on attack with the enemy's gun(s).
        /// </summary>
        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack0.Play();
            // Fires a shot at 256 pixels per second against the facing given by rotation.
            Vector2 velocity = new Vector2(-256.0f * (float)Math.Cos(rotation), -256.0f * (float)Math.Sin(rotation));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun0, 20, velocity.X, velocity.Y, 1.0f), new Vector2(position.X, position.Y - CollisionBoundingRectangle.Height));
        }

        /// <summary>
        /// Updates the SwarmEasy enemy.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Enemies off screen neither move, count down their attack, nor run the base update.
            if (IsOnScreen())
            {
                swarm(gameTime);
                // A new cooldown between 2 and just under 5 seconds is picked after each shot.
                if ((attackTimer -= elapsed) <= 0)
                {
                    attackTimer = GameState.Random.Next(2, 5) + (float)GameState.Random.NextDouble();
                    DoAttack();
                }
                base.Update(gameTime);
            }
        }
    }
}
