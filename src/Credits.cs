/*
 * Runs a timed credits sequence. The constructor fills three parallel arrays: titles, names and
 * images. Update moves a shared index forward every 4.5 seconds, and Draw renders the entry at
 * that index over a full-viewport background. After the last entry has shown for its full delay,
 * or when A is pressed, the index and timer go back to zero and the game returns to the main menu.
 * The three arrays must stay the same length, because one index reads all of them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BorderWars
{
    class Credits
    {
        float delay = 4.5f;
        float timer;
        /// <summary>
        /// Position in the parallel arrays; Update keeps it between 0 and titles.Length - 1.
        /// </summary>
        int index;

        public string[] titles;
        public string[] names;

        public Texture2D[] images;

        public Credits()
        {
            titles = new string[]{
            "Produced By",
            "Design",
            "Art",
            "Music",
            "Sound FX",
            "Development",
            "Testing",
            "I can't believe you watched the credits...",
            };

            names = new string[]{
            "Brightoak Studio",
            "Sam Carter, Alex Rowan",
            "Alex Rowan",
            "Jordan Carter",
            "Jordan Carter, Alex Rowan",
            "Alex Rowan",
            "Samantha Carter, Alex Rowan",
            "Thanks for playing!",
            };

            images = new Texture2D[]{
            GameState.Content.Load<Texture2D>("Credits/credits_alex"),
            GameState.Content.Load<Texture2D>("Credits/alex_sam"),
            GameState.Content.Load<Texture2D>("Credits/alex1"),
            GameState.Content.Load<Texture2D>("Credits/jordan"),
            GameState.Content.Load<Texture2D>("Credits/jordan_alex"),
            GameState.Content.Load<Texture2D>("Credits/alex2"),
            GameState.Content.Load<Texture2D>("Credits/alex_sam1"),
            GameState.Content.Load<Texture2D>("Title/title_ship"),
            };

            timer = 0;
            index = 0;
        }

        public void Update(GameTime gameTime)
        {
            // The handler is rebound on every update, so an A press leaves the credits while this
            // screen runs and resets the state so the next visit starts at the first entry.
            InputHelper.OnAButtonPressed = delegate
            {
                index = 0;
                timer = 0;
                GameState.CurrentScreen = GameState.Screens.MainMenu;
            };

            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (timer >= delay && index < titles.Length - 1)
            {
                // Subtracting the delay instead of zeroing keeps the overshoot: a timer of 4.6
                // leaves 0.1 toward the next entry.
                timer -= delay;
                index++;
            }
            else if (timer >= delay)
            {
                // Reached only on the last entry: reset for the next visit and return to the main
                // menu.
                index = 0;
                timer = 0;
                GameState.CurrentScreen = GameState.Screens.MainMenu;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            int i;
            if (index < titles.Length)
                i = index;
            else
                i = index - 1;

            // Stretches the background over the whole viewport before the text and picture are
            // drawn on top.
            spriteBatch.Draw(GraphicsHelper.LooseLeaf, new Rectangle(spriteBatch.GraphicsDevice.Viewport.X, spriteBatch.GraphicsDevice.Viewport.Y, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), Color.White);

            GraphicsHelper.DrawString(spriteBatch, titles[i], new Vector2(GameState.TitleSafeArea.Left + 100, GameState.TitleSafeArea.Top + 100), Color.DarkBlue, 0.4f, true);
            GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString(names[i]), new Rectangle(GameState.TitleSafeArea.Left + 100, GameState.TitleSafeArea.Top + 200, 600, 300), Color.Black, 0.6f, false);

            // The picture is drawn at a fixed 400 by 400, whatever the texture's own size.
            spriteBatch.Draw(images[i], new Rectangle(GameState.TitleSafeArea.Left + 700, GameState.TitleSafeArea.Top + 200, 400, 400), Color.White);

            GraphicsHelper.DrawString(spriteBatch, "Border Wars", new Vector2(GameState.TitleSafeArea.Left + 100, GameState.TitleSafeArea.Bottom - 150), Color.Black, 0.75f, true);
        
        }
    }
}
