/*
 * An enemy that only acts while on screen. It drifts left at its base speed and zigzags up or down
 * at 128 per second, flipping direction at random. It fires its gun on a countdown.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
    class ChargingEasyEnemy : Enemy
    {
        float attackDelay = 1.3f;
        bool yDirection = true;

        public ChargingEasyEnemy(Level level, Vector2 position)
            : base(level, position, "ChargingEasy", 15, 10, 512f)
        {
            points = 50;
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack2.Play();
            level.EnemyFire(ProjectileStates.EnemyGun0, position);
        }

        public override void Update(GameTime gameTime)
        {
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // The delay drops here and again below, so on screen it falls by two frame times per
            // frame and the 1.3 reset fires about every 0.65 s. Off screen it bottoms out at 0, so
            // the enemy fires on its first frame back.
            attackDelay = MathHelper.Clamp(attackDelay - timeDelta, 0f, 2f);

            if (IsOnScreen())
            {
                position.X -= Speed * timeDelta;
                // A true yDirection gives 1 - 2 = -1 and false gives +1. Each frame has a 1 in 50
                // chance of flipping it.
                position.Y += 128 * timeDelta * ((1 + Convert.ToInt16(yDirection) * -2));

                if (GameState.Random.Next(50) == 1)
                    yDirection = !yDirection;

                if ((attackDelay -= timeDelta) <= 0f)
                {
                    attackDelay = 1.3f;
                    DoAttack();
                }
            }

            base.Update(gameTime);
        }
    }
}
