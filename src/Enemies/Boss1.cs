/*
 * Boss enemy that repeats a pass: it moves to one height, sweeps to the far x point, fires a
 * five-shot fan on arrival and sweeps back. Three shields guard it, one at a time. currentShield
 * holds the phase: 0 to 2 means that shield is up and takes the damage; -(k+1) means shield k has
 * just broken and the body is exposed. Update turns -(k+1) into k+1 when the boss gets back from
 * fleeing, so the next shield comes up. At 3 no shield is left. InflictDamage changes the shield
 * and flee state, Update uses it to move and to pick the shield sprite, and Draw tints the shield
 * by how strong it still is.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BorderWars.Enemies
{
    class Boss1 : BossEnemy
    {
        #region Properties
        /// <summary>
        /// Strength left in each of the three shields, read through currentShield while it is 0 to
        /// 2. Each one starts at 300 in the constructor.
        /// </summary>
        int[] shields;
        /// <summary>
        /// xPattern holds the two horizontal turning points: the start X and a point 450 to its
        /// right. yPattern holds the six heights, indexed by currentY, and each pass visits the
        /// next one.
        /// </summary>
        float[] xPattern;
        float[] yPattern;
        int currentShield;
        int currentX;
        int currentY;
        AnimationPlayer shieldSprite;

        // Shields
        Animation topLeftShield;
        Animation topRightShield;
        Animation bottomShield;
        Animation[] live;

        /// <summary>
        /// Damage taken since the body was last exposed. Together with damageInterval it limits
        /// each exposure to 100 points, after which the boss flees.
        /// </summary>
        int damageDone;
        int damageInterval = 100;
        /// <summary>
        /// Set when a sweep leaves xPattern[1] and cleared when it comes back, so the vertical move
        /// to the next height happens only between sweeps.
        /// </summary>
        bool movingHorizontally;
        bool fleeing;
        /// <summary>
        /// Counts finished passes. It goes back to 0 when it would reach 5.
        /// </summary>
        int passes = 0;
        #endregion

        #region Initialization
        /// <summary>
        /// Makes this the level's boss and adds its 400 to the level's current and maximum boss
        /// totals.
        /// </summary>
        public Boss1(Level level, Vector2 position)
            : base(level, position, "Boss1", 400, 20f, 256f)
        {
            points = 6000;
            xPattern = new float[] { position.X, position.X + 450 };
            yPattern = new float[] { 300,550,425,550,300,425 };
            updateOffScreen = true;

            // set the level's Boss to this
            level.Boss = this;
            level.BossHP += 400;
            level.MaxBossHP += 400;

            shields = new int[] { 300,300,300 };
            currentShield = 0;
            shieldSprite = new AnimationPlayer();
            topLeftShield = new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/shield0"), 0.1f, true);
            topRightShield = new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/shield1"), 0.1f, true);
            bottomShield = new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/shield2"), 0.1f, true);
            // Body animations chosen by phase. Indices 3 to 5 are used when shields 0 to 2 break,
            // and 0 to 2 when the matching exposure ends.
            live = new Animation[7] { new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/Live0"), 0.1f, true),
                                      new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/Live1"), 0.1f, true), 
                                      new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/Live2A"), 0.1f, true), 
                                      new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/LiveA"), 0.1f, true),
                                      new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/Live0A"), 0.1f, true),
                                      new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/Live1A"), 0.1f, true), 
                                      new Animation(GameState.Content.Load<Texture2D>("Sprites/Boss1/Live2A"), 0.1f, true) };
            shieldSprite.PlayAnimation(topLeftShield);

            // Until the first shield breaks, the attack box is the shield frame, centred inside
            // the body frame.
            attackLocalBounds = new Rectangle((int)(runAnimation.FrameWidth - shieldSprite.Animation.FrameWidth) / 2, (int)(runAnimation.FrameHeight - shieldSprite.Animation.FrameHeight) / 2, shieldSprite.Animation.FrameWidth, shieldSprite.Animation.FrameHeight);
        }
        #endregion

        #region Functions
        public override List<VisualEffectState> DeathEffects()
        {
            // The list from the base call is thrown away, and only the single explosion built here
            // is returned.
            base.DeathEffects();
            List<VisualEffectState> effects = new List<VisualEffectState>();
            effects.Add(new VisualEffectState(GraphicsHelper.EnemyExplosion3, 0.1f, 3.0f, 0.0f, Vector2.Zero));
            return effects;
        }

        protected override void DoAttack()
        {
            SoundHelper.EnemyAttack3.Play();
            // Five shots fired around the boss. One goes straight with 0 as the fourth argument. A
            // pair starts 20 units above and below with 128 and -128. A pair starts from the
            // centre with 256 and -256.
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, 0, 1.0f), position);
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, 128, 1.0f), position - new Vector2(0,20));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, -128, 1.0f), position + new Vector2(0, 20));
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, 256, 1.0f), position);
            level.EnemyFire(new ProjectileState(GraphicsHelper.EnemyGun3, 20, -1024f, -256, 1.0f), position);
        }

        public override void InflictDamage(int damage)
        {
            // Hits taken off screen are ignored completely, shields included.
            if (!IsOnScreen())
            {
                return;
            }
            if (currentShield >= 0 && currentShield < 3)
            {
                shields[currentShield] -= damage;
                if (shields[currentShield] <= 0)
                {
                    // A spent shield turns currentShield into -(index+1), so breaking shield 0
                    // gives -1. The attack box moves to x = 15 + 35·index, which is 15, 50 or 85,
                    // with a size of 35×70.
                    currentShield = -(int)(MathHelper.Clamp(currentShield + 1, 0, shields.Length));
                    attackLocalBounds = new Rectangle(15 + ((-currentShield - 1) * 35), 10, 35, 70);
                    collisionLocalBounds = new Rectangle(30, 70, 98,58);
                    // 3 - currentShield - 1 picks live[3], live[4] or live[5] for -1, -2 or -3.
                    runAnimation = live[3-currentShield-1];
                }
            }
            else
            {
                // Damage reaches the base in pieces that stop at damageInterval. With damageDone
                // at 90 and a hit of 20, only 10 is passed on, the counter resets and the boss
                // starts to flee with an explosion at the centre of its attack box.
                if (damageDone + damage > damageInterval)
                {
                    damage = damageInterval - damageDone;
                    damageDone = 0;
                    fleeing = true;
                    level.CreateEffect(VisualEffects.EnemyExplosion[GameState.Random.Next(4)], new Vector2(AttackBoundingRectangle.Center.X, AttackBoundingRectangle.Center.Y));
                    if (currentShield < 3)
                    {
                        // Runs only during a broken-shield phase (-1 to -3) and picks live[0],
                        // live[1] or live[2]. At 3 the animation is left as it is.
                        runAnimation = live[-currentShield - 1];
                    }
                }
                else
                {
                    damageDone += damage;
                }
                base.InflictDamage(damage);
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
            // The shield is drawn only while a shield animation plays. Its colour goes from
            // DarkMagenta at 0 to Magenta at 300, so 150 gives the midpoint.
            if (shieldSprite.IsPlaying)
                shieldSprite.Draw(gameTime, spriteBatch, position, SpriteEffects.None, Color.Lerp(Color.DarkMagenta, Color.Magenta, shields[currentShield] / 300f), 0.0f, 1.0f);
        }

        public override void Update(GameTime gameTime)
        {
            countDownCollisionTimer(gameTime);

            // e is 512 whenever the body is exposed, the boss is fleeing or no shield is left, and
            // 256 while a shield is up.
            if (currentShield < 0 || fleeing || currentShield >= 3)
                e = 512;
            else
                e = 256;

            // Fleeing sets the horizontal target to xPattern[1], so a sweep that is still going
            // turns back at once.
            if (fleeing)
            {
                currentX = 1;
            }

            // These branches make one pass: settle at yPattern[currentY], sweep from xPattern[1]
            // to xPattern[0], fire there, return to xPattern[1], then move on to the next height.
            // Positions are compared with ==, so a branch is taken only on the frame the position
            // equals its target exactly.
            if (position.Y != yPattern[currentY] && !movingHorizontally)
            {
                moveToward(gameTime, new Vector2(position.X, yPattern[currentY]));
            }
            else if (position.X == xPattern[1] && !movingHorizontally)
            {
                // Leaving xPattern[1] starts the sweep toward xPattern[0].
                movingHorizontally = true;
                currentX = 0;
                moveToward(gameTime, new Vector2(xPattern[0], position.Y));
            }
            else if (position.X == xPattern[0])
            {
                // The first pass also lands here, because the boss starts at xPattern[0].
                currentX = 1;
                DoAttack();
                moveToward(gameTime, new Vector2(xPattern[1], position.Y));
            }
            else if (position.X == xPattern[1])
            {

                // Getting back from a flee after a broken shield turns -(k+1) into k+1. This
                // raises the next shield and gives back a 192×192 attack box centred on the body
                // frame. After the third shield the result is 3, and no shield is left.
                if (fleeing && currentShield < 0)
                {
                    currentShield = -currentShield;
                    attackLocalBounds = new Rectangle((int)(runAnimation.FrameWidth - 192) / 2, (int)(runAnimation.FrameHeight - 192) / 2, 192, 192);
                }
                fleeing = false;
                movingHorizontally = false;
                currentX = 0;
                currentY++;
                passes++;
                if (passes > 4)
                    passes = 0;
                // currentY wraps after the sixth height, so the heights repeat every six passes.
                if (currentY == yPattern.Length)
                {
                    currentY = 0;
                }
            }
            else
                moveToward(gameTime, new Vector2(xPattern[currentX], position.Y));

            // currentShield 0, 1 and 2 each show their own shield. Negative values and 3 pass null
            // to the shield sprite.
            switch (currentShield)
            {
                case 0:
                    shieldSprite.PlayAnimation(topLeftShield);
                    break;
                case 1:
                    shieldSprite.PlayAnimation(topRightShield);
                    break;
                case 2:
                    shieldSprite.PlayAnimation(bottomShield);
                    break;
                default:
                    shieldSprite.PlayAnimation(null);
                    break;
            }
        }
        #endregion

    }
}
