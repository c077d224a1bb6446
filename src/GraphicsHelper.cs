/*
 * Loads the game's textures into static fields and draws text from per-character glyph textures.
 * LoadContent must run before any draw or measure call, because they all read the alphabet table
 * or the loaded textures. Text is drawn directly with DrawString, or built once into a
 * TextureString and drawn with DrawTextureString, which wraps and justifies it. Width estimates
 * treat every glyph as the width of 'A' or the first glyph, times the shared offset factor. The
 * dialogue methods combine these calls to centre a box, its message and its button prompts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    class GraphicsHelper
    {
        public static Hashtable alphabet; // Hashtable for alphabet images, another solution would be using a resource file (.rs)
        public static Texture2D Dialogue;
        public static Texture2D Box;
        public static Texture2D Border;
        public static Texture2D AButton;
        public static Texture2D BButton;
        public static Texture2D XButton;
        public static Texture2D YButton;
        public static Texture2D LBButton;
        public static Texture2D RBButton;
        public static Texture2D StartButton;
        public static Texture2D LeftTrigger;
        public static Texture2D RightTrigger;
        public static Texture2D Joystick;
        public static Texture2D Pencil;
        public static Texture2D Primitive;
        public static Texture2D DefaultShip;
        public static Texture2D Celebrate;
        public static Texture2D Exit;

        /// <summary>
        /// These are filled in order from notes0 to notes4, so each index matches the asset suffix.
        /// </summary>
        public static Texture2D[] Notes;
        public static Texture2D LooseLeaf;

        // Loaded stuff
        public static Texture2D StarrySky;
        public static Texture2D Star;

        //Items
        public static Texture2D Lock;

        // Projectiles
        public static Texture2D Gun0;
        public static Texture2D Gun1;
        public static Texture2D Gun2;
        public static Texture2D Gun3;
        public static Texture2D ExtraGunBottom;
        public static Texture2D ExtraGunTop;

        // Enemys
        public static Texture2D EnemyGun0;
        public static Texture2D EnemyGun1;
        public static Texture2D EnemyGun2;
        public static Texture2D EnemyGun3;
        public static Texture2D BossCannon;

        public static Texture2D EnemyMissile;
        public static Texture2D EnemyBomb;
        public static Texture2D PlayerMissile;
        public static Texture2D PlayerBomb;

        public static Texture2D Beam;
        public static Texture2D BombExplosion;

        // VFX
        public static Texture2D EnemyExplosion0;
        public static Texture2D EnemyExplosion1;
        public static Texture2D EnemyExplosion2;
        public static Texture2D EnemyExplosion3;
        public static Texture2D BossCannonFire;


        /// <summary>
        /// Used by DrawInfoDialogue in place of the button prompt when the dialogue is disabled.
        /// </summary>
        public static AnimationPlayer Loading;
        public static Animation LoadingAnimation;
        /// <summary>
        /// Stays false until every load in LoadContent has succeeded.
        /// </summary>
        public static bool IsLoaded = false;

        private static float offset = 0.6f; // Set on the basis of the font characters and their sizes

        // Loads all content relating to graphics
        public static void LoadContent()
        {
            // The table starts with room for 67 entries and grows to hold all 74 glyphs added
            // below: 26 lowercase, 26 uppercase, 10 digits and 12 symbols.
            alphabet = new Hashtable(67);
            // Sets the uppercase and lowercase of alphabet
            for (int i = (int)'a'; i <= (int)'z'; i++)
            {
                char c = (char)i;
                // Lowercase assets carry a leading underscore. For example, 'a' loads
                // Sprites/Font/_a while 'A' loads Sprites/Font/A.
                Texture2D txt = GameState.Content.Load<Texture2D>("Sprites/Font/_" + c);
                txt.Name = c.ToString();
                // Hashtable.Add throws on a duplicate key. Each character is added exactly once
                // because the table is recreated on every call.
                alphabet.Add(c, txt);
            }
            for (int i = (int)'A'; i <= (int)'Z'; i++)
            {
                char c = (char)i;
                Texture2D txt = GameState.Content.Load<Texture2D>("Sprites/Font/" + c);
                txt.Name = c.ToString();
                alphabet.Add(c, txt);
            }
            // Sets the numbers
            for (int i = (int)'0'; i <= (int)'9'; i++)
            {
                char c = (char)i;
                Texture2D txt = GameState.Content.Load<Texture2D>("Sprites/Font/" + c);
                txt.Name = c.ToString();
                alphabet.Add(c, txt);
            }
            // Sets the misc characters
            alphabet.Add('.', GameState.Content.Load<Texture2D>("Sprites/Font/period"));
            alphabet.Add('-', GameState.Content.Load<Texture2D>("Sprites/Font/dash"));
            alphabet.Add('+', GameState.Content.Load<Texture2D>("Sprites/Font/plus"));
            alphabet.Add('?', GameState.Content.Load<Texture2D>("Sprites/Font/ques"));
            alphabet.Add('!', GameState.Content.Load<Texture2D>("Sprites/Font/exclam"));
            alphabet.Add(':', GameState.Content.Load<Texture2D>("Sprites/Font/colon"));
            alphabet.Add(' ', GameState.Content.Load<Texture2D>("Sprites/Font/space"));
            alphabet.Add('\'', GameState.Content.Load<Texture2D>("Sprites/Font/apos"));
            alphabet.Add('(', GameState.Content.Load<Texture2D>("Sprites/Font/open_paren"));
            alphabet.Add(')', GameState.Content.Load<Texture2D>("Sprites/Font/close_paren"));
            alphabet.Add('/', GameState.Content.Load<Texture2D>("Sprites/Font/fwd_slash"));
            alphabet.Add(',', GameState.Content.Load<Texture2D>("Sprites/Font/comma"));


            // Loads HUD elements
            Dialogue = GameState.Content.Load<Texture2D>("Overlays/dialogue");
            AButton = GameState.Content.Load<Texture2D>("Sprites/a_button");
            BButton = GameState.Content.Load<Texture2D>("Sprites/b_button");
            XButton = GameState.Content.Load<Texture2D>("Sprites/x_button");
            YButton = GameState.Content.Load<Texture2D>("Sprites/y_button");
            RBButton = GameState.Content.Load<Texture2D>("Sprites/rb_button");
            LBButton = GameState.Content.Load<Texture2D>("Sprites/lb_button");
            StartButton = GameState.Content.Load<Texture2D>("Sprites/start_button");
            Joystick = GameState.Content.Load<Texture2D>("Sprites/joystick");
            LeftTrigger = GameState.Content.Load<Texture2D>("Sprites/LT_button");
            RightTrigger = GameState.Content.Load<Texture2D>("Sprites/RT_button");
            LooseLeaf = GameState.Content.Load<Texture2D>("Backgrounds/looseLeaf");

            Pencil = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/pencil");
            Primitive = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/primitive");
            Box = GameState.Content.Load<Texture2D>("Sprites/box");
            Border = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/border");
            DefaultShip = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/defaultShip");

            Lock = GameState.Content.Load<Texture2D>("Sprites/lock");

            Celebrate = GameState.Content.Load<Texture2D>("Sprites/Player/Celebrate");
            Exit = GameState.Content.Load<Texture2D>("Sprites/exit");

            StarrySky = GameState.Content.Load<Texture2D>("Title/night_sky");
            Star = GameState.Content.Load<Texture2D>("Title/star");

            Notes = new Texture2D[]
            {
                GameState.Content.Load<Texture2D>("Overlays/notes0"),
                GameState.Content.Load<Texture2D>("Overlays/notes1"),
                GameState.Content.Load<Texture2D>("Overlays/notes2"),
                GameState.Content.Load<Texture2D>("Overlays/notes3"),
                GameState.Content.Load<Texture2D>("Overlays/notes4"),
            };

            Gun0 = GameState.Content.Load<Texture2D>("Sprites/Player/shot");
            Gun1 = GameState.Content.Load<Texture2D>("Sprites/Player/shot1");
            Gun2 = GameState.Content.Load<Texture2D>("Sprites/Player/shot2");
            Gun3 = GameState.Content.Load<Texture2D>("Sprites/Player/shot3");
            // Both extra guns load the same asset as Gun0, so the ContentManager's per-name cache
            // gives them the same texture.
            ExtraGunBottom = GameState.Content.Load<Texture2D>("Sprites/Player/shot");
            ExtraGunTop = GameState.Content.Load<Texture2D>("Sprites/Player/shot");

            EnemyGun0 = GameState.Content.Load<Texture2D>("Sprites/EnemyProjectiles/shot");
            EnemyGun1 = GameState.Content.Load<Texture2D>("Sprites/EnemyProjectiles/shot1");
            EnemyGun2 = GameState.Content.Load<Texture2D>("Sprites/EnemyProjectiles/shot2");
            EnemyGun3 = GameState.Content.Load<Texture2D>("Sprites/EnemyProjectiles/shot3");
            BossCannon = GameState.Content.Load<Texture2D>("Sprites/EnemyProjectiles/bossCannon");

            EnemyMissile = GameState.Content.Load<Texture2D>("Sprites/EnemyProjectiles/missile");
            EnemyBomb = GameState.Content.Load<Texture2D>("Sprites/EnemyProjectiles/bomb");
            PlayerMissile = GameState.Content.Load<Texture2D>("Sprites/Player/missile");
            PlayerBomb = GameState.Content.Load<Texture2D>("Sprites/Player/bomb");

            Beam = GameState.Content.Load<Texture2D>("Sprites/Player/beam");

            BombExplosion = GameState.Content.Load<Texture2D>("VFX/bombExplosion");
            EnemyExplosion0 = GameState.Content.Load<Texture2D>("VFX/explosion0");
            EnemyExplosion1 = GameState.Content.Load<Texture2D>("VFX/explosion1");
            EnemyExplosion2 = GameState.Content.Load<Texture2D>("VFX/explosion2");
            EnemyExplosion3 = GameState.Content.Load<Texture2D>("VFX/explosion3");
            BossCannonFire = GameState.Content.Load<Texture2D>("VFX/bossCannonFire");


            LoadingAnimation = new Animation(GameState.Content.Load<Texture2D>("Title/loading"), 1.0f, true);
            LoadingAnimation.FrameCount = 3;
            // The player can only be started here, after LoadingAnimation exists and its frame
            // count is set.
            Loading.PlayAnimation(LoadingAnimation);

            // This is set last, so a Load that throws on a missing asset leaves it false.
            IsLoaded = true;
        }

        #region Methods
        // Returns a rectangle with bounds that a string would use if drawn
        public static Rectangle MeasureString(string str, float scale)
        {
            // Every character counts as one 'A' width times the offset, so the estimate is
            // monospaced. For example, with a 50 px wide 'A', "Yes" at scale 0.3 measures 50 × 0.3
            // × 0.6 × 3 = 27 px. The height ignores the string entirely.
            Texture2D t = (Texture2D)alphabet['A'];
            return new Rectangle(0, 0, (int)(t.Width * scale * offset * str.Length), (int)(t.Height * scale));
        }
        public static TextureString GetTextureString(string str)
        {
            // The list gets exactly one texture per character. Textures[i] therefore always lines
            // up with Text[i], which DrawTextureString and getJustifiedXPosition rely on.
            List<Texture2D> txts = new List<Texture2D>();
            for (int i = 0; i < str.Length; i++)
            {
                Char c = str[i];
                try
                {
                    // A character with no glyph is looked up as null and takes the space's glyph.
                    txts.Add((Texture2D)(alphabet[c] ?? alphabet[' ']));
                }
                catch (System.ArgumentNullException)
                {
                    txts.Add((Texture2D)alphabet[' ']);
                }
            }
            // Returns a TextureString built from the original text and the matching glyph array.
            return new TextureString(str, txts.ToArray());
        }
        // Draws a texture string to the screen
        public static void DrawString(SpriteBatch spriteBatch, string str, Vector2 position, Color color, float scale, bool bold = false)
        {
            Vector2 currentPosition = position;
            for (int i = 0; i < str.Length; i++)
            {
                Char c = str[i];
                try
                {
                    // A character with no glyph gives null here. The code relies on the draw call
                    // rejecting a null texture with ArgumentNullException, which the catch below
                    // handles.
                    Texture2D t = (Texture2D)alphabet[c];
                    spriteBatch.Draw(t, currentPosition, null, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                    if (bold)
                        spriteBatch.Draw(t, currentPosition + new Vector2(1, 0), null, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
                    currentPosition.X += t.Width * offset * scale; // Sets position for the next character
                }
                catch (System.ArgumentNullException)
                {
                    // The skipped character still takes an 'A'-width advance, so the following
                    // characters stay where they would be.
                    currentPosition.X += ((Texture2D)alphabet['A']).Width * offset * scale; // Sets position for the next character
                } // Attepts to draw all characters, does not draw a character if it is not in the alphabet
            }
        }
        // Draws a texture string to the screen
        public static void DrawTextureString(SpriteBatch spriteBatch, TextureString str, Rectangle bounds, Color color, float scale, bool bold)
        {
            // Passes the rectangle overload's arguments to the full overload with left
            // justification.
            DrawTextureString(spriteBatch, str, bounds, color, scale, bold, Justification.Left);
        }
        // Draws a texture string to the screen
        public static void DrawTextureString(SpriteBatch spriteBatch, TextureString str, Vector2 position, Color color, float scale, bool bold)
        {
            // The very wide bounds keep GetLineBreaks from wrapping, so the text stays on one line
            // starting at the given point.
            DrawTextureString(spriteBatch, str, new Rectangle((int)position.X, (int)position.Y, 500000, 500000), color, scale, bold, Justification.Left);
        }
        // Draws a texture string to the screen
        public static void DrawTextureString(SpriteBatch spriteBatch, TextureString str, Rectangle bounds, Color color, float scale,
            bool bold, Justification justification)
        {
            // Returning here also keeps the Textures[0] lookups below from running on an empty
            // string.
            if (str.Length <= 0)
                return;

            // Break positions depend on the bounds width and scale. Only the left edge and the top
            // of the bounds are used for placement, and the height does not clip the text.
            int[] breaks = str.GetLineBreaks(bounds.Width, scale);

            int currentLine = 0;
            // The first line starts at index 0. Later lines recompute their start X from the
            // character after each break.
            float startPos = getJustifiedXPosition(justification, bounds, str, breaks, 0, currentLine, scale);

            Vector2 currentPosition = new Vector2(startPos, bounds.Location.Y);
            for (int i = 0; i < str.Length; i++)
            {
                try
                {
                    Texture2D t = str.Textures[i];
                    spriteBatch.Draw(t, currentPosition, null, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

                    if (bold)
                        spriteBatch.Draw(t, currentPosition + new Vector2(1, 0), null, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

                    currentPosition.X += t.Width * offset * scale; // Sets position for the next character
                    //String.lineBreaks is an ordered array with the at which lines are broken
                    if (currentLine < breaks.Length && i == breaks[currentLine])
                    {
                        // A break is the index of a line's last character. The new line is
                        // therefore set up only after that character has been drawn and its
                        // advance applied.
                        currentLine++;
                        currentPosition.X = getJustifiedXPosition(justification, bounds, str, breaks, i + 1, currentLine, scale);
                        // Every line moves down by 1.2 times the first glyph's height, whatever
                        // glyphs the line contains.
                        currentPosition.Y += (str.Textures[0].Height * scale * 1.2f); // moves down
                    }
                }
                catch (System.ArgumentNullException)
                {
                    // Glyphs from GetTextureString are never null, so this branch only matters for
                    // TextureStrings built some other way.
                    currentPosition.X += ((Texture2D)alphabet['A']).Width * offset * scale; // Sets position for the next character
                } // Attepts to draw all characters, does not draw a character if it is not in the alphabet
            }
        }
        /// <summary>
        /// Returns the starting X value based off text's size and justification setting
        /// </summary>
        /// <param name="just">Justification of text</param>
        /// <param name="bounds">Area that the text box exists on</param>
        /// <param name="str">Text containing the line breaks. Also contains an array of Textures of the current string that we are current on.</param>
        /// <param name="currentIndex">The string array's current index being parsed</param>
        /// <param name="scale">The font size</param>
        private static float getJustifiedXPosition(Justification just, Rectangle bounds, TextureString str, int[] breaks, int currentIndex, int currentLine, float scale)
        {
            // breaks, currentIndex and currentLine together mark the span from the line's first
            // character to its break, or to the end of the text on the last line.
            if (just == Justification.Center)
            {
                //If we are at the last line, then we need to reduce by one
                int nextLineBreak = currentLine < breaks.Length ? breaks[currentLine] : str.Length - 1;

                // For example, a line over indices 0 to 9 with a 40 px first glyph at scale 0.5
                // measures 10 × 40 × 0.6 × 0.5 = 120 px. With a centre at X 400, it starts at 340.
                int textLength = (int)((nextLineBreak - currentIndex + 1) * str.Textures[0].Width * offset * scale); //using the width of the first character

                return bounds.Center.X - (textLength / 2f);
            }
            else if (just == Justification.Left)
            {
                return bounds.X;
            }
            else //right justify
            {
                //If we are at the last line, then we need to reduce by one
                int nextLineBreak = currentLine < breaks.Length ? breaks[currentLine] : str.Length - 1;

                // A trailing space at the break is left out, so the last visible character touches
                // the right edge.
                if (Char.IsWhiteSpace(str.Text[nextLineBreak]))
                    nextLineBreak--;

                //The length of the text (This is equivalent to the NEXT line break if it is a line break)
                int textLength = (int)((nextLineBreak - currentIndex+ 1)* str.Textures[0].Width * offset * scale); //using the width of the first character

                // For example, with bounds X 100 and width 300, a 120 px line starts at 100 + 180
                // = 280.
                return bounds.X + (bounds.Width - textLength);
            }
        }
        // Draw a 'yes' or 'no' dialogue
        public static void DrawYesNoDialogue(SpriteBatch spriteBatch, TextureString text, float fontSize)
        {
            // Uses "Yes" and "No" as the button labels.
            DrawYesNoDialogue(spriteBatch, text, "Yes", "No", fontSize);
        }
        // Draw a 'yes' or 'no' dialogue
        public static void DrawYesNoDialogue(SpriteBatch spriteBatch, TextureString text, string yesText, string noText, float fontSize)
        {
            // Draws the dialogue overlay box
            spriteBatch.Draw(Dialogue, new Vector2((GameState.TitleSafeArea.Center.X - (Dialogue.Width / 2f)), (GameState.TitleSafeArea.Center.Y - (Dialogue.Height / 2f))), Color.White);
            // Draws the dialogue
            DrawTextureString(spriteBatch, text, new Rectangle((int)(GameState.TitleSafeArea.Center.X - (Dialogue.Width * 0.35)), (int)(GameState.TitleSafeArea.Center.Y - (Dialogue.Height * 0.3)), (int)(Dialogue.Width * 0.7), (int)(Dialogue.Height / 2d)), Color.Black, fontSize, false, Justification.Center);
            // Draws A, B, and Text
            float width = MeasureString(yesText, 0.3f).Width * 1.2f + AButton.Width * 1.2f + 50 + MeasureString(noText, 0.3f).Width * 1.2f + BButton.Width * 1.2f;
            // sb is the running X position. Each `sb +=` inside the calls below moves it past the
            // previous piece before that piece is drawn.
            float sb = GameState.TitleSafeArea.Center.X - (width / 2);
            spriteBatch.Draw(AButton, new Vector2(sb, GameState.TitleSafeArea.Center.Y + (Dialogue.Height / 6f)), Color.White);
            DrawString(spriteBatch, yesText, new Vector2(sb += AButton.Width * 1.2f, GameState.TitleSafeArea.Center.Y + (Dialogue.Height / 6f) + (AButton.Height / 2f) - MeasureString(yesText, 0.3f).Height / 2), Color.Black, 0.3f, true);
            spriteBatch.Draw(BButton, new Vector2(sb += (MeasureString(yesText, 0.3f).Width * 1.2f + 50), GameState.TitleSafeArea.Center.Y + (Dialogue.Height / 6f)), Color.White);
            // The No label is centred vertically using the Yes measurement. That is equivalent,
            // because MeasureString's height does not depend on the text.
            DrawString(spriteBatch, noText, new Vector2(sb += (BButton.Width * 1.2f), GameState.TitleSafeArea.Center.Y + (Dialogue.Height / 6f) + (AButton.Height / 2f) - MeasureString(yesText, 0.3f).Height / 2f), Color.Black, 0.3f, true);
        }

        // Draws an info dialogue with an 'OK' option
        public static void DrawInfoDialogue(GameTime gameTime, SpriteBatch spriteBatch, TextureString text, float fontSize)
        {
            // Uses "Ok" as the button label, with the button enabled.
            DrawInfoDialogue(gameTime, spriteBatch, text, "Ok", fontSize);
        }
        // Draws an info dialogue with an 'OK' option
        public static void DrawInfoDialogue(GameTime gameTime, SpriteBatch spriteBatch, TextureString text, float fontSize, bool enabled)
        {
            DrawInfoDialogue(gameTime, spriteBatch, text, "Ok", fontSize, enabled);
        }
        // Draws an info dialog box with the given text
        public static void DrawInfoDialogue(GameTime gameTime, SpriteBatch spriteBatch, TextureString text, string okText, float fontSize)
        {
            // Defaults enabled to true.
            DrawInfoDialogue(gameTime, spriteBatch, text, okText, fontSize, true);
        }
        // Draws an info dialog box with the given text
        public static void DrawInfoDialogue(GameTime gameTime, SpriteBatch spriteBatch, TextureString text, string okText, float fontSize, bool enabled)
        {
            // Draws the dialogue overlay box
            spriteBatch.Draw(Dialogue, new Vector2((GameState.TitleSafeArea.Center.X - (Dialogue.Width / 2f)), (GameState.TitleSafeArea.Center.Y - (Dialogue.Height / 2f))), Color.White);
            // Draws the dialogue
            DrawTextureString(spriteBatch, text, new Rectangle((int)(GameState.TitleSafeArea.Center.X - (Dialogue.Width * 0.35)), (int)(GameState.TitleSafeArea.Center.Y - (Dialogue.Height * 0.3)), (int)(Dialogue.Width * 0.7), (int)(Dialogue.Height / 2d)), Color.Black, fontSize, false, Justification.Center);
            // Draws A, B, and Text
            if (enabled)
            {
                // The row is only the A button and the Ok label, centred the same way as in the
                // yes/no dialogue.
                float width = MeasureString(okText, 0.3f).Width * 1.2f + AButton.Width * 1.2f;
                float sb = GameState.TitleSafeArea.Center.X - (width / 2);
                spriteBatch.Draw(AButton, new Vector2(sb, GameState.TitleSafeArea.Center.Y + (Dialogue.Height / 6f)), new Color(255, 255, 255, 255));
                DrawString(spriteBatch, okText, new Vector2(sb += AButton.Width * 1.2f, GameState.TitleSafeArea.Center.Y + (Dialogue.Height / 6f) + (AButton.Height / 2f) - MeasureString(okText, 0.3f).Height / 2), new Color(0, 0, 0, 255), 0.3f, true);
            }
            else
            {
                Loading.Draw(gameTime, spriteBatch, new Vector2(GameState.TitleSafeArea.Center.X, GameState.TitleSafeArea.Center.Y + (Dialogue.Height / 6f) + (LoadingAnimation.FrameHeight / 2f)), SpriteEffects.None, Color.Black, 0, 1);
            }
        }

        #endregion Methods

        /// <summary>
        /// getJustifiedXPosition treats any value other than Center or Left as right justification.
        /// </summary>
        public enum Justification
        {
            Left, Right, Center
        }
    }
}
