#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BorderWars.Enemies
{
    /// <summary>
    /// The standard, easiest movement pattern for enemies.
    /// </summary>
    public class FlockHardEnemy : FlockEnemy
    {
        /// <summary>
        /// Basic sliding speed.
        /// </summary>
        private const float speed = 512;

        // Delay before following a leader again.
        private float followDelay = 0.0f;

        /// <summary>
        /// Fires every 1.5 seconds instead of the base class's 4.
        /// </summary>
        private float attackDelay = 1.5f;

        /// <summary>
        /// Constructs the enemy with the basic parameters.
        /// </summary>
        /// <param name="level">Level containing this enemy.</param>
        /// <param name="position">Starting position on screen.</param>
        public FlockHardEnemy(Level level, Vector2 position)
            : base(level, position, "FlockHard", 30, 50, 128.0f)
        {
            points = 65;
        }

        /// <summary>
        /// Performs an attack given the currently running state.
        /// </summary>
        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack2.Play();
            Vector2 velocity = new Vector2(-256.0f * (float)Math.Cos(rotation), 256.0f * (float)Math.Sin(rotation));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun2, 20, velocity.X, velocity.Y, 1.0f), new Vector2(position.X, position.Y - CollisionBoundingRectangle.Height));
        }

        /// <summary>
        /// Draws the flock enemy.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Updates the enemy.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        public override void Update(GameTime gameTime)
        {
            // This repeats FlockEnemy.Update with its own fields, so it ends in Enemy.Update, not
            // in FlockEnemy.Update, which would run the flocking and attack a second time.
            if (IsOnScreen())
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                FlockEnemy leader;
                if (followDelay > 0)
                    followDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Uses this class's followDelay; FlockEnemy keeps its own private one.
                if ((leader = getLeader()) != null && followDelay <= 0.0f)
                {
                    currentlyFollowing = leader;
                    if (position.Y > leader.Position.Y)
                        moveToward(gameTime, leader.BottomFollowerPosition);
                    else
                        moveToward(gameTime, leader.TopFollowerPosition);
                }
                else
                {
                    if (currentlyFollowing != null)
                        followDelay = 3.0f;
                    currentlyFollowing = null;
                    swarm(gameTime);
                }
                if ((attackDelay -= elapsed) <= 0)
                {
                    attackDelay = 1.5f;
                    DoAttack();
                }

                enemyUpdate(gameTime);
            }
        }
    }
}
