/*
 * An enemy that works as a gate: it opens while the boss's horizontal span overlaps its own and
 * closes otherwise. Each Update resizes the collision and attack boxes to match the current frame,
 * so the solid part shrinks as the gate opens and grows as it closes. It deals no contact damage.
 * When it dies it destroys every breakable tile in its tile column, which clears the path that
 * column blocked.
 */
#region Using Statements
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace BorderWars.Enemies
{
    class DeathGatewayEnemy : Enemy
    {
        Animation opening, closing;

        Point tilePosition;

        /// <summary>
        /// The sprite position is shifted by (16, 12) from the given position, while x and y are
        /// kept as tile coordinates for clearing the column on death.
        /// </summary>
        public DeathGatewayEnemy(Level level, Vector2 position, int x, int y)
            : base(level, position + new Vector2(16f, 12f), "GatewayEnemy", int.MaxValue, 0, 0)
        {
            opening = new Animation(GameState.Content.Load<Texture2D>("Sprites/GatewayEnemy/Open"), 0.1f, false, 5);
            closing = new Animation(GameState.Content.Load<Texture2D>("Sprites/GatewayEnemy/Close"), 0.1f, false, 5);
            // Starts on the closing animation so the sprite has an animation before the first
            // Update chooses one.
            runAnimation = closing;

            collisionDamage = 0;
            points = 35;

            tilePosition = new Point(x, y);
        }

        public override List<VisualEffectState> DeathEffects()
        {
            // clear tiles
            for (int j = 0; j < level.Tiles.GetLength(1); j++)
            {
                // Walks every row j of column tilePosition.X; only Breakable tiles are hit, with
                // int.MaxValue damage.
                if (level.GetCollision(tilePosition.X, j) == TileCollision.Breakable)
                    Tile.InflictDamage(int.MaxValue, tilePosition.X, j);
            }

            return base.DeathEffects();
        }

        public override void Update(GameTime gameTime)
        {
            int height;
            // True when the boss rectangle overlaps this gate horizontally: the boss's right edge
            // has reached the gate's left edge and the boss's left edge is still left of the
            // gate's right edge.
            if (level.Boss.CollisionBoundingRectangle.Right >= CollisionBoundingRectangle.Left && level.Boss.CollisionBoundingRectangle.Left < CollisionBoundingRectangle.Right)
            {
                // Each opening frame takes 27 pixels off the top of the solid box; for a frame
                // height of 135, frame 2 gives height 81 with the box starting 54 pixels down.
                height = opening.FrameHeight - sprite.FrameIndex * 27;
                collisionLocalBounds = new Rectangle(0, opening.FrameHeight - height, opening.FrameWidth, height);
                // The attack box is a 20-pixel strip along the top edge of the remaining collision
                // box.
                attackLocalBounds = new Rectangle(0, opening.FrameHeight - height, opening.FrameWidth, 20);
                sprite.PlayAnimation(opening);
            }
            else
            {
                // Closing counts the same steps in reverse: with 5 frames, frame 0 gives height
                // FrameHeight - 108 and frame 4 gives the full height.
                height = closing.FrameHeight - (closing.FrameCount - 1 - sprite.FrameIndex) * 27;
                collisionLocalBounds = new Rectangle(0, closing.FrameHeight - height, closing.FrameWidth, height);
                attackLocalBounds = new Rectangle(0, closing.FrameHeight - height, closing.FrameWidth, 20);
                sprite.PlayAnimation(closing);
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Drawn with a gray tint at the sprite position.
            sprite.Draw(gameTime, spriteBatch, position, SpriteEffects.None, Color.Gray, 0, 1f);
        }
        
    }
}
