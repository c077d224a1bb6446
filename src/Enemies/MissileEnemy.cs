/*
 * An enemy that bobs vertically, launches an enemy missile every two seconds, and on death may
 * drop a missile pickup at its position. The pickup drop is added to the base class's death
 * effects.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BorderWars.Enemies
{
    class MissileEnemy : Enemy
    {
        float bounce;

        private float attackDelay = 2.0f;

        public MissileEnemy(Level level, Vector2 position)
            : base(level, position, "MissileDropper", 40, 15.0f, 512f)
        {
            this.points = 65;
        }

        public override List<VisualEffectState> DeathEffects()
        {
            // The pickup spawns when Next(0, 10) returns a value below 6, and the base effects
            // list is returned unchanged.
            List<VisualEffectState> deathEffects = base.DeathEffects();
            
            //kind of a lame way to implement random spawns...
            if (GameState.Random.Next(0, 10) < 6)
                level.CreateItem(new global::BorderWars.Items.MissilePickup(level, this.position));
            
            return deathEffects;
        }

        protected override void DoAttack()
        {
            SoundHelper.PlayerMissileFire.Play();
            
            level.EnemyFire(ProjectileStates.EnemyMissile, this.position);
        }

        public override void Update(GameTime gameTime)
        {
            // Mixing time with X position puts enemies at different X positions out of phase. At
            // 1.5 radians per second, one cycle takes about 4.2 seconds.
            double offset = gameTime.TotalGameTime.TotalSeconds * 1.5f + (this.Position.X * -0.75f);
            // The sine step is added to Y each frame instead of being set as an offset, so the
            // displacement accumulates over frames. A box 40 tall moves at most 0.4 per frame.
            bounce = (float)Math.Sin(offset) * 0.01f * this.CollisionBoundingRectangle.Height;
            position.Y = position.Y + bounce;

            // The timer is reset after the shot, so a long frame carries no leftover time into the
            // next interval.
            this.attackDelay -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (this.attackDelay <= 0.0f)
            {
                this.DoAttack();
                this.attackDelay = 2.0f;
            }
            base.Update(gameTime);
        }
    }
}
