/*
 * A weaker, lower-scoring bouncing enemy. It moves with the same per-frame sine bob as the basic
 * one and fires every two seconds, playing a sound with each shot.
 */
using Microsoft.Xna.Framework;

namespace BorderWars.Enemies
{
    internal class BouncingEasyEnemy : Enemy
    {
        private float bounce = 0;
        private float attackDelay = ATTACK_DELAY;
        private const float ATTACK_DELAY = 2;

        public BouncingEasyEnemy(Level level, Vector2 position) : 
            base(level, position,"BouncingEasy", 40, 10, 512)
        { 
            points = 35;
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack1.Play();
            level.EnemyFire(ProjectileStates.EnemyGun0, position);
        }
        public override void Update(GameTime gameTime)
        {
            double sin = (gameTime.TotalGameTime.TotalSeconds * 1.5) + (Position.X * -0.75f);
            // The phase depends on X, so enemies at different horizontal positions bob out of
            // step. The amplitude is 3% of the collision height.
            bounce = ((float)System.Math.Sin(sin)) * 0.03f * CollisionBoundingRectangle.Height;
            position.Y += bounce;

            attackDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (attackDelay <= 0)
            {
                DoAttack();
                attackDelay = ATTACK_DELAY;
            }

            base.Update(gameTime);
        }
    }
}
