/*
 * Describes an animation laid out as a horizontal strip of frames: the texture, the seconds each
 * frame shows, whether playback loops, and how many frames the strip holds. The width of one frame
 * is the texture width divided by the frame count, and its height is the full texture height, so
 * every frame is taken to be the same size and placed side by side.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    public class Animation
    {
        private Texture2D texture;
        private float frameTime;
        private bool isLooping;
        protected int frames;

        public Texture2D Texture
        {
            get { return texture; }
        }

        public float FrameTime
        {
            get { return frameTime; }
        }

        public bool IsLooping
        {
            get { return isLooping; }
            set { isLooping = value; }
        }

        public int FrameCount  
        {
            get { return frames; }
            set { frames = value; }
        }
        
        public int FrameWidth
        {
            get 
            { 
                // Non-positive counts report a width of 0 instead of dividing. A null texture
                // leaves frames at 0, and FrameCount can be set to any value. Example: a strip 256
                // wide with 4 frames gives 64.
                if(frames > 0)
                    return Texture.Width / frames;
                return 0;
            }
        }
        
        public int FrameHeight 
        { 
            get { return Texture.Height; } 
        }      

        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            // Assumes square frames laid side by side, so a 256x64 strip gives 4 frames; a texture
            // taller than wide is one frame.
            if(texture != null)
                frames = System.Math.Max(1, texture.Width / texture.Height);
            else
                frames = 0;
        }

        /// <summary>
        /// Takes an explicit frame count instead of deriving it, for strips whose frames are not
        /// square.
        /// </summary>
        public Animation(Texture2D texture, float frameTime, bool isLooping, int frames)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
            this.frames = frames;
        }
    }
}
