using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace BorderWars
{
    public struct AnimationPlayer
    {
        // The animation being played.
        Animation animation;

        // The current frame of the animation.
        int frameIndex;

        // The amount of time in seconds that the current frame has been shown for.
        float time;

        public Animation Animation
        {
            get { return animation; }
        }


        public int FrameIndex
        {
            get { return frameIndex; }
            set { frameIndex = value; }
        }


        /// <summary>
        /// Gets the origin of the current animation frame.
        /// </summary>
        public Vector2 Origin
        {
            get { return new Vector2(Animation.FrameWidth / 2.0f, Animation.FrameHeight / 2.0f); }
        }


        /// <summary>
        /// Gets whether the animation is still running.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                if (animation == null)
                    return false;

                // Stops only on the last frame of a non-looping animation once its time passes
                // FrameTime.
                return !(time > animation.FrameTime) || frameIndex != animation.FrameCount - 1 || animation.IsLooping;
            }
        }


        /// <summary>
        /// Begins or continues playback of an animation.
        /// </summary>
        public void PlayAnimation(Animation animation)
        {
            // If this animation is already running, do not restart it.
            if (Animation == animation)
                return;

            // Start the new animation.
            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;
        }


        /// <summary>
        /// Draws the current frame of this animation.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects)
        {
            Draw(gameTime, spriteBatch, position, spriteEffects, Color.White, 0.0f, 1.0f);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, Color color, float rotation, float scale)
        {
            Draw(gameTime, spriteBatch, position, new Vector2(-1, -1), spriteEffects, color, rotation, new Vector2(scale));
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Vector2 origin, SpriteEffects spriteEffects, Color color, float rotation, Vector2 scale)
        {
            if (animation == null)
                return;

            // Process passing time.
            // A non-looping animation stops on its last frame, so its time runs on there.
            while(time > Animation.FrameTime && (Animation.IsLooping || frameIndex < animation.FrameCount - 1))
            {
                // A frame time of zero shows each frame for one draw.
                time = Animation.FrameTime > 0 ? time - Animation.FrameTime : 0;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                {
                    frameIndex = (frameIndex + 1) % animation.FrameCount;
                }
                else
                {
                    // Non-looping animations hold on their last frame instead of wrapping round.
                    frameIndex = Math.Min(frameIndex + 1, animation.FrameCount - 1);
                }

            }

            time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Calculate the source rectangle of the current frame.
            Rectangle source = new Rectangle(FrameIndex * Animation.FrameWidth, 0, Animation.FrameWidth, Animation.FrameHeight);

            // Draw the current frame.
            // with invalid origins we default to automatically origining.
            if (origin.X == -1 && origin.Y == -1)
                origin = Origin;

            spriteBatch.Draw(Animation.Texture, position, source, color, rotation, origin, scale, spriteEffects, 0.0f);

        }
    }
}
