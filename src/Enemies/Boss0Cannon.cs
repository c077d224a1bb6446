/*
 * A turret that swings its barrel toward the player at a quarter turn per second. Each time three
 * seconds of charge build up, it fires a shell from its rotated left edge. Its tint fades from
 * light blue to orange as the charge builds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
    internal class Boss0Cannon : Enemy
    {
        float charge = 0;
        float angle = (-(float)Math.PI) / 4;
        float maxCharge = 3f;

        public Boss0Cannon(Level level, Vector2 position)
            : base(level, position, "Boss0Cannon", 2147483647, 10, 512f)
        {
            points = 50;
            attackLocalBounds = new Rectangle(0, 0, 0, 0);
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyCannon.Play();

            // The shot travels opposite to (cos, sin) of the angle, with length 1024. At angle 0
            // it is (-1024, 0).
            Vector2 direction = new Vector2(-1024 * (float)Math.Cos(angle), -1024 * (float)Math.Sin(angle));
            Vector2 position = CollisionBoundingRectangle.GetRotatedLeftCenter(angle);

            level.CreateEffect(
                new VisualEffectState(GraphicsHelper.BossCannonFire,
                0.05f, 1f, angle, Vector2.Zero), position);

            level.EnemyFire(new ProjectileState(GraphicsHelper.BossCannon,10, direction.X, direction.Y, 1f), position);
        }

        public override void Update(GameTime gameTime)
        {
            countDownCollisionTimer(gameTime);

            float time = (float)gameTime.ElapsedGameTime.TotalSeconds;

            rotation = angle;

            // Atan gives a heading in (-π/2, π/2) and ignores which side of the turret the player
            // is on. The angle steps toward that heading at π/2 per second, so a 0.016 s frame
            // turns it about 0.025 rad.
            float tangent = (float)Math.Atan((level.Player.Position.Y - position.Y) / (level.Player.Position.X - position.X));

            if (tangent >= angle)
            {
                angle += time * (float)Math.PI / 4 * 2;

            }
            else
            {
                angle -= time * (float)Math.PI / 4 * 2;
            }



            charge += time;

            if (charge >= maxCharge)
            {
                DoAttack();
                // Subtracting keeps the leftover, so a charge of 3.01 fires and carries 0.01 into
                // the next cycle.
                charge -= maxCharge;
            }

            color = Color.Lerp(Color.LightBlue, Color.Orange, (charge / maxCharge));
        }
    }
}
