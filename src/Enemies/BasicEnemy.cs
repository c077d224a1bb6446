/*
 * An enemy that bobs up and down on a sine wave and fires a straight shot every two seconds. It
 * sometimes leaves a health pickup when it dies.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
    internal class BasicEnemy : Enemy
    {
        private float bounce = 0;
        private float attackDelay = ATTACK_DELAY;
        private const float ATTACK_DELAY = 2;

        public BasicEnemy(Level level, Vector2 position) : 
            base(level, position,"BasicEnemy", 100, 10, 512)
        { 
            points = 50;
        }

        public override List<VisualEffectState> DeathEffects()
        {
            // Next(0, 10) returns 0 to 9, and only 0 and 1 pass, so a pickup drops on about 20% of
            // deaths.
            if ((GameState.Random.Next(0, 10)) < 2)
            {
                level.CreateItem(new Items.HealthPickup(level, position));
            }
            return base.DeathEffects();
        }

        protected override void DoAttack()
        {
            level.EnemyFire(ProjectileStates.EnemyGun0, position);
        }
        public override void Update(GameTime gameTime)
        {
            double sin = (gameTime.TotalGameTime.TotalSeconds * 1.5) + (Position.X * -0.75f);
            bounce = ((float)System.Math.Sin(sin)) * 0.03f * CollisionBoundingRectangle.Height;
            // The offset is added to Y on every frame rather than assigned. The sine value itself
            // is a per-frame step, not an absolute height.
            position.Y += bounce;

            attackDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (attackDelay <= 0)
            {
                DoAttack();
                // The delay resets to a full 2 s, and any overshoot is discarded. At 60 frames per
                // second it fires on about the 120th frame.
                attackDelay = ATTACK_DELAY;
            }

            base.Update(gameTime);
        }
    }
}
