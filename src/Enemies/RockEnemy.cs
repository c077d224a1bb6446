/*
 * A tumbling rock that spins at a random rate of up to one turn per second and deals 10 collision
 * damage.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
    class RockEnemy : Enemy
    {
        float rotationSpeed;

        public RockEnemy(Level level, Vector2 position)
            : base(level, position, "Rock", 25, 0, 0)
        {
            this.collisionDamage = 10;
            this.points = 10;

            rotationSpeed = (float)(GameState.Random.NextDouble() * Math.PI * 2);
        }

        public override void Update(GameTime gameTime)
        {

            this.rotation += (rotationSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds);

            // Wrapping once per frame keeps rotation in [0, 2π), as long as a single frame adds
            // less than a full turn.
            if (rotation >= Math.PI * 2)
            {
                rotation -= (float)(Math.PI * 2);
            }

            base.Update(gameTime);
        }
    }
}
