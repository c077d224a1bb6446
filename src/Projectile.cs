/*
 * A projectile that starts inactive until Activate loads a ProjectileState, setting its position,
 * damage, speed, range, impact effects and a looping animation. Each Update moves it by its speed
 * times the elapsed seconds, adds the step length to its travelled distance, and deactivates it
 * once it leaves the span from the camera position to the level's visible edge. CheckCollisions
 * scans the tiles under the bounding circle and reports a solid tile hit, an expired range, or
 * nothing. Draw centres the animation on that circle.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
	public class Projectile
	{
		/// <summary>
		/// The constructor default returns an empty list, so ImpactEffects can be invoked before
		/// Activate supplies a real one.
		/// </summary>
		public delegate List<VisualEffectState> EffectsDelegate(Vector2 position);
		public EffectsDelegate ImpactEffects;
		private Level level;
		public Level Level { get { return level; } }

		private Vector2 position;
		public Vector2 Position { get { return position; } }
		private int damage;
		public int Damage { get { return damage; } }
		private float frameRate;
		public float FrameRate { get { return frameRate; } }
		private float xSpeed;
		public float XSpeed { get { return xSpeed; } }
		private float ySpeed;
		public float YSpeed { get { return ySpeed; } }
		protected bool isActive;
		protected Animation animation;
		protected AnimationPlayer sprite;
		protected float scale;
		protected float rotation;
		protected float range;
		private float distanceTraveled;

		public Circle BoundingCircle
		{
			get
			{
				// The radius is a quarter of the scaled frame height: a frame 32 high at scale 1
				// gives radius 8.
				return new Circle(Position, animation.FrameHeight * scale * 0.5f / 2.0f);
			}
		}

		public bool IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}

		public Projectile(Level level)
		{
			isActive = false;
			this.level = level;
			// Any range of zero or less means no distance limit in CheckCollisions.
			range = -1;

			ImpactEffects = (new EffectsDelegate((Vector2 x) => 
			{
				return new List<VisualEffectState>();
			}));
		}

		public Point CheckCollisions()
		{
			// (0, 0) signals that the range is used up. The (-1, -1) at the end means no tile was
			// hit.
			if(range > 0 && distanceTraveled >= range)
			{
				return new Point(0, 0);
			}

			Circle circle = this.BoundingCircle;

			// Tiles are 32 wide and 24 tall. Example: centre X 100 with radius 8 spans 92 to 108,
			// giving columns floor(2.875) = 2 through ceil(3.375) - 1 = 3.
			int leftTile = (int)Math.Floor((float)(circle.Center.X - circle.Radius) / 32f);
			int rightTile = (int)Math.Ceiling(((float)(circle.Center.X + circle.Radius) / 32f)) - 1;
			int topTile = (int)Math.Floor((float)(circle.Center.Y - circle.Radius) / 24f);
			int bottomTile = (int)Math.Ceiling(((float)(circle.Center.Y + circle.Radius) / 24f)) - 1;

			for (int y = topTile; y <= bottomTile; ++y)
			{
				for (int x = leftTile; x <= rightTile; ++x)
				{
					TileCollision collision = this.Level.GetCollision(x, y);

					if (collision != TileCollision.Passable)
					{
						Rectangle tileBounds = this.Level.GetBounds(x, y);
						if(circle.Intersects(tileBounds))
						{
							// Only hits whose column and row are strictly above zero and within
							// the tile array's bounds are returned, so no hit is ever reported at
							// index 0.
							if(x > 0 && x < this.Level.Tiles.GetLength(0) && y > 0 && y < this.Level.Tiles.GetLength(1))
								return new Point(x, y);
						}
					}
				}
			}

			return new Point(-1, -1);
		}

		public void Activate(ProjectileState state, Vector2 position)
		{
			this.position = position;
			IsActive = true;
			this.damage = state.Damage;
			this.scale = state.Scale;
			this.xSpeed = state.XSpeed;
			this.ySpeed = state.YSpeed;
			// Atan of the slope returns -π/2 to π/2, so leftward and rightward shots with the same
			// slope get the same rotation. An xSpeed of 0 with a nonzero ySpeed gives ±π/2.
			this.rotation = (float)Math.Atan((double)(ySpeed / xSpeed));
			this.ImpactEffects = state.ImpactEffects;
			distanceTraveled = 0;
			range = state.Range;
			frameRate = state.FrameRate;

			// A new Animation is built for each activation, with its frame count taken from the
			// texture's width over its height.
			animation = new Animation(state.Texture, frameRate, true);
		}

		public void Update(GameTime gameTime)
		{
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
			Vector2 positionDelta = new Vector2(xSpeed * elapsed, ySpeed * elapsed);
			// The distance between the old and new positions equals the length of positionDelta.
			distanceTraveled += Vector2.Distance(this.position, this.position + positionDelta);
			this.position += positionDelta;

			// Only X is tested, against the camera's left position and the level's visible edge.
			if (position.X > level.VisibleEdge || position.X < level.CameraPosition)
				IsActive = false;
		}

		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			sprite.PlayAnimation(animation);
			// The origin is half the scaled frame size, combined with the bounding circle's
			// centre.
			sprite.Draw(gameTime, spriteBatch, this.BoundingCircle.Center, new Vector2(sprite.Animation.FrameWidth / 2.0f * scale, sprite.Animation.FrameHeight / 2.0f * scale), SpriteEffects.None, Color.White, rotation, new Vector2(scale));
		}
	}
}
