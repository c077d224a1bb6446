/*
 * A flock enemy that updates only while on screen. Each frame it either moves toward a slot behind
 * a leader returned by getLeader or swarms freely, then runs a 2.5-second fire timer, and finishes
 * with enemyUpdate. After it loses a leader it was following, followDelay keeps it swarming for
 * three seconds. Its shots use the EnemyGun1 projectile texture and are aimed along its rotation.
 */
using System;
using Microsoft.Xna.Framework;

namespace BorderWars.Enemies
{
    public class FlockMediumEnemy : FlockEnemy
    {
        private const float speed = 512f;
        private float followDelay;

        private float attackDelay = 2.5f;

        public FlockMediumEnemy(Level level, Vector2 position)
            : base(level, position, "FlockMedium", 20, 20.0f, 128f)
        {
            this.points = 65;
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack2.Play();
            
            // Negating the cosine term makes rotation 0 fire left at 256 per second. Rotation π/2
            // gives about (0, 256).
            Vector2 velocity = new Vector2(-256.0f * (float)Math.Cos(this.rotation), 256.0f * (float)Math.Sin(this.rotation));

            // The projectile appears one collision-box height above the enemy's position.
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun1, 20, velocity.X, velocity.Y, 1f), new Vector2(this.position.X, this.position.Y - this.CollisionBoundingRectangle.Height));
        }

        public override void Update(GameTime gameTime)
        {
            if (this.IsOnScreen())
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                FlockEnemy leader;
                // Counts down only while positive, so the timer settles at or just below zero.
                if (followDelay > 0.0f)
                    followDelay -= elapsed;
                if ((leader = getLeader()) != null && followDelay <= 0.0f)
                {
                    //move to the end of the swarm
                    this.currentlyFollowing = leader;
                    // Being lower on screen than the leader picks the bottom follower slot;
                    // otherwise the top slot.
                    if (this.position.Y > leader.Position.Y)
                        this.moveToward(gameTime, leader.BottomFollowerPosition);
                    else
                        this.moveToward(gameTime, leader.TopFollowerPosition);

                }
                else
                {
                    // Only losing a leader that was actually being followed restarts the
                    // three-second cooldown.
                    if (this.currentlyFollowing != null)
                    {
                        this.followDelay = 3.0f;
                    }
                    this.currentlyFollowing = null;
                    swarm(gameTime);
                }
                // This timer runs only while the enemy is on screen. At 60 frames per second, 2.5
                // seconds is about 150 frames between shots.
                this.attackDelay = this.attackDelay - elapsed;
                if (this.attackDelay <= 0.0f)
                {
                    this.attackDelay = 2.5f;
                    this.DoAttack();
                }
                enemyUpdate(gameTime);
            }
            
        }
    }
}
