/*
 * A boss that alternates between an attack wind-up and one randomly chosen action. The wind-up
 * draws a growing preview for half a second, then fires a five-shot volley and picks action 0, 1
 * or 2. Action 0 draws and spawns up to four hard enemies, action 1 spins, rams toward the player
 * and returns home, and action 2 hops to random heights dropping three bombs. The wind-up helper
 * and Draw share elapsedDrawTime, drawTime and animation, so whatever the current wind-up sets is
 * what Draw reveals.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
    class Boss4 : BossEnemy
    {
        /// <summary>
        /// elapsedDrawTime is the number of seconds into the current wind-up, and zero means none
        /// is in progress. Both Draw and action 2 branch on that zero.
        /// </summary>
        private float elapsedDrawTime, drawTime;
        private bool attacking = true;

        private Animation animation;

        /// <summary>
        /// action picks the branch Update runs after the attack wind-up. numberDrawn counts enemies
        /// or bombs produced in the current action and is reset to 0 whenever the boss returns to
        /// attacking.
        /// </summary>
        private byte action, numberDrawn;

        private bool movingTowardPlayer;

        private Vector2 originalPosition;
        /// <summary>
        /// Holds this boss's live spawns so action 0 can cap them at 12.
        /// </summary>
        private List<Enemy> enemiesSpawned = new List<Enemy>();

        private Enemy currentEnemy;
        private Vector2 bombDestination;

        public Boss4(Level level, Vector2 position)
            : base(level, position, "Boss4", 5000, 20, 512)
        {
            points = 12000;

            level.Boss = this;
            // The level's boss health totals are added to rather than replaced.
            level.BossHP += 5000;
            level.MaxBossHP += 5000;

            originalPosition = new Vector2(position.X, position.Y);
            bombDestination = new Vector2(position.X, position.Y);

            attackLocalBounds = new Rectangle(2, 5, 9, 6);

            runAnimation.FrameCount = 1;
        }

        protected override void DoAttack()
        {
            // All five shots start half a frame width to the left of the boss's position and
            // differ only in the fourth argument: 0, ±128 and ±256.
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, 0, 1), position - new Vector2(runAnimation.FrameWidth / 2f, 0));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, 128, 1), position - new Vector2(runAnimation.FrameWidth / 2f, 0));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, -128, 1), position - new Vector2(runAnimation.FrameWidth / 2f, 0));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, 256, 1), position - new Vector2(runAnimation.FrameWidth / 2f, 0));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, -256, 1), position - new Vector2(runAnimation.FrameWidth / 2f, 0));
        }

        /// <summary>
        /// Shifts the boss right by elapsed/drawTime of a frame width each call, so a full wind-up
        /// moves it one frame width. Y jitters by −4 to 4 pixels, clamped between
        /// originalPosition.Y and one frame height below it. It returns true, and resets the timer,
        /// once drawTime seconds have built up.
        /// </summary>
        private bool doDrawingUpdate(GameTime gameTime, float drawTime, Animation animation)
        {
            this.drawTime = drawTime;
            this.animation = animation;

            var elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            var ySpeed = GameState.Random.Next(-4, 5);
            position = new Vector2(position.X + (elapsedTime / drawTime * animation.FrameWidth), MathHelper.Clamp(position.Y + ySpeed, originalPosition.Y, originalPosition.Y + animation.FrameHeight));

            elapsedDrawTime += elapsedTime;

            if (elapsedDrawTime >= drawTime)
            {
                elapsedDrawTime = 0;
                return true;
            }

            return false;
        }

        public override void Update(GameTime gameTime)
        {
            countDownCollisionTimer(gameTime);

            // Drops spawns that are inactive or off screen, so they no longer count toward the cap
            // of 12.
            for (var i = 0; i < enemiesSpawned.Count; i++)
            {
                if (!enemiesSpawned[i].IsActive || !enemiesSpawned[i].IsOnScreen())
                {
                    enemiesSpawned.RemoveAt(i);
                }
            }

            // The wind-up returns early, so no action runs in the same frame.
            if (attacking)
            {
                var drawingUpdateState = doDrawingUpdate(gameTime, .5f, new Animation(ProjectileStates.EnemyGun3.Texture, .1f, false));
                if (drawingUpdateState)
                {
                    DoAttack();
                    attacking = false;
                    // Next(3) gives 0–2. Snapping back to originalPosition undoes the drift from
                    // the wind-up, and movingTowardPlayer arms the charge for action 1.
                    action = (byte)GameState.Random.Next(3);
                    position.X = originalPosition.X;
                    position.Y = originalPosition.Y;
                    movingTowardPlayer = true;
                }
                return;
            }

            if (action == 0)
            {
                if (numberDrawn < 4)
                {
                    // One enemy is created and held across frames while its own animation serves
                    // as the wind-up preview. It joins the level only when that wind-up completes.
                    if (currentEnemy == null)
                    {
                        var randomEnemy = GameState.Random.Next(3);
                        switch (randomEnemy)
                        {
                            // Spawns are placed one frame height below originalPosition and left
                            // of it by half the frame width minus 32 (16 for the swarm type). With
                            // a 128-pixel frame, that is 32 pixels left.
                            case 0: currentEnemy = new ChargingHardEnemy(level, originalPosition - new Vector2(runAnimation.FrameWidth / 2f - 32, -runAnimation.FrameHeight)); break;
                            case 1: currentEnemy = new SwarmHardEnemy(level, originalPosition - new Vector2(runAnimation.FrameWidth / 2f - 16, -runAnimation.FrameHeight)); break;
                            default: currentEnemy = new BouncingHardEnemy(level, originalPosition - new Vector2(runAnimation.FrameWidth / 2f - 32, -runAnimation.FrameHeight)); break;
                        }
                    }

                    // At 12 live spawns the action ends at once rather than waiting for a slot.
                    if (enemiesSpawned.Count < 12)
                    {
                        var drawingUpdateState = doDrawingUpdate(gameTime, .75f, currentEnemy.Animation);
                        if (drawingUpdateState)
                        {
                            numberDrawn += 1;
                            level.CreateEnemy(currentEnemy);
                            enemiesSpawned.Add(currentEnemy);
                            currentEnemy = null;
                            position.X = originalPosition.X;
                            position.Y = originalPosition.Y;
                        }
                    }
                    else
                    {
                        attacking = true;
                        numberDrawn = 0;
                    }
                }
                else
                {
                    attacking = true;
                    numberDrawn = 0;
                }
            }
            else if (action == 1)
            {
                // Action 1 runs in stages. First it rotates to π at π rad/s (about one second)
                // with contact damage 30. Then it chases while right of the player, and after that
                // it turns home. Next it spins on to 2π at twice the rate with an empty collision
                // box, moves back to originalPosition, and finally resets.
                if (rotation < (MathHelper.Pi))
                {
                    collisionDamage = 30;
                    collisionLocalBounds = new Rectangle(0, 0, 11, 18);
                    rotation += (float)(MathHelper.Pi * gameTime.ElapsedGameTime.TotalSeconds);
                }
                else
                {
                    // movingTowardPlayer is cleared once the boss passes the player, so the charge
                    // happens once per cycle even if the boss ends up right of the player again.
                    if (position.X > level.Player.Position.X && movingTowardPlayer)
                    {
                        moveToward(gameTime, level.Player.Position);
                    }
                    else
                    {
                        if (movingTowardPlayer)
                        {
                            movingTowardPlayer = false;
                            moveToward(gameTime, originalPosition);
                        }
                        else
                        {
                            if (rotation < MathHelper.TwoPi)
                            {
                                // An empty collision box means the spinning, retreating boss
                                // cannot hit the player.
                                collisionLocalBounds = new Rectangle(0, 0, 0, 0);
                                rotation += (float)(MathHelper.TwoPi * gameTime.ElapsedGameTime.TotalSeconds);
                            }
                            else
                            {
                                if (position != originalPosition)
                                {
                                    collisionLocalBounds = new Rectangle(0, 0, 0, 0);
                                    moveToward(gameTime, originalPosition);
                                }
                                else
                                {
                                    attacking = true;
                                    rotation = 0;
                                    // Restores the full-frame collision box and the contact damage
                                    // for the next cycle.
                                    collisionLocalBounds = new Rectangle(0, 0, runAnimation.FrameWidth, runAnimation.FrameHeight);
                                    collisionDamage = 20;
                                }
                            }
                        }
                    }
                }
            }
            else if (action == 2)
            {
                // Action 2 runs as a three-state cycle. If the boss is at bombDestination with no
                // wind-up running, it starts one. If a wind-up is running, it continues, and on
                // completion drops a bomb and picks a new destination. Otherwise it travels to the
                // destination.
                if (numberDrawn < 3)
                {
                    if ((position == bombDestination) && (elapsedDrawTime == 0))
                    {
                        // Overwriting originalPosition moves the boss's home, which later wind-up
                        // clamps, spawn points and returns use.
                        originalPosition = new Vector2(position.X, position.Y);

                        // This first call makes elapsedDrawTime positive, so the next frame takes
                        // the continuing branch.
                        doDrawingUpdate(gameTime, .25f, new Animation(ProjectileStates.EnemyBomb.Texture, .1f, true));
                    }
                    else if (elapsedDrawTime > 0)
                    {
                        var drawingUpdateState = doDrawingUpdate(gameTime, .25f, new Animation(ProjectileStates.EnemyBomb.Texture, .1f, true));
                        if (drawingUpdateState)
                        {
                            numberDrawn += 1;
                            level.EnemyFire(ProjectileStates.PencilBomb, position - new Vector2(runAnimation.FrameWidth / 2f, 0));
                            // Next(300, 551) gives a height of 300–550 at the same X as the
                            // current home.
                            bombDestination = new Vector2(originalPosition.X, GameState.Random.Next(300, 551));
                        }
                    }
                    else if (elapsedDrawTime == 0)
                    {
                        moveToward(gameTime, bombDestination);
                    }
                }
                else
                {
                    attacking = true;
                    numberDrawn = 0;
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // While a wind-up runs, the stored texture is drawn cropped to a width proportional to
            // progress. For example, 0.25 of 0.5 seconds on a 64-pixel frame shows 32 pixels. The
            // boss itself is drawn afterwards, on top.
            if (elapsedDrawTime > 0)
            {
                spriteBatch.Draw(animation.Texture, originalPosition - new Vector2(runAnimation.FrameWidth / 2f, runAnimation.FrameHeight / 2f),
                    new Rectangle(0, 0, (int)((elapsedDrawTime / drawTime) * animation.FrameWidth), animation.FrameHeight), Color.LightGray);
            }

            base.Draw(gameTime, spriteBatch);
        }
    }
}
