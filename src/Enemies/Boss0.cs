/*
 * A three-phase boss that adds its hit points to the level's shared boss health pool, marks each
 * phase change with a sound and an explosion as its health falls past 400 and then 200, and swaps
 * its sprite and hit boxes to match the phase on every update. When it dies, it also tells the
 * level an enemy was killed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars.Enemies
{
    class Boss0 : BossEnemy
    {
        Animation coreAnimation;
        Animation bowAnimation;

        public Boss0(Level level, Vector2 position)
            : base(level, position, "Boss0", 600, 10, 512)
        {
            // The level's current and maximum boss health both grow by the same 600 given to the
            // base, so several bosses in one level add up into one pool.
            level.BossHP += 600;
            level.MaxBossHP += 600;
            points = 5000;
            
            bowAnimation = new Animation(
                GameState.Content.Load<Texture2D>("Sprites/Boss0/Live1"), 
                0.1f, true);
            
            coreAnimation = new Animation(
                GameState.Content.Load<Texture2D>("Sprites/Boss0/Live2"),
                0.1f, true);
            
        }
         
        public override void InflictDamage(int damage)
        {
            // Only a hit that takes hp from 400 or more to below 400 triggers this branch. Because
            // of the else, a hit of 300 at 450 hp lands on 150 and shows only the first explosion,
            // not the 200 one.
            if (hp >= 400 && hp - damage < 400)
            {
                SoundHelper.DeathSound.Play();
                level.CreateEffect(
                    new VisualEffectState(GraphicsHelper.EnemyExplosion0, 0.1f, 3f, 0f, Vector2.Zero), position);
            }
            else if (hp >= 200 && hp - damage < 200)
            {
                SoundHelper.DeathSound.Play();
                level.CreateEffect(
                    new VisualEffectState(GraphicsHelper.EnemyExplosion1, 0.1f, 3f, 0f, Vector2.Zero), position);
            }
            base.InflictDamage(damage);
        }

        public override void  Update(GameTime gameTime)
        {
            // Below 200 the core sprite and bounds apply, and from 200 to 399 the bow ones. At 400
            // or more, whatever animation and bounds were set before stay in place.
            if (hp < 200)
            {
                runAnimation = coreAnimation;
                attackLocalBounds = new Rectangle(160,45,50,105);
                collisionLocalBounds = new Rectangle(20,150,236,106);
            }
            else if (hp < 400)
            {
                runAnimation = bowAnimation;
                attackLocalBounds = new Rectangle(110,76,146,104);
                collisionLocalBounds = new Rectangle(20,180,236,76);
            }
        }

        public override List<VisualEffectState> DeathEffects()
        {
            //quick flag to make sure we show the credits screen in BorderWars.cs
            level.KillEnemy(null);
            List<VisualEffectState> output = new List<VisualEffectState>();
            output.Add(new VisualEffectState(GraphicsHelper.EnemyExplosion3, 0.1f, 3f, 0f, Vector2.Zero));
            base.DeathEffects();

            return output;
        }
         

    }
}
