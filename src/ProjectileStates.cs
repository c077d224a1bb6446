/*
 * Defines the projectile presets used by the game and the settings type each preset is. Initialize
 * builds the presets from GraphicsHelper textures with a damage, a speed and a scale. It gives the
 * bomb presets a shorter Range plus an ImpactEffects callback. That callback plays explosion
 * sounds, tells the current level to apply the blast at the impact position, and returns the
 * visual effects to show. Player and enemy presets differ in the sign of their speed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    class ProjectileStates
    {
        /// <summary>
        /// Each field holds one shared object, so changing a property through it changes it for
        /// every reader of that field.
        /// </summary>
        public static ProjectileState Gun0;
        public static ProjectileState Gun1;
        public static ProjectileState Gun2;
        public static ProjectileState Gun3;
        public static ProjectileState ExtraGunTop;
        public static ProjectileState ExtraGunBottom;
        public static ProjectileState EnemyGun0;
        public static ProjectileState EnemyGun1;
        public static ProjectileState EnemyGun2;
        public static ProjectileState EnemyGun3;

        public static ProjectileState TrenchGun;
        public static ProjectileState EnemyMissile;
        public static ProjectileState EnemyBomb;
        public static ProjectileState EnemyTimeBomb;
        public static ProjectileState PencilBomb;

        public static ProjectileState PlayerMissile;
        public static ProjectileState PlayerBomb;

        /// <summary>
        /// Reads GraphicsHelper textures at call time, so it must run after those are loaded;
        /// calling it again replaces every preset it sets with new objects.
        /// </summary>
        public static void Initialize()
        {
            // Four-argument form: speed becomes XSpeed, YSpeed is 0, range is the default 2048 and
            // frame rate is 0.1. Player guns use +1024 and enemy guns -1024.
            ProjectileStates.Gun0 = new ProjectileState(GraphicsHelper.Gun0, 10, 1024, 1f);
            ProjectileStates.Gun1 = new ProjectileState(GraphicsHelper.Gun1, 10, 1024, 1f);
            ProjectileStates.Gun2 = new ProjectileState(GraphicsHelper.Gun2, 10, 1024, 1f);
            ProjectileStates.Gun3 = new ProjectileState(GraphicsHelper.Gun3, 10, 1024, 1f);

            ProjectileStates.EnemyGun0 = new ProjectileState(GraphicsHelper.EnemyGun0, 10, -1024, 1f);
            ProjectileStates.EnemyGun1 = new ProjectileState(GraphicsHelper.EnemyGun1, 10, -1024, 1f);
            ProjectileStates.EnemyGun2 = new ProjectileState(GraphicsHelper.EnemyGun2, 10, -1024, 1f);
            ProjectileStates.EnemyGun3 = new ProjectileState(GraphicsHelper.EnemyGun3, 10, -1024, 1f);
            // Reuses the EnemyGun2 texture at three times the damage, 1.5 times the speed and
            // three-quarter scale.
            ProjectileStates.TrenchGun = new ProjectileState(GraphicsHelper.EnemyGun2, 30, -1536, 0.75f);

            ProjectileStates.EnemyMissile = new ProjectileState(GraphicsHelper.EnemyMissile, 30, -512, 1f);
            // Damage is 0 because the harm comes through ImpactEffects, which hands the position
            // to the level's EnemyBombFire.
            ProjectileStates.EnemyBomb = new ProjectileState(GraphicsHelper.EnemyBomb, 0, -512, 1f);
            ProjectileStates.EnemyBomb.Range = 384;
            // Called with the impact position; returns the visual effects to spawn there, here a
            // single enemy bomb explosion.
            ProjectileStates.EnemyBomb.ImpactEffects = (position) =>
            {
                SoundHelper.PlayerBombExplode0.Play();
                SoundHelper.PlayerBombExplode1.Play();
                GameState.CurrentLevel.EnemyBombFire(position);
                var visualEffects = new List<VisualEffectState>();
                visualEffects.Add(VisualEffects.EnemyBombExplosion);

                return visualEffects;
            };

            // Same as EnemyBomb except for a range of 484.
            ProjectileStates.PencilBomb = new ProjectileState(GraphicsHelper.EnemyBomb, 0, -512, 1f);
            ProjectileStates.PencilBomb.Range = 484;
            ProjectileStates.PencilBomb.ImpactEffects = (position) =>
            {
                SoundHelper.PlayerBombExplode0.Play();
                SoundHelper.PlayerBombExplode1.Play();
                GameState.CurrentLevel.EnemyBombFire(position);
                var visualEffects = new List<VisualEffectState>();
                visualEffects.Add(VisualEffects.EnemyBombExplosion);

                return visualEffects;
            };

            // Range-to-speed ratio is 16/8 = 2, against 384/512 = 0.75 for EnemyBomb, so this bomb
            // moves far more slowly relative to its range.
            ProjectileStates.EnemyTimeBomb = new ProjectileState(GraphicsHelper.EnemyBomb, 0, -8, 1f);
            ProjectileStates.EnemyTimeBomb.Range = 16;
            ProjectileStates.EnemyTimeBomb.ImpactEffects = (position) =>
            {
                SoundHelper.PlayerBombExplode0.Play();
                SoundHelper.PlayerBombExplode1.Play();
                GameState.CurrentLevel.EnemyBombFire(position);
                var visualEffects = new List<VisualEffectState>();
                visualEffects.Add(VisualEffects.EnemyBombExplosion);

                return visualEffects;
            };

            // The float second argument (0.1f) selects the frame-rate overload, so 50 is damage
            // and 1024 the speed; an int in that position would bind differently.
            ProjectileStates.PlayerMissile = new ProjectileState(GraphicsHelper.PlayerMissile, 0.1f, 50, 1024, 0.75f);
            // Damage 0 and range 512. Its hits come from PlayerBombFire in ImpactEffects, which
            // plays one explosion sound instead of the enemy bombs' two.
            ProjectileStates.PlayerBomb = new ProjectileState(GraphicsHelper.PlayerBomb, 0.15f, 0, 1024, 0.5f);
            ProjectileStates.PlayerBomb.Range = 512;
            ProjectileStates.PlayerBomb.ImpactEffects = (position) =>
            {
                SoundHelper.PlayerBombExplode1.Play();
                GameState.CurrentLevel.PlayerBombFire(position);
                var visualEffects = new List<VisualEffectState>();
                visualEffects.Add(VisualEffects.BombExplosion);

                return visualEffects;
            };
        }


    }

    /// <summary>
    /// Settings holder for a projectile kind. Every constructor sets range to 2048, and only the
    /// last one can set a non-zero YSpeed.
    /// </summary>
    public class ProjectileState
    {
        private Texture2D texture;
        private int damage;
        /// <summary>
        /// Default used by the constructors that take no frame rate.
        /// </summary>
        private float frameRate = 0.1f;
        private float xSpeed;
        private float ySpeed;
        private float range;
        private float scale;

        

        public Texture2D Texture { get { return texture; } }
        public int Damage { get { return damage; } set { damage = value; } }
        public float FrameRate { get { return frameRate; } }
        public float XSpeed { get { return xSpeed; } set { xSpeed = value; } }
        public float YSpeed { get { return ySpeed; } set { ySpeed = value; } }
        public float Range { get { return range; } set { range = value; } }
        public float Scale { get { return scale; } }

        /// <summary>
        /// Null unless assigned; here only the bomb presets receive one.
        /// </summary>
        private Projectile.EffectsDelegate impactEffects;
        public Projectile.EffectsDelegate ImpactEffects { get { return impactEffects; } set { impactEffects = value; } } 

        public ProjectileState(Texture2D texture, int damage, float speed, float scale)
        {
            this.texture = texture;
            this.damage = damage;
            this.xSpeed = speed;
            this.ySpeed = 0;
            this.scale = scale;
            this.range = 2048;
        }

        public ProjectileState(Texture2D texture, float frameRate, int damage, float speed, float scale)
        {
            this.texture = texture;
            this.damage = damage;
            this.xSpeed = speed;
            this.ySpeed = 0;
            this.scale = scale;
            this.frameRate = frameRate;
            this.range = 2048;
        }

        /// <summary>
        /// Only constructor taking a separate vertical speed; the others fix YSpeed at 0.
        /// </summary>
        public ProjectileState(Texture2D texture, int damage, float xSpeed, float ySpeed, float scale)
        {
            this.texture = texture;
            this.damage = damage;
            this.xSpeed = xSpeed;
            this.ySpeed = ySpeed;
            this.scale = scale;
            this.range = 2048;
        }
    }
}
