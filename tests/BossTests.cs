using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BorderWars.Enemies;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BorderWars.Tests
{
    /// <summary>
    /// Job 13: the boss checkpoint and the five bosses, each in its own level file.
    /// </summary>
    [Collection("Game")]
    public class BossTests
    {
        [Fact]
        public void TheBossCheckpointStopsTheCameraAndBoss0sDeathCompletesTheLevel()
        {
            Run(() =>
            {
                Level level = StartLevel(3);
                Assert.False(level.ShowBossMeter);
                ToArena(level);
                Assert.True(level.ShowBossMeter);
                Assert.Equal(600, level.MaxBossHP);
                // The player is held at the left edge of the screen, which stays put, the boss on it.
                float camera = level.CameraPosition;
                Play.Frames(30);
                Assert.Equal(camera, level.CameraPosition);
                Assert.Equal(camera + GameState.TitleSafeArea.Left + level.Player.BoundingRectangle.Width / 2f, level.Player.Position.X, 1);
                Boss0 boss = Enemies(level).OfType<Boss0>().Single();
                Assert.True(boss.IsOnScreen());

                // Little left of the boss: its last stage, then its death by the main gun.
                Play.Set(boss, "hp", 30);
                level.BossHP = 30;
                Assert.True(Fight(level, boss, () => level.ReachedExit, 600));
                Assert.False(boss.IsActive);
                Assert.Equal(0, level.BossHP);
                Assert.Empty(Enemies(level));
            });
        }

        [Theory]
        [InlineData(Keys.X)]
        [InlineData(Keys.B)]
        public void Boss0KilledByTheBeamOrABombCompletesTheLevel(Keys weapon)
        {
            Run(() =>
            {
                Level level = StartLevel(3);
                // As the store's upgrades give them.
                GameState.HasBeamWeapons = true;
                GameState.Bombs = 3;
                GameState.CurrentSpecialWeapon = (int)GameState.SpecialWeaponTypes.Bomb;
                ToArena(level);
                Boss0 boss = Enemies(level).OfType<Boss0>().Single();
                Play.Set(boss, "hp", 30);
                level.BossHP = 30;

                // Boss0's death clears the enemies that the beam and the bomb go through.
                Play.Press(weapon);
                Assert.True(Play.Until(() => level.ReachedExit, 120));
                Assert.False(boss.IsActive);
                Assert.Empty(Enemies(level));
            });
        }

        [Fact]
        public void Boss1sShieldsTakeTheHitsUntilTheyBreakAndComeBackAfterItFlees()
        {
            Run(() =>
            {
                Level level = StartLevel(7);
                ToArena(level);
                Boss1 boss = Enemies(level).OfType<Boss1>().Single();
                // Weak shields and short exposed phases, so each phase passes in a few shots.
                Play.Set(boss, "shields", new[] { 10, 10, 10 });
                Play.Set(boss, "damageInterval", 10);
                Play.Set(boss, "hp", 100);
                level.BossHP = 100;

                List<int> phases = new List<int>();
                int hpBehindShield = 0;
                bool hpKeptBehindShields = true;
                Assert.True(Fight(level, boss, () =>
                {
                    // The ship is kept whole: the boss's contact and shots, or the level's turret,
                    // must not end the fight before its shields do.
                    GameState.PlayerHP = GameState.MaxHP;
                    int shield = Play.Get<int>(boss, "currentShield");
                    if (phases.Count == 0 || phases[phases.Count - 1] != shield)
                    {
                        phases.Add(shield);
                        hpBehindShield = level.BossHP;
                    }
                    // While shield 0, 1 or 2 is up, the boss loses no hp.
                    if (shield >= 0 && shield < 3 && level.BossHP != hpBehindShield)
                        hpKeptBehindShields = false;
                    // Bare after its third shield (3): a last hit or two.
                    if (shield == 3 && boss.HP > 10)
                    {
                        Play.Set(boss, "hp", 10);
                        level.BossHP = 10;
                    }
                    return level.ReachedExit;
                }, 3000));
                // Each shield breaks (-1, -2, -3); the boss flees and comes back behind the next,
                // and after the third it fights bare (3).
                Assert.Equal(new[] { 0, -1, 1, -2, 2, -3, 3 }, phases);
                Assert.True(hpKeptBehindShields);
                Assert.Equal(0, level.BossHP);
                Assert.False(boss.IsActive);
            });
        }

        [Fact]
        public void Boss2TravelsWithTheScreenFromTheStartAndItsDeathCompletesTheLevel()
        {
            Run(() =>
            {
                Level level = StartLevel(11);
                Boss2 boss = Enemies(level).OfType<Boss2>().Single();
                Assert.Equal(700f, boss.Position.X);
                Play.Frames(60);
                // Far from the checkpoint, the boss shows its meter itself and keeps its place on
                // the scrolling screen.
                Assert.True(level.CameraPosition > 200);
                Assert.False(level.Player.inBossFight);
                Assert.True(level.ShowBossMeter);
                Assert.Equal(700f, boss.Position.X - level.CameraPosition, 0);
                Assert.Same(boss, level.Boss);

                Play.Set(boss, "hp", 30);
                level.BossHP = 30;
                Assert.True(Fight(level, boss, () => level.ReachedExit, 600));
                Assert.False(boss.IsActive);
                Assert.Equal(0, level.BossHP);
            });
        }

        [Fact]
        public void Boss3FallsToTheMainGunAndCompletesTheLevel()
        {
            Run(() =>
            {
                Level level = StartLevel(15);
                ToArena(level);
                Boss3 boss = Enemies(level).OfType<Boss3>().Single();
                Assert.Equal(200, level.MaxBossHP);
                Assert.True(Fight(level, boss, () => level.ReachedExit, 1200));
                Assert.False(boss.IsActive);
                Assert.Equal(0, level.BossHP);
            });
        }

        [Fact]
        public void Boss4DrawsItsAttacksAndMinionsAndItsDeathCompletesTheLevel()
        {
            Run(() =>
            {
                Level level = StartLevel(16);
                ToArena(level);
                Boss4 boss = Enemies(level).OfType<Boss4>().Single();
                // An attack: drawn first, then its spread of five shots.
                Assert.True(Play.Until(() => Play.Get<bool>(boss, "attacking"), 1200));
                bool drawn = false;
                Assert.True(Play.Until(() =>
                {
                    drawn |= Play.Get<float>(boss, "elapsedDrawTime") > 0;
                    return !Play.Get<bool>(boss, "attacking");
                }, 120));
                Assert.True(drawn);
                Assert.True(Play.Get<List<Projectile>>(level, "enemyProjectiles").Count(p => p.IsActive) >= 5);

                // The action that draws minions, set up from its start: one joins the enemies.
                int enemies = Enemies(level).Count;
                Play.Set(boss, "action", (byte)0);
                Play.Set(boss, "numberDrawn", (byte)0);
                Assert.True(Play.Until(() => Enemies(level).Count > enemies, 120));
                Assert.Contains(Enemies(level).Last().GetType().Name, new[] { "ChargingHardEnemy", "SwarmHardEnemy", "BouncingHardEnemy" });

                Play.Set(boss, "hp", 30);
                level.BossHP = 30;
                Assert.True(Fight(level, boss, () => level.ReachedExit, 1200));
                Assert.False(boss.IsActive);
                Assert.Equal(0, level.BossHP);
            });
        }

        /// <summary>
        /// Runs a test on the game thread with one update per frame, so that 60 frames are a
        /// second of the game's time on a busy machine too; back to the main menu after it.
        /// </summary>
        static void Run(Action test)
        {
            GameThread.Run(() =>
            {
                TimeSpan maxElapsed = Play.Game.MaxElapsedTime;
                Play.Game.MaxElapsedTime = Play.Game.TargetElapsedTime;
                try
                {
                    test();
                }
                finally
                {
                    Play.Game.MaxElapsedTime = maxElapsed;
                    Play.ToMainMenu();
                }
            });
        }

        /// <summary>
        /// A level of the game at the given index, loaded as the game loads it (its private
        /// ReloadCurrentLevel) after a new game, and on the Game screen.
        /// </summary>
        static Level StartLevel(int index)
        {
            Play.NewGame();
            Assert.True(Play.Until(() => Play.Get<Level>(Play.Game, "level").IsLoaded, 1200));
            GameState.CurrentLevelIndex = index;
            typeof(BorderWars).GetMethod("ReloadCurrentLevel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Play.Game, null);
            Level level = Play.Get<Level>(Play.Game, "level");
            Assert.True(Play.Until(() => level.IsLoaded, 1200));
            GameState.CurrentScreen = GameState.Screens.Game;
            return level;
        }

        static List<Enemy> Enemies(Level level)
        {
            return Play.Get<List<Enemy>>(level, "enemies");
        }

        /// <summary>
        /// Flies on to the boss checkpoint and on until the camera stands still.
        /// </summary>
        static void ToArena(Level level)
        {
            Assert.True(Play.Until(() => level.Player.inBossFight, 600));
            float camera = -1;
            Assert.True(Play.Until(() =>
            {
                bool still = level.CameraPosition == camera;
                camera = level.CameraPosition;
                return still;
            }, 300));
        }

        /// <summary>
        /// Holds the main gun and steers the ship with the stick to the height of the target's
        /// weak spot, until done (true) or the frames are spent (false).
        /// </summary>
        static bool Fight(Level level, Enemy target, Func<bool> done, int frames)
        {
            bool up = false, down = false;
            Play.Hold(Keys.Space);
            try
            {
                for (int i = 0; i < frames && !done(); i++)
                {
                    float dy = target.AttackBoundingRectangle.Center.Y - level.Player.FiringPosition.Y;
                    Steer(Keys.Down, ref down, dy > 4);
                    Steer(Keys.Up, ref up, dy < -4);
                    Play.Frame();
                }
            }
            finally
            {
                Play.Release(Keys.Space);
                Play.Release(Keys.Up);
                Play.Release(Keys.Down);
                Play.Frames(2);
            }
            return done();
        }

        static void Steer(Keys key, ref bool held, bool hold)
        {
            if (hold != held)
            {
                if (hold)
                    Play.Hold(key);
                else
                    Play.Release(key);
                held = hold;
            }
        }
    }
}
