/*
 * Draws one parallax background layer from a row of equally wide textures that repeat end to end.
 * The row is shifted by the camera position times the layer's scroll rate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    class Layer
    {
        public Texture2D[] Textures
        {
            get;
            private set;
        }

        public float ScrollRate
        {
            get;
            private set;
        }

        public Layer(ContentManager content, string basePath, int segments, float scrollRate)
        {
            Textures = new Texture2D[segments];
            for (int i = 0; i < segments; i++)
            {
                // Segments load as basePath_0 through basePath_{segments-1}.
                Textures[i] = content.Load<Texture2D>(basePath + "_" + i);
            }

            ScrollRate = scrollRate;
        }

        public void Draw(SpriteBatch spriteBatch, float cameraPosition)
        {
            if (Textures.Length == 0)
            {
                return;
            }
            int segmentWidth = Textures[0].Width;
            float x = cameraPosition * ScrollRate;
            // Three neighbouring segments are drawn, wrapping past the last. With width 800, 3
            // segments, camera 2000 and rate 0.5, x is 1000 and x/width is 1.25, so segments 1, 2
            // and 0 are drawn at -200, 600 and 1400. The math expects x to be zero or more and
            // every texture to be as wide as the first.
            int leftSegment = (int)((x / segmentWidth) % Textures.Length);
            int rightSegment = leftSegment < (Textures.Length - 1) ? leftSegment + 1 : 0;
            int rightest = rightSegment < (Textures.Length - 1) ? rightSegment+1 : 0;
            float r = ((x / segmentWidth) - (float)Math.Floor(x / segmentWidth)) * (-segmentWidth);

            spriteBatch.Draw(Textures[leftSegment], new Vector2(r, 0), Color.White);
            spriteBatch.Draw(Textures[rightSegment], new Vector2(r + segmentWidth, 0), Color.White);
            spriteBatch.Draw(Textures[rightest], new Vector2(r + 2 * segmentWidth, 0), Color.White);
        }
    }
}
