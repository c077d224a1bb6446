using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BorderWars
{
    public class TextureString
    {
        #region Properties
        private Texture2D[] textures;
        public Texture2D[] Textures
        {
            get { return textures; }
        }

        private string text;
        public string Text
        {
            get { return text; }
        }

        public int Length
        {
            get { return text.Length; }
        }
        #endregion

        #region Constructors
        public TextureString(string text, Texture2D[] textures)
        {
            this.text = text;
            this.textures = textures;
        }
        #endregion

        #region String Manipulation
        public int[] GetLineBreaks(float width, float scale)
        {
            List<int> breaks = new List<int>();
            // Estimates characters per line from the first texture's width, assuming a glyph is
            // about 0.6 of it wide; clamped so the index stays inside the text.
            int tw = (int)MathHelper.Clamp((float)width / (textures[0].Width * scale * 0.6f), 0, text.Length-1);
            int str = text.LastIndexOf(" ", tw, tw);

            // When the whole text fits on one line, the only break is the last character.
            if (tw == text.Length-1)
                return new int[] { tw };

            // A first line with no space in it breaks at its last character that fits.
            breaks.Add(str >= 0 ? str : tw);
            while (tw < text.Length)
            {
                // Each next line starts from the previous break and advances one line's worth of
                // characters, capped at the text length.
                tw = (int)MathHelper.Clamp((float)breaks[breaks.Count - 1] + (int)width/((float)textures[0].Width * scale * 0.6f), 0, text.Length );

                str = text.LastIndexOf(" ", tw, tw - breaks[breaks.Count-1]);
                if (str < 0)
                    str = tw;
                
                // A break is recorded where the line did not run to the end of the text: at its
                // last space, or at its last character when it has no space.
                if (tw != text.Length)
                {
                    breaks.Add(str);
                }
            }
            return breaks.ToArray();
        }
        #endregion
    }
}
