/*
 * The player ship. Each Update reads the gamepad and keyboard, integrates velocity with
 * acceleration and drag, and clamps the ship to the camera's safe area. It then pushes the ship
 * out of solid tiles, taking each touched tile's stored damage. Collision and attack damage drain
 * shields first and then defense-reduced HP kept in GameState; zero HP calls OnKilled, after which
 * Update and Draw do nothing. Weapon choice follows purchased upgrades and GameState flags, and a
 * boss fight locks horizontal velocity to zero.
 */
#region Using Statements
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BorderWars
{
    public class Player
    {
        // Constants
        private const float MoveAcceleration = 14000.0f;
        /// <summary>
        /// Minimum forward speed in pixels per second that ApplyPhysics holds when there is no
        /// horizontal input.
        /// </summary>
        private const float CruisingSpeed = 250.0f;
        private const float GroundDragFactor = 0.58f;
        /// <summary>
        /// Multiplier applied to velocity each physics step: a vertical speed of 100 becomes 65 on
        /// the next frame.
        /// </summary>
        private const float AirDragFactor = 0.65f;
        private const float MoveStickScale = 1.0f;

        // Animations
        private Animation engineAnimation;
        private Animation beamAnimation;
        private Animation shieldAnimation;

        // Sprite
        private AnimationPlayer sprite;
        private AnimationPlayer shield;
        private AnimationPlayer engine;

        // Sounds
        SoundEffect killedSound;
        SoundEffect jumpSound;
        SoundEffect fallSound;
        SoundEffect hitSound;

        Level level;
        public Level Level
        {
            get { return level; }
        }

        bool isAlive;
        public bool IsAlive
        {
            get { return isAlive; }
        }

        // Position
        Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        public Vector2 FiringPosition
        {
            // Shots spawn from the center of the bounding rectangle.
            get { return new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y); }
        }
        public Vector2 BeamFiringPosition
        {
            get { return new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y); }
        }
        /// <summary>
        /// Bottom edge of the bounds after the most recent collision pass.
        /// </summary>
        float previousBottom;

        // Velocity
        Vector2 velocity;
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        bool isPointBoosting = false;
        public bool IsPointBoosting
        {
            get { return isPointBoosting; }
        }
        /// <summary>
        /// Set by OnBossReached and cleared by OnKilled, OnReachedExit and ResetBossStatus; while
        /// true, ApplyPhysics zeroes horizontal velocity.
        /// </summary>
        public bool inBossFight = false;

        // Input parameters
        Vector2 movement;

        // Collision rectangle
        private Rectangle localBounds;

     
        /// Gets a rectangle which bounds this player in world space.
        public Rectangle BoundingRectangle
        {
            get
            {
                // Position is the ship's center, because the 64 by 64 sprite is drawn from
                // Position minus 32; the hit box is then offset and sized by
                // GameState.PlayerLocalBounds.
                int left = (int)Math.Round(Position.X - 32 +
                    GameState.PlayerLocalBounds.X);
                int top = (int)Math.Round(Position.Y - 32 +
                    GameState.PlayerLocalBounds.Y);

                return new Rectangle(left, top,
                    GameState.PlayerLocalBounds.Width,
                    GameState.PlayerLocalBounds.Height);
            }
        }

        /// <summary>
        /// Seconds of invincibility left; Update keeps it between 0 and 2, and a boost sets it to
        /// 2.
        /// </summary>
        private float invincibilityTimer;
        /// <summary>
        /// Counts down only while fire is held; releasing the button resets it to 0.
        /// </summary>
        private float fireDelay;
        /// <summary>
        /// Counts down on every frame whether or not the beam button is held.
        /// </summary>
        private float beamDelay;
        /// <summary>
        /// Holds the x value passed to OnBossReached.
        /// </summary>
        private int bossX;
     

        public Player(Level level, Vector2 position)
        {
            this.level = level;

            LoadContent();
            // Content is loaded before Reset so the sounds and animations exist before the first
            // Update.
            Reset(position);
        }
   
        public void LoadContent()
        {
            isPointBoosting = false;
            engineAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/enginefire_base"), 0.1f, true);
            shieldAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/Shield"), 0.1f, true);
            beamAnimation = new Animation(Level.Content.Load<Texture2D>("Sprites/Player/beam"), 0.1f, false);

            // update hit box based on ship size
            int width = 64;
            int height = 64;
            // For a 64-pixel ship this yields (19, 19, 44, 44), since 0.3 * 64 = 19.2 and 0.7 * 64
            // = 44.8 are truncated.
            localBounds = new Rectangle((int)(0.3 * width), (int)(0.3 * height), (int)(0.7 * width), (int)(0.7 * height));

            killedSound = Level.Content.Load<SoundEffect>("Sounds/die");
            hitSound = Level.Content.Load<SoundEffect>("Sounds/Hit");
        }

      
        /// Resets the player to life.
        public void Reset(Vector2 position)
        {
            // Reset restores position, velocity and life only; timers, shields and HP keep their
            // values.
            Position = position;
            Velocity = Vector2.Zero;
            isAlive = true;
        }
     
        /// Handles input, performs physics, and animates the player sprite.
        public void Update(GameTime gameTime)
        {
            // A dead ship takes no input and moves no further until Reset.
            if (!IsAlive)
                return;

            // Input is read before physics so this frame's movement drives this frame's step.
            GetInput(gameTime);
            ApplyPhysics(gameTime);

            // if the ship has travelled *too* far to the west... oops!
            if (Position.X < level.CameraPosition + GameState.TitleSafeArea.Left + (BoundingRectangle.Width / 2f) - .05f)
                level.Player.OnKilled(null);

            // update the shield
            invincibilityTimer = MathHelper.Clamp(invincibilityTimer - (float)gameTime.ElapsedGameTime.TotalSeconds, 0, 2.0f);

            // play sound for shield
            if (invincibilityTimer > 0 && (invincibilityTimer % 0.52f) < 0.03)
                SoundHelper.PlayerShieldUp.Play();
            // Movement is cleared after physics so a frame without input never reuses stale
            // values.
            movement.X = 0;
            movement.Y = 0;
        }
   
        private void GetInput(GameTime gameTime)
        {
            
            GamePadState gamePad = GamePad.GetState(GameState.ActiveController);
            KeyboardState keyboard = Keyboard.GetState();

            // Only the left stick drives movement; its Y is negated because stick-up is positive
            // while screen Y grows downward.
            movement.X = gamePad.ThumbSticks.Left.X * MoveStickScale;
            movement.Y = -gamePad.ThumbSticks.Left.Y * MoveStickScale;

            // Each axis has a 0.5 dead zone: smaller deflections snap to 0, while larger ones pass
            // through unchanged.
            if (Math.Abs(movement.X) < 0.5f)
                movement.X = 0;
            if (Math.Abs(movement.Y) < 0.5f)
                movement.Y = 0;

            if (gamePad.IsButtonDown(Buttons.A) || keyboard.IsKeyDown(Keys.Space))
            {
                // While fire is held, a shot goes out when the delay reaches 0, and the delay
                // counts down only on the frames that do not fire.
                if (fireDelay <= 0)
                {
                    DoAttack();
                    fireDelay = GameState.FiringDelay;
                }
                else
                    fireDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else if (gamePad.IsButtonUp(Buttons.A) && keyboard.IsKeyUp(Keys.Space))
            { 
                // Releasing fire clears the delay, so the next press shoots at once.
                fireDelay = 0f;
            }
            // The beam fires on any frame the button is held once beamDelay has run down.
            if (gamePad.IsButtonDown(Buttons.X) || keyboard.IsKeyDown(Keys.RightControl))
            {
                // do a "beaming power-up"
                if (beamDelay <= 0)
                {
                    DoBeamAttack();

                    beamDelay = GameState.BeamFiringDelay;
                }
            }


            // Frame time is capped at 3 seconds per step; the delay keeps falling below 0 while
            // unused, so the beam stays ready.
            beamDelay -= MathHelper.Clamp((float)gameTime.ElapsedGameTime.TotalSeconds, 0, 3.0f);

            // point boost only works for the Xbox controller right now
            InputHelper.OnYButtonDown = delegate
            {
                isPointBoosting = true;
            };
            InputHelper.OnYButtonUp = delegate
            {
                isPointBoosting = false;
            };
            InputHelper.OnRBButtonPressed = delegate
            {
                // The special weapon index is incremented with no wrap applied here.
                GameState.CurrentSpecialWeapon += 1;
            };
            InputHelper.OnBButtonPressed = DoSpecialAttack;
        }
      
        /// Calculates the player's velocity and position.
        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;


            Vector2 previousPosition = Position;

            // Acceleration scales with stick deflection: a full right deflection over 1/60 second
            // adds about 233 pixels per second.
            velocity = velocity + (movement * MoveAcceleration * elapsed);

            if(movement.X == 0)
            {
                // With no horizontal input, X velocity is dragged and then held between
                // CruisingSpeed and MaxSpeed, so 400 drops to 260 while 300 would drop to 195 and
                // be raised to 250.
                velocity.X = MathHelper.Clamp(velocity.X * AirDragFactor, CruisingSpeed, GameState.MaxSpeed);
            }
            // Vertical drag applies on every frame, with or without input.
            velocity.Y = velocity.Y * AirDragFactor;
            // Backward speed is limited to MaxSpeed minus CruisingSpeed: with MaxSpeed 500 the
            // allowed range is -250 to 500.
            velocity.X = MathHelper.Clamp(velocity.X, -GameState.MaxSpeed + CruisingSpeed, GameState.MaxSpeed);
            velocity.Y = MathHelper.Clamp(velocity.Y, -GameState.MaxSpeed, GameState.MaxSpeed);



            // Applied after the clamps, so during a boss fight only vertical motion remains.
            if (inBossFight)
            {
                velocity.X = 0;
            }

            // X is clamped between the left safe edge plus half the ship width and the right safe
            // edge of the camera view; Y is not clamped here.
            Position = new Vector2(
                MathHelper.Clamp(Position.X + (velocity.X * elapsed), level.CameraPosition + GameState.TitleSafeArea.Left + (level.Player.BoundingRectangle.Width / 2f), level.CameraPosition + GameState.TitleSafeArea.Right),//we really only want no westward movement and no leaving the screen
                Position.Y + (velocity.Y * elapsed));

            // Collisions run after the move so they can push the ship back out of tiles.
            HandleCollisions();

            // If the collision stopped us from moving, reset the velocity to zero.
            if (Position.X == previousPosition.X)
                velocity.X = 0;
            if (Position.Y == previousPosition.Y)
                velocity.Y = 0;
            
            // While invincible, the velocity left after collision handling is doubled each frame;
            // the next frame's clamps still bound it.
            if(invincibilityTimer > 0)
            {
                // apply a force push away from obstacle
                velocity = velocity * 2;
            }
        }
        private void HandleCollisions()
        {
            // Get the player's bounding rectangle and find neighboring tiles.
            Rectangle bounds = BoundingRectangle;
            // Tiles are 32 wide and 24 tall; bounds spanning X 70 to 110 cover tile columns 2
            // through 3, because 110 / 32 = 3.44 rounds up to 4, minus 1.
            int leftTile = (int)Math.Floor((float)bounds.Left / 32f);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / 32f)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / 24f);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / 24f)) - 1;

            // For each potentially colliding tile,
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    // If this tile is collidable,
                    TileCollision collision = Level.GetCollision(x, y);
                    // GetCollision is called even for indices outside the grid; the bounds check
                    // below only guards the Tiles array access.
                    if (collision != TileCollision.Passable)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = Level.GetBounds(x, y);
                        Vector2 depth = bounds.GetIntersectionDepth(tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            // damage tile, unless the ship is dead (an earlier tile can kill it)
                            if (isAlive && x >= 0 && x < level.Tiles.GetLength(0) && y >= 0 && y < level.Tiles.GetLength(1))
                            {
                                InflictAttackDamage(Level.Tiles[x, y].Damage);
                                Level.Tiles[x, y].Damage = 0;
                            }
                            

                            // The ship is pushed out along the axis of smaller penetration: a
                            // depth of (5, -3) moves it up by 3 pixels.
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Resolve the collision along the shallow axis.
                            if (absDepthY < absDepthX)
                            {
                                // Resolve the collision along the Y axis.
                               
                                Position = new Vector2(Position.X, Position.Y + depth.Y);
                                // Perform further collisions with the new bounds.
                                bounds = BoundingRectangle;
                            }
                            else
                            {
                                // Resolve the collision along the X axis.
                                Position = new Vector2(Position.X + depth.X, Position.Y);
                                // Perform further collisions with the new bounds.
                                bounds = BoundingRectangle;
                            }
                        }
                    }
                }
            }

            // Save the new bounds bottom.
            previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Upgrades are checked from strongest to weakest and the first match fires; Contains gets
        /// a newly built instance, so a match depends on how the list's elements compare for
        /// equality.
        /// </summary>
        public void DoAttack()
        {
            // do a stronger attack if the upgrade is available
            if (GameState.UpgradesPurchased.Contains(new Upgrades.Attack3Upgrade()))
            {
                SoundHelper.PlayerAttack3.Play();
                Level.PlayerFire(ProjectileStates.Gun3);
                return;
            }

            // do a stronger attack if the upgrade is available
            if (GameState.UpgradesPurchased.Contains(new Upgrades.Attack2Upgrade()))
            {
                SoundHelper.PlayerAttack2.Play();
                Level.PlayerFire(ProjectileStates.Gun2);
                return;
            }

            if (GameState.UpgradesPurchased.Contains(new Upgrades.Attack1Upgrade()))
            {
                SoundHelper.PlayerAttack1.Play();
                Level.PlayerFire(ProjectileStates.Gun1);
                return;
            }

            // With none of the attack upgrades, the base gun Gun0 fires.
            SoundHelper.PlayerAttack0.Play();
            Level.PlayerFire(ProjectileStates.Gun0);
        }

        public void DoBeamAttack()
        {
            // Without beam weapons nothing fires, but the caller in GetInput still resets
            // beamDelay.
            if (GameState.HasBeamWeapons)
            {
                SoundHelper.PlayerBeam.Play();
                Level.PlayerBeamFire();
            }
        }

        public void DoSpecialAttack()
        {
            // Dispatch on CurrentSpecialWeapon; a value that matches none of the three types does
            // nothing.
            if (GameState.CurrentSpecialWeapon == (int)(GameState.SpecialWeaponTypes.Missile))
            {
                SoundHelper.PlayerMissileFire.Play();
                Level.PlayerFire(ProjectileStates.PlayerMissile);
                GameState.Missiles--;
            }
            else if (GameState.CurrentSpecialWeapon == (int)(GameState.SpecialWeaponTypes.Bomb))
            {
                SoundHelper.BombFire.Play();
                Level.PlayerFire(ProjectileStates.PlayerBomb);
                GameState.Bombs--;
            }
            else if (GameState.CurrentSpecialWeapon == (int)(GameState.SpecialWeaponTypes.Boost))
            {
                SoundHelper.PlayerShieldUp.Play();
                GameState.Boosts--;
                // A boost grants 2 seconds of invincibility, the maximum that Update allows.
                invincibilityTimer = 2.0f;
            }
        }

        /// <summary>
        /// Shields absorb first and any overflow passes through: 20 shields hit for 35 go to -15,
        /// so shields become 0 and 15 damage continues. In arcade mode any positive hit counts as
        /// 100 and defense is skipped.
        /// </summary>
        public void InflictCollisionDamage(int damage)
        {
            if (invincibilityTimer > 0)
                return;

            if (GameState.Arcade && damage > 0)
                damage = 100;

            // check if there are shields to absorb hit
            if (GameState.Shields > 0)
            {
                if (damage > 0)
                {
                    InputHelper.Vibrate(0.3f, 0.3f, 0.3f);
                    SoundHelper.PlayerShieldsHit.Play();
                }
                GameState.Shields -= damage;
                damage = 0;
                
                // not enough to absorb - remainder of damage remains after draining shields
                if (GameState.Shields < 0)
                {
                    damage = Math.Abs(GameState.Shields);
                    GameState.Shields = 0;
                }
            }
            
            // impact can only put a scratch in the armor...
            if (GameState.Arcade)
                GameState.PlayerHP -= damage;
            else
                GameState.PlayerHP -= (int)(MathHelper.Clamp((float)(damage - (int)(GameState.CollisionDefense / (10.0) * damage)), 0, GameState.MaxHP));

            // Tests damage before defense reduction, so feedback plays whenever damage got past
            // the shields.
            if(damage > 0 && GameState.PlayerHP > 0)
            {
                InputHelper.Vibrate(0.5f, 0.5f, 0.5f);
                SoundHelper.PlayerHit.Play();
                SoundHelper.PaperCrumple.Play();
            }
            // Death is checked on every call, even when this hit dealt nothing.
            if (GameState.PlayerHP <= 0)
            {
                InputHelper.Vibrate(0.5f, 1.0f, 1.0f);
                OnKilled(null);
            }
            
        }

        /// <summary>
        /// Same shield-then-HP flow as InflictCollisionDamage, reduced by AttackDefense instead of
        /// CollisionDefense; tile damage from HandleCollisions also comes through here.
        /// </summary>
        public void InflictAttackDamage(int damage)
        {
            if (invincibilityTimer > 0)
                return;

            if (GameState.Arcade && damage > 0)
                damage = 100;

            // check if there are shields to absorb hit
            if (GameState.Shields > 0)
            {
                if (damage > 0)
                {
                    InputHelper.Vibrate(0.3f, 0.3f, 0.3f);
                    SoundHelper.PlayerShieldsHit.Play();
                }
                GameState.Shields -= damage;
                damage = 0;

                // not enough to absorb - remainder of damage remains after draining shields
                if (GameState.Shields < 0)
                {
                    damage = Math.Abs(GameState.Shields);
                    GameState.Shields = 0;
                }

            }

            // apply defense values if neccessary
            if (GameState.Arcade)
                GameState.PlayerHP -= damage;
            else
                GameState.PlayerHP -= (int)(MathHelper.Clamp((float)(damage - (int)(GameState.AttackDefense / (10.0) * damage)), 0, GameState.MaxHP));


            // Unlike the collision path, hull-hit feedback also requires the shields to be empty.
            if (damage > 0 && GameState.PlayerHP > 0 && GameState.Shields <= 0)
            {
                InputHelper.Vibrate(0.5f, 0.5f, 0.5f);
                SoundHelper.PlayerHit.Play();
                SoundHelper.PaperCrumple.Play();
            }
            if (GameState.PlayerHP <= 0)
            {
                InputHelper.Vibrate(0.5f, 1.0f, 1.0f);
                OnKilled(null);
            }
            
        }
 
        /// Called when the player has been killed.
        /// <param name="killedBy">The enemy who killed the player.</param>
        public void OnKilled(Enemy killedBy)
        {
            // Update and Draw skip a dead player, and leaving the boss-fight state frees
            // horizontal movement again.
            isAlive = false;
            inBossFight = false;

            GameState.Lives--;
            // HP is refilled for the next life at the moment of death.
            GameState.PlayerHP = GameState.MaxHP;
            Level.CreateEffect(VisualEffects.EnemyExplosion[0], Position);

            killedSound.Play();
        }

        public void OnReachedExit()
        {
            inBossFight = false;
        }

        public void OnBossReached(int x)
        {
            // Stores the given x and turns on the boss meter along with the boss-fight state.
            bossX = x;
            inBossFight = true;
            Level.ShowBossMeter = true;
        }

        public void ResetBossStatus()
        {
            inBossFight = false;
            Level.ShowBossMeter = false;
        }

       
        /// Draws the animated player.
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {

                // The ship image is drawn as a 64 by 64 square centered on Position.
                spriteBatch.Draw(GameState.PlayerImage, new Rectangle((int)Position.X - 32, (int)Position.Y - 32, 64, 64), Color.White);

                // An active invincibility timer takes priority and draws an orange shield;
                // otherwise any remaining shields are drawn in a blue tint.
                if (invincibilityTimer > 0)
                {
                    shield.PlayAnimation(shieldAnimation);
                    // draw shield

                    shield.Draw(gameTime, spriteBatch, new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y), SpriteEffects.None, Color.Orange, 0f, 1f);
                }
                else if (GameState.Shields > 0)
                {
                    shield.PlayAnimation(shieldAnimation);
                    // draw shield
                    float blue = (float)GameState.Shields / 50;
                    Color color = new Color((float)blue * 0.16f, (float)blue * 0.90f, blue);

                    shield.Draw(gameTime, spriteBatch, new Vector2(BoundingRectangle.Center.X, BoundingRectangle.Center.Y), SpriteEffects.None, color, 0f, 1f);
                }

                //draw engine fire
                engine.PlayAnimation(engineAnimation);
                // Engine fire is drawn 20 pixels right of the hit box's left edge, centered
                // vertically.
                engine.Draw(gameTime, spriteBatch, new Vector2(BoundingRectangle.Left + 20, BoundingRectangle.Center.Y), SpriteEffects.None);

            }
        }
    }
}
