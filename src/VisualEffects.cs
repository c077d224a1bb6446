/*
 * Holds shared effect presets in static fields that stay null until Initialize runs. Initialize
 * copies the GraphicsHelper textures it reads at call time, so it must run after those textures
 * are set. It builds a celebration effect moving at (250, 0), full-size and half-size bomb
 * explosions, and four enemy explosion variants at scale 1.5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    class VisualEffects
    {
        public static VisualEffectState Celebrate;
        public static VisualEffectState BombExplosion;
        public static VisualEffectState EnemyBombExplosion;
        /// <summary>
        /// Four variants at indices 0 to 3 that differ only in texture.
        /// </summary>
        public static VisualEffectState[] EnemyExplosion;

        public static void Initialize()
        {
            Celebrate = new VisualEffectState(GraphicsHelper.Celebrate, 0.1f, 1.0f, 0.0f, new Vector2(250, 0.0f));

            BombExplosion = new VisualEffectState(GraphicsHelper.BombExplosion, 0.05f, 1.0f, 0.0f, Vector2.Zero);
            EnemyBombExplosion = new VisualEffectState(GraphicsHelper.BombExplosion, 0.05f, 0.5f, 0.0f, Vector2.Zero);
            EnemyExplosion = new VisualEffectState[]
            {
                new VisualEffectState(GraphicsHelper.EnemyExplosion0, 0.1f, 1.5f, 0.0f, Vector2.Zero),
                new VisualEffectState(GraphicsHelper.EnemyExplosion1, 0.1f, 1.5f, 0.0f, Vector2.Zero),
                new VisualEffectState(GraphicsHelper.EnemyExplosion2, 0.1f, 1.5f, 0.0f, Vector2.Zero),
                new VisualEffectState(GraphicsHelper.EnemyExplosion3, 0.1f, 1.5f, 0.0f, Vector2.Zero)
            };
        }
    }
}
