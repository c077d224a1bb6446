/*
 * A bundle of drawing parameters for an effect: texture, seconds per frame, scale, source
 * rectangle, origin, rotation, frame count and velocity, all fixed once it is constructed. Each
 * constructor forwards to initialize and fills the values it does not take with sentinels: a
 * rectangle of (-1, -1, 0, 0), an origin of (-1, -1), a frame count of -1, or a scale of (-1, -1)
 * in the rectangle-only overload. The overload with a rectangle and an origin fixes the scale at
 * 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    /// <summary>
    /// used to create visual effects, so you don't have to create new classes for each
    /// new effect you want to do, all you have to do is create a new VisualEffectState
    /// constructor takes in texture, frames,
    /// </summary>
    public class VisualEffectState
    {
        private Texture2D texture;
        public Texture2D Texture
        {
            get { return texture; }
        }

        private float frameTime;
        public float FrameTime
        {
            get { return frameTime; }
        }

        private Vector2 scale;
        public Vector2 Scale
        {
            get { return scale; }
        }

        /// <summary>
        /// (-1, -1, 0, 0) means no source rectangle was given.
        /// </summary>
        private Rectangle rectangle;
        public Rectangle Rectangle
        {
            get { return rectangle; }
        }

        /// <summary>
        /// (-1, -1) means no explicit origin was given.
        /// </summary>
        private Vector2 origin;
        public Vector2 Origin
        {
            get { return origin; }
        }

        private float rotation;
        public float Rotation
        {
            get { return rotation; }
        }

        /// <summary>
        /// -1 means the frame count was not given.
        /// </summary>
        private int frames;
        public int Frames
        {
            get { return frames; }
        }

        private Vector2 velocity;
        public Vector2 Velocity
        {
            get { return velocity; }
        }

        public VisualEffectState(Texture2D texture, float frameTime, float scale, float rotation, Vector2 velocity)
        {
            // A single float becomes a uniform scale: 1.5 gives (1.5, 1.5).
            this.initialize(texture, frameTime, new Rectangle(-1, -1, 0, 0), new Vector2(scale), new Vector2(-1.0f, -1.0f), rotation, -1, velocity);
        }

        public VisualEffectState(Texture2D texture, float frameTime, Vector2 scale, float rotation, Vector2 velocity)
        {
            this.initialize(texture, frameTime, new Rectangle(-1, -1, 0, 0), scale, new Vector2(-1.0f, -1.0f), rotation, -1, velocity);
        }

        public VisualEffectState(Texture2D texture, float frameTime, Vector2 scale, float rotation, int frames, Vector2 velocity)
        {
            this.initialize(texture, frameTime, new Rectangle(-1, -1, 0, 0), scale, new Vector2(-1.0f, -1.0f), rotation, frames, velocity);
        }

        public VisualEffectState(Texture2D texture, float frameTime, Rectangle rect, Vector2 origin, float rotation, int frames, Vector2 velocity)
        {
            // When a rectangle and an origin are given, the scale is fixed at (1, 1).
            this.initialize(texture, frameTime, rect, new Vector2(1.0f), origin, rotation, frames, velocity);
        }

        public VisualEffectState(Texture2D texture, float frameTime, Rectangle rect, float rotation, int frames, Vector2 velocity)
        {
            // This overload stores scale (-1, -1), the same sentinel form as the origin, instead
            // of a usable scale.
            this.initialize(texture, frameTime, rect, new Vector2(-1.0f, -1.0f), new Vector2(-1.0f), rotation, frames, velocity);
        }

        //dummy function to aid readability
        private void initialize(Texture2D texture, float frameTime, Rectangle rect, Vector2 scale, Vector2 origin, float rotation, int frames, Vector2 velocity)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.rectangle = rect;
            this.scale = scale;
            this.origin = origin;
            this.rotation = rotation;
            this.frames = frames;
            this.velocity = velocity;
        }
    }
}
