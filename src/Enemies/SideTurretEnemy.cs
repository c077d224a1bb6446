/*
 * A TurretEnemy turned 270 degrees (1.5π radians), with its collision and attack boxes rebuilt to
 * fit the turned sprite. Both the shot in DoAttack and the cannon in Draw sit 16 pixels in from
 * the collision box's left edge, at its vertical center. DoAttack passes the inherited aim vector
 * into the shot, and Draw uses the same vector for the cannon's angle.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace BorderWars.Enemies
{
    class SideTurretEnemy : TurretEnemy
    {
        public SideTurretEnemy(Level level, Vector2 position)
            : base(level, position)
        {
            this.rotation = (float)(Math.PI * 1.5);
            // Width and height are swapped on both boxes because the sprite is rotated by 270
            // degrees.
            this.collisionLocalBounds = new Rectangle(16, 0, runAnimation.FrameHeight, runAnimation.FrameWidth);
            this.attackLocalBounds = new Rectangle(16, 0, runAnimation.FrameHeight, runAnimation.FrameWidth);
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack1.Play();
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun2, 20, aim.X, aim.Y, 0.5f), new Vector2(CollisionBoundingRectangle.Left + 16, CollisionBoundingRectangle.Center.Y));
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //Draw the enemy sprite. Quite funky, I know.
            sprite.Draw(gameTime, spriteBatch, new Vector2(CollisionBoundingRectangle.Center.X, CollisionBoundingRectangle.Center.Y), SpriteEffects.None, color, rotation, scale);
            // Dividing by the absolute X keeps the angle within ±90 degrees for either side; aim
            // (-4, 4) gives atan(1), 45 degrees, drawn as -45.
            spriteBatch.Draw(cannon, new Vector2(CollisionBoundingRectangle.Left + 16, CollisionBoundingRectangle.Center.Y), null, Color.White, -(float)Math.Atan(aim.Y / Math.Abs(aim.X)), new Vector2(cannon.Width / 2f, cannon.Height / 2f), 1, SpriteEffects.None, 0);
        }
    }
}
