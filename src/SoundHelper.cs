/*
 * Static store for the game's sound effects and songs, used directly by gameplay code such as
 * Player. LoadContent fills the fields from GameState.Content. It must run after that content
 * manager exists and before anything plays a sound; until then the fields are null. The effects
 * are grouped by who uses them: player weapons, enemy shots, damage feedback and menus, plus
 * background songs for levels, death, game over and the shop.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace BorderWars
{
    class SoundHelper
    {
        /// <summary>
        /// Gun sounds for each attack level; Player.DoAttack picks the one that matches the highest
        /// purchased attack upgrade.
        /// </summary>
        public static SoundEffect PlayerAttack0;
        public static SoundEffect PlayerAttack1;
        public static SoundEffect PlayerAttack2;
        public static SoundEffect PlayerAttack3;
        public static SoundEffect PlayerMissileFire;
        public static SoundEffect PlayerBeam;
        /// <summary>
        /// Two bomb explosion variants.
        /// </summary>
        public static SoundEffect PlayerBombExplode0;
        public static SoundEffect PlayerBombExplode1;
        /// <summary>
        /// Played when a boost starts and again periodically while the invincibility timer runs.
        /// </summary>
        public static SoundEffect PlayerShieldUp;

        /// <summary>
        /// Enemy weapon sounds, including the boss cannon.
        /// </summary>
        public static SoundEffect EnemyCannon;
        public static SoundEffect EnemyAttack0;
        public static SoundEffect EnemyAttack1;
        public static SoundEffect EnemyAttack2;
        public static SoundEffect EnemyAttack3;

        public static SoundEffect BombFire;
        /// <summary>
        /// Loads the same asset, Sounds/die, that Player loads separately as its killed sound.
        /// </summary>
        public static SoundEffect DeathSound;
        /// <summary>
        /// PlayerHit with PaperCrumple marks hull damage, and PlayerShieldsHit marks a hit the
        /// shields absorbed.
        /// </summary>
        public static SoundEffect PlayerHit;
        public static SoundEffect PlayerShieldsHit;
        public static SoundEffect PlayerRattle;

        public static SoundEffect PaperCrumple;

        /// <summary>
        /// Menu navigation, confirmation and refusal sounds.
        /// </summary>
        public static SoundEffect MenuMove;
        public static SoundEffect MenuSelect;
        public static SoundEffect MenuFail;

        /// <summary>
        /// Level songs, where index i holds the asset Sounds/i.
        /// </summary>
        public static Song[] LevelBackgrounds;
        public static Song DeathSong;
        public static Song GameOverSong;
        public static Song StoreBackground;
        public static Song MenuBackground;

        /// <summary>
        /// Each Load goes through the shared content manager, which throws if an asset is missing
        /// and returns a cached instance when the same name is loaded again.
        /// </summary>
        public static void LoadContent()
        {
            // Load sound effects
            PlayerBeam = GameState.Content.Load<SoundEffect>("Sounds/beam");
            PlayerAttack0 = GameState.Content.Load<SoundEffect>("Sounds/attack");
            PlayerAttack1 = GameState.Content.Load<SoundEffect>("Sounds/shot1");
            PlayerAttack2 = GameState.Content.Load<SoundEffect>("Sounds/shot2");
            PlayerAttack3 = GameState.Content.Load<SoundEffect>("Sounds/shot3");
            PlayerMissileFire = GameState.Content.Load<SoundEffect>("Sounds/missile");
            PlayerBombExplode0 = GameState.Content.Load<SoundEffect>("Sounds/bombExplosion0");
            PlayerBombExplode1 = GameState.Content.Load<SoundEffect>("Sounds/bombExplosion1");
            PlayerShieldUp = GameState.Content.Load<SoundEffect>("Sounds/shieldUp");
            PlayerHit = GameState.Content.Load<SoundEffect>("Sounds/damage_hit");
            PlayerShieldsHit = GameState.Content.Load<SoundEffect>("Sounds/Bzzt");
            PlayerRattle = GameState.Content.Load<SoundEffect>("Sounds/damage_rattle");
            PaperCrumple = GameState.Content.Load<SoundEffect>("Sounds/Paper_crumple");
            BombFire = GameState.Content.Load<SoundEffect>("Sounds/bombFire");
            DeathSound = GameState.Content.Load<SoundEffect>("Sounds/die");

            EnemyCannon = GameState.Content.Load<SoundEffect>("Sounds/bossCannon");
            EnemyAttack0 = GameState.Content.Load<SoundEffect>("Sounds/enemyShot0");
            EnemyAttack1 = GameState.Content.Load<SoundEffect>("Sounds/enemyShot1");
            EnemyAttack2 = GameState.Content.Load<SoundEffect>("Sounds/enemyShot2");
            EnemyAttack3 = GameState.Content.Load<SoundEffect>("Sounds/enemyShot3");

            MenuMove = GameState.Content.Load<SoundEffect>("Sounds/menu");
            MenuSelect = GameState.Content.Load<SoundEffect>("Sounds/menu_select");
            MenuFail = GameState.Content.Load<SoundEffect>("Sounds/MenuFail");


            // Load song
            LevelBackgrounds = new Song[5] {
                GameState.Content.Load<Song>("Sounds/0"),
                GameState.Content.Load<Song>("Sounds/1"),
                GameState.Content.Load<Song>("Sounds/2"),
                GameState.Content.Load<Song>("Sounds/3"),
                GameState.Content.Load<Song>("Sounds/4")
            };
            DeathSong = GameState.Content.Load<Song>("Sounds/death");
            GameOverSong = GameState.Content.Load<Song>("Sounds/gameover");
            StoreBackground = GameState.Content.Load<Song>("Sounds/Shop");
            
        }
    }
}
