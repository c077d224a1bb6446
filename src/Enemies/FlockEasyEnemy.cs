/*
 * A flock enemy that acts only while on screen. Each frame it either follows a leader returned by
 * getLeader or swarms on its own, then counts down toward its next shot, and ends with
 * enemyUpdate. followDelay stops it from joining a leader again for three seconds after it loses
 * the one it was following. Each shot is fired along the enemy's rotation using the EnemyGun0
 * projectile texture.
 */
using System;
using Microsoft.Xna.Framework;

namespace BorderWars.Enemies
{
    public class FlockEasyEnemy : FlockEnemy
    {
        private const float speed = 512f;
        private float followDelay;

        private float attackDelay = 3.0f;

        public FlockEasyEnemy(Level level, Vector2 position)
            : base(level, position, "FlockEnemy", 15, 10.0f, 192f)
        {
            this.points = 65;
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack2.Play();
            
            // The X term is negated, so rotation 0 fires left at 256 per second. Rotation π/2
            // gives roughly (0, 256).
            Vector2 velocity = new Vector2(-256.0f * (float)Math.Cos(this.rotation), 256.0f * (float)Math.Sin(this.rotation));

            // The shot spawns one collision-box height above the enemy's position, that is, at a
            // smaller Y.
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun0, 20, velocity.X, velocity.Y, 1f), new Vector2(this.position.X, this.position.Y - this.CollisionBoundingRectangle.Height));
        }

        public override void Update(GameTime gameTime)
        {
            if (this.IsOnScreen())
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                FlockEnemy leader;
                // The timer only counts down while it is positive, so it rests at or just below
                // zero once it runs out.
                if (followDelay > 0.0f)
                    followDelay -= elapsed;
                if ((leader = getLeader()) != null && followDelay <= 0.0f)
                {
                    //move to the end of the swarm
                    this.currentlyFollowing = leader;
                    // A follower lower on screen than its leader heads for the leader's bottom
                    // follower slot; otherwise it heads for the top slot.
                    if (this.position.Y > leader.Position.Y)
                        this.moveToward(gameTime, leader.BottomFollowerPosition);
                    else
                        this.moveToward(gameTime, leader.TopFollowerPosition);

                }
                else
                {
                    // The cooldown starts only when a leader that was being followed is lost. An
                    // enemy that was already swarming does not restart it.
                    if (this.currentlyFollowing != null)
                    {
                        this.followDelay = 3.0f;
                    }
                    this.currentlyFollowing = null;
                    swarm(gameTime);
                }
                // This timer advances only while the enemy is on screen. At 60 frames per second
                // each frame subtracts about 0.0167, so a shot comes about 180 frames after each
                // reset.
                this.attackDelay = this.attackDelay - elapsed;
                if (this.attackDelay <= 0.0f)
                {
                    this.attackDelay = 3.0f;
                    this.DoAttack();
                }
                enemyUpdate(gameTime);
            }
            
        }
    }
}
