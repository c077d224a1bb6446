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
    public class FlockEnemy : Enemy
    {
        /// <summary>
        /// Basic sliding speed.
        /// </summary>
        private const float speed = 512;

        // The particular leader to follow.
        protected FlockEnemy currentlyFollowing;

        /// <summary>
        /// Constructs the enemy with the basic parameters.
        /// </summary>
        /// <param name="level">Level containing this enemy.</param>
        /// <param name="position">Starting position on screen.</param>
        public FlockEnemy(Level level, Vector2 position, string spriteSet, int hp, float damage, float speed)
            : base(level, position, spriteSet, hp, damage, speed)
        {
        }

        /// <summary>
        /// Executes an attack on the user.
        /// </summary>
        protected override void DoAttack()
        {
            // Y uses +Sin, the opposite sign from SwarmEasyEnemy's shot.
            Vector2 velocity = new Vector2(-256.0f * (float)Math.Cos(rotation), 256.0f * (float)Math.Sin(rotation));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun0, 20, velocity.X, velocity.Y, 1.0f), new Vector2(position.X, position.Y - CollisionBoundingRectangle.Height));
        }

        /// <summary>
        /// The rectangle above and left of this enemy that will check for a
        /// suitable leader ship.
        /// </summary>
        public Rectangle TopLeaderBox
        {
            get
            {
                Rectangle bounds = CollisionBoundingRectangle;
                // A box one ship to the left and one ship above this enemy's bounds.
                return new Rectangle(bounds.Left - CollisionBoundingRectangle.Width, CollisionBoundingRectangle.Top - CollisionBoundingRectangle.Height, CollisionBoundingRectangle.Width, CollisionBoundingRectangle.Height);
            }
        }


        /// <summary>
        /// The rectangle below and left of this enemy that will check for a
        /// suitable leader ship.
        /// </summary>
        public Rectangle BottomLeaderBox
        {
            get 
            {
                Rectangle bounds = CollisionBoundingRectangle;
                // A box one ship to the left and directly below this enemy's bounds.
                return new Rectangle(bounds.Left - CollisionBoundingRectangle.Width, CollisionBoundingRectangle.Bottom, CollisionBoundingRectangle.Width, CollisionBoundingRectangle.Height); 
            }
        }

        /// <summary>
        /// Gets the position to be placed behind its leader.
        /// </summary>
        public Vector2 TopFollowerPosition
        {
            get
            {
                // One ship width to the right of and one height above the leader.
                return new Vector2(Position.X + CollisionBoundingRectangle.Width, Position.Y - CollisionBoundingRectangle.Height);
            }
        }


        /// <summary>
        /// Gets the position to be placed behind its leader.
        /// </summary>
        public Vector2 BottomFollowerPosition
        {
            get
            {
                return new Vector2(Position.X + CollisionBoundingRectangle.Width, Position.Y + CollisionBoundingRectangle.Height);
            }
        }

        /// <summary>
        /// If the leader is not null, then return it!
        /// </summary>
        public FlockEnemy CurrentlyFollowing
        {
            get { return currentlyFollowing; }
        }

        /// <summary>
        /// While above zero, no leader is followed; set to 3 seconds when a follow is lost.
        /// </summary>
        float followDelay = 0.0f;

        /// <summary>
        /// Checks for a suitable leader in the leader boxes and follow it.  Else, don't follow.
        /// </summary>
        protected FlockEnemy getLeader()
        {
            // The level decides what counts as a suitable leader.
            return level.CheckLeader(this);
        }

        /// <summary>
        /// Enemy.Update alone, for the subclasses that run their own flocking and attack.
        /// </summary>
        protected void enemyUpdate(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the flock enemy.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
        }

        private float attackDelay = 4.0f;

        /// <summary>
        /// Updates the enemy.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        public override void Update(GameTime gameTime)
        {
            if (IsOnScreen())
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                FlockEnemy leader;
                // The delay is checked before looking up a leader, so no leader is taken while it
                // runs.
                if (followDelay > 0)
                    followDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if ((leader = getLeader()) != null && followDelay <= 0.0f)
                {
                    currentlyFollowing = leader;
                    // A follower below the leader goes to the slot under it, otherwise to the slot
                    // above.
                    if (position.Y > leader.Position.Y)
                        moveToward(gameTime, leader.BottomFollowerPosition);
                    else
                        moveToward(gameTime, leader.TopFollowerPosition);
                }
                else
                {
                    // The delay starts only when a follow is actually broken, not on every update
                    // without a leader.
                    if (currentlyFollowing != null)
                        followDelay = 3.0f;
                    currentlyFollowing = null;
                    swarm(gameTime);
                }
                // A steady 4-second cycle that only counts while on screen.
                if ((attackDelay -= elapsed) <= 0)
                {
                    attackDelay = 4.0f;
                    DoAttack();
                }
                
                base.Update(gameTime);
            }
        }
    }
}
