/*
 * Defines a swarming enemy that fires EnemyGun1 projectiles at random intervals, opposite its
 * rotation. Off screen, none of the swarm step, the attack timer or base.Update runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace BorderWars.Enemies
{
    class SwarmMediumEnemy : Enemy
    {
        /// <summary>
        /// Next(2, 4) gives 2 or 3, plus NextDouble's [0, 1), so the first shot comes after 2 to
        /// just under 4 seconds on screen.
        /// </summary>
        float attackTimer = (float)(GameState.Random.Next(2, 4) + GameState.Random.NextDouble());

        public SwarmMediumEnemy(Level level, Vector2 position)
            : base(level, position, "SwarmMedium", 35, 15, 256)
        {
            points = 25;
            calculateBounds();
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack0.Play();
            // Speed 256 pointing opposite the rotation angle: a rotation of 0 gives (-256, 0),
            // straight left.
            Vector2 velocity = new Vector2((float)(-256 * Math.Cos(rotation)), (float)(-256 * Math.Sin(rotation)));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun1, 20, velocity.X, velocity.Y, 1), new Vector2(position.X, position.Y - CollisionBoundingRectangle.Height));
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (IsOnScreen())
            {
                swarm(gameTime);
                if ((attackTimer -= dt) <= 0)
                {
                    // Later shots: Next(2, 5) gives 2 to 4 plus a fraction, so 2 to just under 5
                    // seconds.
                    attackTimer = (float)(GameState.Random.Next(2, 5) + GameState.Random.NextDouble());
                    DoAttack();
                }
                base.Update(gameTime);
            }

            
        }
    }
}
