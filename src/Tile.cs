/*
 * One level cell as a value type: its animation and player, collision kind, hit points, damage
 * value and local bounds. The constructors take the frame count from the texture width in 32-pixel
 * steps. Without arguments they give a tile with zero Damage, the full-cell bounds and HP at
 * int.MaxValue. InflictDamage changes a tile in place inside the current level's grid and makes it
 * passable, with no animation, once its HP reaches zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    /// <summary>
    /// Stores the display and collision information for a cell in the level.
    /// </summary>
    public struct Tile
    {
        #region Properties
        /// <summary>
        /// Null for a tile with no texture. InflictDamage also sets it to null when the tile is
        /// destroyed.
        /// </summary>
        public Animation Animation;
        public AnimationPlayer Sprite;
        public TileCollision Collision;

        /// <summary>
        /// InflictDamage lowers HP. Tiles built without a hit-point argument get int.MaxValue.
        /// </summary>
        public int HP;
        public int Damage;

        /// <summary>
        /// Collision box measured from the tile's top-left corner. The shorter constructors use the
        /// whole 32×24 cell.
        /// </summary>
        public Rectangle LocalBounds;

        
        /// <summary>
        /// Built from the constants below, so it is (32, 24).
        /// </summary>
        public static readonly Vector2 Size = new Vector2(Width, Height);
        #endregion
        #region Constants
        /// <summary>
        /// The standard tile width.
        /// </summary>
        public const int Width = 32;

        /// <summary>
        /// The standard tile height.
        /// </summary>
        public const int Height = 24;
        #endregion
        #region Initialization
        public Tile(Texture2D texture, TileCollision collision)
        {
            if (texture == null)
            {
                this.Animation = null;
            }
            else
            {
                // One frame for each 32 pixels of texture width: a strip 96 pixels wide gives 3
                // frames, and anything narrower than 32 gives 0.
                this.Animation = new Animation(texture, 0.1f, true, texture.Width / Tile.Width);
            }
            Sprite = new AnimationPlayer();
            Sprite.PlayAnimation(this.Animation);
            Collision = collision;
            // At int.MaxValue the tile needs 2,147,483,647 damage in total before it breaks.
            HP = Int32.MaxValue;
            Damage = 0;
            LocalBounds = new Rectangle(0,0,Tile.Width,Tile.Height);
        }

        public Tile(Texture2D texture, TileCollision collision, int hp)
        {
            if (texture == null)
            {
                this.Animation = null;
            }
            else
            {
                this.Animation = new Animation(texture, 0.1f, true, texture.Width / Tile.Width);
            }
            Sprite = new AnimationPlayer();
            Sprite.PlayAnimation(this.Animation);
            Collision = collision;
            HP = hp;
            Damage = 0;
            LocalBounds = new Rectangle(0, 0, Tile.Width, Tile.Height);
        }

        public Tile(Texture2D texture,float frameTime, bool loop, TileCollision collision, Rectangle bounds, int hp, int damage)
        {
            if (texture == null)
            {
                this.Animation = null;
            }
            else
            {
                this.Animation = new Animation(texture, frameTime, loop, texture.Width / Tile.Width);
            }
            // This sets FrameCount again to the same value worked out from the width.
            if (this.Animation != null)
                this.Animation.FrameCount = texture.Width / Tile.Width;
            Sprite = new AnimationPlayer();
            Sprite.PlayAnimation(this.Animation);
            Collision = collision;
            HP = hp;
            Damage = damage;
            LocalBounds = bounds;
        }

        public Tile(Texture2D texture, float frameTime, int frames, bool loop, TileCollision collision, Rectangle bounds, int hp, int damage)
        {
            if (texture == null)
            {
                this.Animation = null;
            }
            else
            {
                this.Animation = new Animation(texture, frameTime, loop, texture.Width / Tile.Width);
            }
            // The frames argument replaces the count worked out from the width, for strips whose
            // frame count is not width / 32.
            if (this.Animation != null)
                this.Animation.FrameCount = frames;
            Sprite = new AnimationPlayer();
            Sprite.PlayAnimation(this.Animation);
            Collision = collision;
            HP = hp;
            Damage = damage;
            LocalBounds = bounds;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Static and addressed by grid cell because Tile is a struct. Writing through Tiles[x, y]
        /// changes the element stored in the array, while changing a copied Tile would affect only
        /// the copy.
        /// </summary>
        public static void InflictDamage(int damage, int x, int y)
        {
            GameState.CurrentLevel.Tiles[x, y].HP -= damage;
            if (GameState.CurrentLevel.Tiles[x, y].HP <= 0)
            {
                SoundHelper.DeathSound.Play();
                int r = GameState.Random.Next(4);
                // The explosion goes at the cell's top-left pixel: cell (3, 2) gives (96, 48).
                GameState.CurrentLevel.CreateEffect(VisualEffects.EnemyExplosion[r], new Vector2(x * Width, y * Height));
                // A destroyed tile becomes passable and loses its animation, but it stays in the
                // grid.
                GameState.CurrentLevel.Tiles[x, y].Collision = TileCollision.Passable;
                GameState.CurrentLevel.Tiles[x, y].Animation = null;
            }
        }
        #endregion

    }
}
