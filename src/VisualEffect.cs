using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BorderWars
{
    /// <summary>
    /// An animating visual effect that might be used to create explosions or other events.
    /// </summary>
    class VisualEffect
    {
        // Level parent.
        Level level;

        // X and Y of this effect.
        Vector2 position;

        // State of use (inactive/active) toggling.
        protected bool isActive = false;

        // The set for the sprite.
        protected string spriteSet;

        // Scale for all sprites in this set.
        protected Vector2 scale;

        // The rectangle of spritespace to print, if any.
        protected Rectangle rectangle;

        // Rotation of sprite, if any.
        protected float rotation = 0.0f;

        // Origin (default middle).
        protected Vector2 origin;

        // Sprite representation on screen.
        protected AnimationPlayer sprite;

        // Animation data for sprite.
        protected Animation animation;

        // X and Y speed for sprite, if any.
        protected Vector2 velocity;

        /// <summary>
        /// Getter for level representation.
        /// </summary>
        public Level Level { get { return level; } }

        /// <summary>
        /// Getter for positioning indicator.
        /// </summary>
        public Vector2 Position { get { return position; } }

        /// <summary>
        /// Getter or setter for active state of sprite.
        /// </summary>
        public bool IsActive { get { return isActive; } set { isActive = value; } }

        public VisualEffect(Level level)
        {
            this.level = level;
            // A new effect is idle until Activate is called.
            this.isActive = false;
        }

        /// <summary>
        /// Activates the visual effect on screen.
        /// </summary>
        /// <param name="state">The data set for the sprite.</param>
        /// <param name="position">The position to display at.</param>
        public void Activate(VisualEffectState state, Vector2 position)
        {
            origin = state.Origin;
            isActive = true;
            rotation = state.Rotation;
            scale = state.Scale;
            rectangle = state.Rectangle;
            if (state.Frames > 0)
                animation = new Animation(state.Texture, state.FrameTime, false, state.Frames);
            else
                animation = new Animation(state.Texture, state.FrameTime, false);
            // sprite is used as it stands; it is never set in this class.
            sprite.PlayAnimation(animation);
            this.position = position;
            velocity = state.Velocity;
        }

        /// <summary>
        /// Updates the visual effect.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        public void Update(GameTime gameTime)
        {
            // The velocity is added once per update, not scaled by time, so speed depends on frame
            // rate.
            position = position + velocity;
        }

        /// <summary>
        /// Redraws the effect every frame.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        /// <param name="spriteBatch">The SpriteBatch to redraw it in.</param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // A given rectangle (not the (-1,-1,0,0) marker of none) overrides the scale.
            if (rectangle != new Rectangle(-1, -1, 0, 0))
            {
                // A 48-pixel rectangle over a 32-pixel frame gives a scale of 1.5.
                scale = new Vector2((float)rectangle.Width / sprite.Animation.FrameWidth, (float)rectangle.Height / sprite.Animation.FrameHeight);
            }
            sprite.Draw(gameTime, spriteBatch, position, origin, SpriteEffects.None, Color.White, rotation, scale);
            // The animation does not loop, so the effect turns itself off after its last frame.
            if (!sprite.IsPlaying)
            {
                isActive = false;
            }
        }
    }
}
