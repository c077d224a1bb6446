using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Items
{
    /// <summary>
    /// Base of the pickups: a still sprite centred on its position that the player collects by
    /// touching it. Collection awards the pickup's PointValue; subclasses add their effect.
    /// </summary>
    public class Item
    {
        protected Level level;
        protected Texture2D texture;
        protected Vector2 position;

        public int PointValue;

        private bool isActive = true;
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// In world coordinates, the size of the texture.
        /// </summary>
        public Circle BoundingCircle
        {
            get { return new Circle(position, MathHelper.Max(texture.Width, texture.Height) / 2f); }
        }

        public Item(Level level, Vector2 position, string textureAsset)
        {
            this.level = level;
            this.position = position;
            texture = level.Content.Load<Texture2D>(textureAsset);
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws inside the level's world batch, which is already begun.
        /// </summary>
        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, null, Color.White, 0f, new Vector2(texture.Width, texture.Height) / 2f, 1f, SpriteEffects.None, 0f);
        }

        public virtual void OnCollected(Player collectedBy)
        {
            GameState.Points += PointValue;
        }
    }
}
