/*
 * Defines an enemy that, while on screen, flies right until it reaches the midpoint between the
 * player and the visible edge, then drops a bomb every two seconds. When it dies it may leave a
 * bomb pickup.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using BorderWars.Items;

namespace BorderWars.Enemies
{
    class BombEnemy : Enemy
    {
        private const float speed = 512;
        float attackDelay = 2;
        public BombEnemy(Level level, Vector2 position)
            : base(level, position, "BombDropper", 30, 10, 512)
        {
            points = 65;
        }

        public override List<VisualEffectState> DeathEffects()
        {
            List<VisualEffectState> temp = base.DeathEffects();
            // Next(0, 10) returns 0 to 9, so six of the ten values drop a pickup, a 60% chance.
            if (GameState.Random.Next(0, 10) < 6)
                level.CreateItem(new BombPickup(level, position));
            return temp;
        }

        protected override void DoAttack()
        {
            SoundHelper.BombFire.Play();
            level.EnemyFire(ProjectileStates.EnemyBomb, position);
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Counts down to the next bomb and stays between 0 and 2 seconds.
            attackDelay = MathHelper.Clamp(attackDelay - dt, 0, 2);

            if (IsOnScreen())
            {
                // Midpoint test: with the player at X 1000 and the visible edge at 2000, it moves
                // right until X reaches 1500.
                if (position.X < level.Player.Position.X + (level.VisibleEdge - level.Player.Position.X) / 2)
                {
                    position.X += speed * dt;
                }
                else if (attackDelay <= 0)
                {
                    attackDelay = 2;
                    DoAttack();
                }
            }

            base.Update(gameTime);
        }
    }
}
