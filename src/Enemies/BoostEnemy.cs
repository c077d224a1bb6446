/*
 * An enemy that moves and fires only while on screen. It slides left at a growing speed, closes in
 * vertically on the player until level with them, launches a missile every two seconds, and may
 * drop a boost pickup when destroyed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
    class BoostEnemy : Enemy
    {
        private const float speed = 1024f;
        /// <summary>
        /// These speeds change only while the enemy is not level with the player: xSpeed is
        /// multiplied by 1.35 and ySpeed divided by 1.2, each clamped to 64–1024. The first such
        /// frame takes xSpeed from 1 to 64 and ySpeed from 1024 to about 853.
        /// </summary>
        private float xSpeed = 1f, ySpeed = 1024f;
        private float attackDelay = 2.0f;

        public BoostEnemy(Level level, Vector2 position)
            : base(level, position, "BoostDropper", 40, 10f, speed)
        {
            collisionDamage = 30;
            points = 100;
        }

        public override System.Collections.Generic.List<VisualEffectState> DeathEffects()
        {
            var p = base.DeathEffects();

            // Next(0, 10) yields 0–9, and values 0–5 drop a pickup, a 6 in 10 chance.
            if (GameState.Random.Next(0, 10) < 6)
            {
                level.CreateItem(new Items.BoostPickup(level, position));
            }

            return p;
        }

        protected override void DoAttack()
        {
            level.EnemyFire(ProjectileStates.EnemyMissile, position);
        }

        public override void Update(GameTime gameTime)
        {
            var seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            attackDelay = MathHelper.Clamp(attackDelay - seconds, 0, 2f);
            if (IsOnScreen())
            {
                position.X -= xSpeed * seconds;
                if (!levelWithPlayer())
                {
                    position.Y += Math.Sign(level.Player.Position.Y - position.Y) * ySpeed * seconds;
                    xSpeed = MathHelper.Clamp(xSpeed * 1.35f, 64f, speed);
                    ySpeed = MathHelper.Clamp(ySpeed / 1.2f, 64f, speed);
                }
                if (attackDelay <= 0)
                {
                    attackDelay = 2.0f;
                    DoAttack();
                }
            }

            base.Update(gameTime);
        }
    }
}
