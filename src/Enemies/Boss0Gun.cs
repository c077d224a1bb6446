/*
 * A boss turret that sweeps its barrel back and forth between -π/4 and π/4. It fires each time the
 * angle passes the next π/8 mark, so a full upward or downward sweep takes one second and gives
 * four shots. It keeps its own direction and target angle, and it runs only the collision timer,
 * not the base update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
    internal class Boss0Gun : Enemy
    {
        float angle = BOTTOM_ANGLE;
        float nextAngle = 0;
        bool goingUp = false;

        const float BOTTOM_ANGLE = (float)(-System.Math.PI / 4);
        const float TOP_ANGLE = (float)(System.Math.PI / 4);
        

        public Boss0Gun(Level level, Vector2 position) :
            base(level, position, "Boss0Gun", int.MaxValue, 10, 512)
        {
            scale = 0.5f;
            calculateBounds();
            points = 50;
            attackLocalBounds = new Rectangle(0, 0, 0, 0);
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack3.Play();
            // At angle 0 the pair is (-256, 0). At π/4 it is about (-181, -45), so the horizontal
            // part dominates across the whole sweep.
            Vector2 pos = new Vector2(-256 * (float)System.Math.Cos(angle), -64 * (float)System.Math.Sin(angle));

            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 10, pos.X, pos.Y, 1f), CollisionBoundingRectangle.GetRotatedLeftCenter(angle));
        }
        public override void Update(GameTime gameTime)
        {
            countDownCollisionTimer(gameTime);

            // This is assigned before the angle changes below, so each drawn frame shows the angle
            // reached on the previous update.
            rotation = angle;

            if (goingUp)
            {
                // The angle moves at π/2 rad/s and can overshoot a mark by one frame's step before
                // the check fires.
                angle += (float)(gameTime.ElapsedGameTime.TotalSeconds)*((float)(System.Math.PI / 4)) * 2;
                if (angle >= nextAngle)
                {
                    DoAttack();
                    if (nextAngle >= TOP_ANGLE)
                    {
                        // The turret reverses after firing at the top mark, and the first downward
                        // target is π/8.
                        goingUp = !goingUp;
                        nextAngle = (float)(System.Math.PI / 8);
                    }
                    else
                        nextAngle += (float)(System.Math.PI / 8);
                }
            }
            else
            {
                angle -= (float)(gameTime.ElapsedGameTime.TotalSeconds)*((float)(System.Math.PI / 4)) * 2;
                if (angle <= nextAngle)
                {
                    DoAttack();
                    if (nextAngle <= BOTTOM_ANGLE)
                    {
                        goingUp = !goingUp;
                        // The turret reverses at the bottom, and the first upward target is -π/8.
                        nextAngle = -(float)(System.Math.PI / 8);
                    }
                    else
                        nextAngle -= (float)(System.Math.PI / 8);
                }
            }
        }
    }
}
