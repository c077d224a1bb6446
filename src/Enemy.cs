/*
 * Provides the shared enemy model: position, hit points, score, contact damage, and collision and
 * attack boxes. The boxes are stored relative to the sprite frame and turned into world rectangles
 * on demand. The constructor loads a looping Live animation and sizes both boxes to one frame, and
 * subclasses then overwrite the boxes, points or damage. Each Update pushes the enemy out of solid
 * tiles along the shallower overlap axis and counts down the contact cooldown. InflictDamage
 * subtracts hit points; at zero or below it deactivates the enemy, plays the death sound, awards
 * points and spawns the effects DeathEffects returns.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
	public class Enemy
	{
		// Constants
		protected const float MaxWaitTime = 0.5f;

		// Level referation
		protected Level level;
		public Level Level
		{
			get { return level; }
		}

		// Physics state
		protected Vector2 position;
		public Vector2 Position
		{
			get { return position; }
		}

		protected Rectangle collisionLocalBounds;
		public Rectangle CollisionBoundingRectangle
		{
			get
			{
				// Position is the frame centre, so half a scaled frame is subtracted before adding
				// the local offset. For example, x 100, a 64-wide frame and offset 64 give 100 -
				// 32 + 64 = 132. Width and height are used unscaled.
				int left = (int)Math.Round(Position.X - scale * sprite.Animation.FrameWidth / 2.0f + collisionLocalBounds.X);
				int top = (int)Math.Round(Position.Y - scale * sprite.Animation.FrameHeight / 2.0f + collisionLocalBounds.Y);

				return new Rectangle(left, top, collisionLocalBounds.Width, collisionLocalBounds.Height);
			}
		}

		protected Rectangle attackLocalBounds;
		public Rectangle AttackBoundingRectangle
		{
			get
			{
				// Uses the same centre-to-corner rule as the collision box, with the attack
				// offsets.
				int left = (int)Math.Round(Position.X - scale * sprite.Animation.FrameWidth / 2.0f + attackLocalBounds.X);
				int top = (int)Math.Round(Position.Y - scale * sprite.Animation.FrameHeight / 2.0f + attackLocalBounds.Y);

				return new Rectangle(left, top, attackLocalBounds.Width, attackLocalBounds.Height);
			}
		}

		protected int hp;
		public int HP
		{
			get { return hp; }
		}

		protected int collisionDamage;
		protected float collisionTimer;
		public int CollisionDamage
		{
			get
			{
				// This getter has a side effect. A read returns the damage and starts a one-second
				// cooldown, and reads during the cooldown return 0. Every read therefore uses up a
				// hit.
				if (collisionTimer <= 0.0f)
				{
					int retVal = collisionDamage;
					collisionTimer = 1.0f;
					return retVal;
				}
				else
					return 0;
			}
		}

		/// <summary>
		/// Score added to GameState.Points on death; it defaults to 50.
		/// </summary>
		protected int points;
		public int Points { get { return points; } }

		protected bool isActive;
		public bool IsActive
		{
			get { return isActive; }
		}

		/// <summary>
		/// When true, IsOnScreen always reports true.
		/// </summary>
		protected bool updateOffScreen;
		public bool UpdateOffScreen
		{
			get { return updateOffScreen; }
			set { updateOffScreen = value; }
		}

		protected Animation runAnimation;

		//
		// Sprite
		protected AnimationPlayer sprite;
		public Animation Animation
		{
			get { return runAnimation; }
		}

		//
		// Sound
		protected SoundEffect deathSound;


		//
		// For Visual Effects
		protected Texture2D box;

		/// <summary>
		/// Speed in units per second; moveToward multiplies it by elapsed seconds.
		/// </summary>
		protected float e;
		protected float rotation;
		protected float scale;
		protected SpriteEffects flip;
		protected Color color;

		public float Speed { get { return e; } }

		/// <summary>
		/// State for swarm: the last sine offsets and signed amplitudes, as fractions of box
		/// height, whose signs flip at random.
		/// </summary>
		float xBounce;
		float yBounce;
		float newXBounce;
		float newYBounce;
		float xBounceHeight = 0.1f;
		float yBounceHeight = 0.1f;
		Vector2 previousPosition = Vector2.Zero;

		/// <summary>
		/// Collision damage starts at the damage argument and points at 50 until a subclass changes
		/// them.
		/// </summary>
		public Enemy(Level level, Vector2 position, string spriteSet, int hp, float damage, float speed)
		{
			color = Color.White;

			rotation = 0.0f;

			flip = SpriteEffects.None;

			scale = 1.0f;

			isActive = true;

			this.level = level;
			this.position = position;
			this.hp = hp;
			points = 50;
			this.collisionDamage = (int)damage;
			this.e = speed;

			// Must run after level is assigned, because LoadContent reads Level.Content.
			LoadContent(spriteSet);
		}

		public void LoadContent(string spriteSet)
		{
			box = GameState.Content.Load<Texture2D>("Sprites/box");
			// load animations
			spriteSet = "Sprites/" + spriteSet + "/";
			runAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Live"), 0.1f, true);
			sprite.PlayAnimation(runAnimation);

			deathSound = SoundHelper.DeathSound;

			// Calculate bounds within texture size.
			calculateBounds();
		}

		protected void calculateBounds()
		{
			// units is the scaled frame width. Both boxes start as the full scaled frame at offset
			// 0.
			int units = (int)(runAnimation.FrameWidth * scale);
			int height = (int)(runAnimation.FrameHeight * scale);

			attackLocalBounds = new Rectangle(0, 0, units, height);

			collisionLocalBounds = new Rectangle(0, 0, units, height);
		}

		protected virtual void DoAttack()
		{ }

		public virtual List<VisualEffectState> LivingEffects()
		{
			return new List<VisualEffectState>();
		}

		public virtual List<VisualEffectState> DeathEffects()
		{
			// n is 0 to 299. Values 0 to 4 drop a health pickup (5 in 300), exactly 20 drops a
			// life pickup (1 in 300), and anything else drops nothing.
			int n = GameState.Random.Next(0, 300);
			if (n < 5)
				level.CreateItem(new Items.HealthPickup(level, 
					new Vector2(CollisionBoundingRectangle.Center.X, (int)CollisionBoundingRectangle.Center.Y)));
			else if (n == 20)
				level.CreateItem(new Items.LifePickup(level,
					new Vector2(CollisionBoundingRectangle.Center.X, (int)CollisionBoundingRectangle.Center.Y)));
			var retval = new List<VisualEffectState>();

			// Picks one of the four EnemyExplosion effects, index 0 to 3.
			int ind = GameState.Random.Next(4);

			retval.Add(VisualEffects.EnemyExplosion[ind]);

			return retval;
		}

		public virtual void InflictDamage(int damage)
		{
			// hp may go below zero; any result of zero or less counts as death.
			hp -= damage;
			if (hp <= 0)
			{
				isActive = false;
				deathSound.Play();
				GameState.Points += points;

				// Do enemy death effects.
				var effects = DeathEffects();

				foreach (VisualEffectState state in effects)
					level.CreateEffect(state, Position);
			}
		}

		protected Vector2 calculateTilePosition()
		{
			// The column comes from Position.X plus half the collision width, in 32-unit tiles.
			// For example, x 100 and width 64 give floor(132 / 32) = 4. The row is
			// floor(Position.Y / 24).
			var center = Position.X + collisionLocalBounds.Width / 2;
			var tileX = (int)Math.Floor(center / 32.0f);
			var tileY = (int)Math.Floor(Position.Y / 24.0f);

			return new Vector2(tileX, tileY);
		}

		protected Vector2 calculatePlayerTilePosition()
		{
			var center = level.Player.Position.X + level.Player.BoundingRectangle.Width / 2;
			var tileX = (int)Math.Floor(center / 32.0f);
			var tileY = (int)Math.Floor(level.Player.Position.Y / 24.0f);

			return new Vector2(tileX, tileY);
		}

		public bool IsOnScreen()
		{
			// Strictly between the camera position and the visible edge, unless updateOffScreen
			// overrides.
			return updateOffScreen || (position.X < level.VisibleEdge && position.X > level.CameraPosition);
		}

		/// <summary>
		/// Is the enemy the same level as the player?
		/// </summary>
		protected bool levelWithPlayer()
		{
			// Compares tile rows only; columns are ignored.
			return calculateTilePosition().Y == calculatePlayerTilePosition().Y;
		}

		protected virtual void handleCollisions()
		{
			// Get the enemy's bounding rectangle and find neighboring tiles.
			Rectangle bounds = CollisionBoundingRectangle;
			// Right and Bottom are exclusive, hence Ceiling minus 1. For example, a box from x 30
			// to 64 spans columns floor(30 / 32) = 0 through ceil(64 / 32) - 1 = 1.
			int leftTile = (int)Math.Floor((float)bounds.Left / 32.0f);
			int rightTile = (int)Math.Ceiling(((float)bounds.Right / 32.0f)) - 1;
			int topTile = (int)Math.Floor((float)bounds.Top / 24.0f);
			int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / 24.0f)) - 1;


			// For each potentially colliding tile,
			for (int y = topTile; y <= bottomTile; ++y)
				for (int x = leftTile; x <= rightTile; ++x)
				{
					// If this tile is collidable,
					TileCollision collision = Level.GetCollision(x, y);
					if (collision != TileCollision.Passable)
					{
						// Determine collision depth (with direction) and magnitude.
						Rectangle tileBounds = Level.GetBounds(x, y);
						Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
						if (depth != Vector2.Zero)
						{
							float absDepthX = Math.Abs(depth.X);
							float absDepthY = Math.Abs(depth.Y);

							// Resolve the collision along the shallow axis.
							if (absDepthY < absDepthX)
							{
								position = new Vector2(Position.X, Position.Y + depth.Y);
								bounds = CollisionBoundingRectangle;
							}
							else
							{
								position = new Vector2(Position.X + depth.X, Position.Y);
								bounds = CollisionBoundingRectangle;
							}
						}
					}
				}
		}

		protected void swarm(GameTime gameTime)
		{
			float frequency = 6.0f;

			// Keeps the x amplitude from flipping in the same frame as the y amplitude.
			bool changedYDirection = false;

			previousPosition.X = position.X;
			previousPosition.Y = position.Y;

			double t = gameTime.TotalGameTime.TotalSeconds * frequency;

			// Bounce along a sine curve over time.
			newYBounce = (float)Math.Sin(t) * yBounceHeight * CollisionBoundingRectangle.Height;

			// When the sine changes sign, there is a 70 percent chance of negating the amplitude,
			// which reverses the bob at random.
			if (Math.Sign(newYBounce) != Math.Sign(yBounce))
			{
				if (GameState.Random.Next(100) < 70)
				{
					yBounceHeight *= -1;
					changedYDirection = true;
				}
			}
			yBounce = newYBounce;

			position.Y += yBounce;

			t = gameTime.TotalGameTime.TotalSeconds * frequency;

			newXBounce = (float)Math.Cos(t) * xBounceHeight * CollisionBoundingRectangle.Height;
			if (Math.Sign(newXBounce) != Math.Sign(xBounce))
			{
				if (GameState.Random.Next(100) < 70 && !changedYDirection)
				{
					xBounceHeight *= -1;
				}
			}
			xBounce = newXBounce;

			position.X += xBounce;
			flip = SpriteEffects.None;
			// atan gives -pi/2 to pi/2. Adding pi when x did not decrease turns the sprite to face
			// the other way along its motion.
			rotation = (float)Math.Atan((previousPosition.Y - position.Y) / (previousPosition.X - position.X));
			if (previousPosition.X <= position.X)
				rotation += (float)Math.PI;
		}

		protected void moveToward(GameTime gameTime, Vector2 destination)
		{
			// Steps speed × seconds along the straight line to the destination. On overshoot it
			// snaps x, or else y (one axis per call), so repeated calls land exactly on the
			// target. For example, y 100 to 110 at speed 512 and 1/60 s goes to 108.53, and the
			// next step snaps to 110.
			if (position != destination)
			{
				float dx = destination.X - position.X;
				float dy = destination.Y - position.Y;
				Vector2 direction = new Vector2(dx, dy);
				direction.Normalize();
				direction *= (float)gameTime.ElapsedGameTime.TotalSeconds * e;
				position += direction;
				if ((direction.X < 0.0f && position.X < destination.X) || (direction.X > 0.0f && position.X > destination.X))
				{
					position.X = destination.X;
				}
				else if ((direction.Y < 0.0f && position.Y < destination.Y) || (direction.Y > 0.0f && position.Y > destination.Y))
				{
					position.Y = destination.Y;
				}
			}
		}

		public virtual void Update(GameTime gameTime)
		{
			// Collisions are resolved first, then the contact cooldown is counted down.
			handleCollisions();

			countDownCollisionTimer(gameTime);
		}

		/// <summary>
		/// Counts down the cooldown that reading CollisionDamage starts. An override that skips
		/// Enemy.Update calls this itself, or its contact hurts only once.
		/// </summary>
		protected void countDownCollisionTimer(GameTime gameTime)
		{
			if (collisionTimer > 0.0f)
				collisionTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
		}

		public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			// runAnimation is re-selected every frame, so a subclass that picks its own animation
			// in Update, such as GatewayEnemy, must override Draw.
			sprite.PlayAnimation(runAnimation);

			sprite.Draw(gameTime, spriteBatch, position, flip, color, rotation, scale);
		}
	}
}
