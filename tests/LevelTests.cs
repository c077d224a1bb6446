using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BorderWars.Enemies;
using BorderWars.Items;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace BorderWars.Tests
{
    /// <summary>
    /// The levels: the 17 level files, the enemies their characters spawn, and the tiles the ship
    /// meets. Small levels of a test's own are written to a temporary file and built as the game
    /// builds its levels.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        /// <summary>
        /// The enemy each level character stands for.
        /// </summary>
        static readonly Dictionary<char, Type> EnemyOf = new Dictionary<char, Type>
        {
            { 'a', typeof(TrenchEnemy) }, { 'b', typeof(BombEnemy) }, { 'c', typeof(ChargingEasyEnemy) },
            { 'd', typeof(ChargingMediumEnemy) }, { 'e', typeof(ChargingHardEnemy) }, { 'f', typeof(FlockEasyEnemy) },
            { 'g', typeof(FlockMediumEnemy) }, { 'h', typeof(FlockHardEnemy) }, { 'i', typeof(ForceFieldEnemy) },
            { 'j', typeof(GatewayEnemy) }, { 'l', typeof(FlockLeaderEnemy) }, { 'm', typeof(MissileEnemy) },
            { 'o', typeof(BoostEnemy) }, { 'r', typeof(RockEnemy) }, { 't', typeof(TurretEnemy) },
            { 'u', typeof(BouncingEasyEnemy) }, { 'v', typeof(BouncingMediumEnemy) }, { 'w', typeof(BouncingHardEnemy) },
            { 'x', typeof(SwarmEasyEnemy) }, { 'y', typeof(SwarmMediumEnemy) }, { 'z', typeof(SwarmHardEnemy) },
            { '=', typeof(SideTurretEnemy) }, { 'T', typeof(UpsideDownTurretEnemy) }, { 'N', typeof(DeathGatewayEnemy) },
            { 'E', typeof(Boss0Core) }, { 'F', typeof(Boss0) }, { 'H', typeof(Boss0Gun) }, { 'J', typeof(Boss0Cannon) },
            { 'P', typeof(Boss1) }, { 'M', typeof(Boss2) }, { 'Y', typeof(Boss3) }, { 'Z', typeof(Boss4) },
        };

        /// <summary>
        /// The ship's fire (A held) kills an enemy in its way, for the enemy's points.
        /// </summary>
        [Fact]
        public void AShotEnemyDiesForItsPoints()
        {
            GameThread.Run(() =>
            {
                Level level = Enter(Write(Cell(30, 14, 'r')));
                try
                {
                    Enemy rock = Enemies(level).Single();
                    Play.Hold(Keys.Space);
                    Assert.True(Play.Until(() => !rock.IsActive, 240));
                    Assert.Equal(10, GameState.Points);
                    Assert.True(level.Player.IsAlive);
                }
                finally
                {
                    Play.Release(Keys.Space);
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// Each enemy character of a level file spawns its enemy there, which moves (or holds
        /// still), shoots (or not), hurts the ship it touches, and dies for its points with its
        /// drops.
        /// </summary>
        [Theory]
        [InlineData('a', true, true, 30, "HealthPickup")]
        [InlineData('b', true, true, 10, "BombPickup HealthPickup")]
        [InlineData('c', true, true, 10, "HealthPickup")]
        [InlineData('d', true, true, 15, "HealthPickup")]
        [InlineData('e', true, true, 20, "HealthPickup")]
        [InlineData('f', true, true, 10, "HealthPickup")]
        [InlineData('g', true, true, 20, "HealthPickup")]
        [InlineData('h', true, true, 50, "HealthPickup")]
        [InlineData('i', false, false, 35, "HealthPickup")]
        [InlineData('j', false, false, 0, "HealthPickup")]
        [InlineData('l', true, true, 10, "HealthPickup")]
        [InlineData('m', true, true, 15, "HealthPickup MissilePickup")]
        [InlineData('o', true, true, 30, "BoostPickup HealthPickup")]
        [InlineData('r', false, false, 10, "HealthPickup")]
        [InlineData('t', false, true, 5, "HealthPickup HealthPickup")]
        [InlineData('u', true, true, 10, "HealthPickup")]
        [InlineData('v', true, true, 20, "HealthPickup")]
        [InlineData('w', true, true, 30, "HealthPickup")]
        [InlineData('x', true, true, 3, "HealthPickup")]
        [InlineData('y', true, true, 15, "HealthPickup")]
        [InlineData('z', true, true, 25, "HealthPickup")]
        [InlineData('=', false, true, 5, "HealthPickup HealthPickup")]
        [InlineData('T', false, true, 5, "HealthPickup HealthPickup")]
        public void EachEnemyCharacterSpawnsAnEnemyThatPlaysItsPart(char c, bool moves, bool shoots, int contactDamage, string drops)
        {
            GameThread.Run(() =>
            {
                Level level = Enter(Write(Cell(20, 12, c)));
                try
                {
                    // Spawned at its cell's top-left corner (a gateway at the cell's centre).
                    Enemy enemy = Enemies(level).Single();
                    Assert.IsType(EnemyOf[c], enemy);
                    Assert.Equal(c == 'j' ? new Vector2(656, 300) : new Vector2(640, 288), enemy.Position);

                    // Moves or holds still, shoots or not; a shooter's first shot is brought
                    // forward (the trench enemy fires at once).
                    string timer = !shoots || c == 'a' ? null : "xyz".IndexOf(c) >= 0 ? "attackTimer" : "attackDelay";
                    if (timer != null)
                        Play.Set(enemy, timer, 0.05f);
                    Vector2 start = enemy.Position;
                    float moved = 0;
                    bool shot = false;
                    Play.Until(() =>
                    {
                        moved = Math.Max(moved, Vector2.Distance(start, enemy.Position));
                        shot |= EnemyShots(level).Any(p => p.IsActive);
                        return level.CameraPosition >= 100 && moved > 1 == moves && shot == shoots;
                    }, 180);
                    Assert.Equal(moves, moved > 1);
                    Assert.Equal(shoots, shot);
                    Assert.True(enemy.IsActive && enemy.IsOnScreen());

                    // Touching it costs the ship its contact damage.
                    if (timer != null)
                        Play.Set(enemy, timer, 10f);
                    foreach (Projectile p in EnemyShots(level))
                        p.IsActive = false;
                    GameState.PlayerHP = 100;
                    Rectangle body = enemy.CollisionBoundingRectangle;
                    level.Player.Position = new Vector2(body.Center.X, body.Center.Y);
                    Play.Frame();
                    Assert.Equal(100 - contactDamage, GameState.PlayerHP);

                    // Dies for its points and leaves its drops, every chance of a drop coming true.
                    int items = Items(level).Count;
                    GameState.Points = 0;
                    Random random = GameState.Random;
                    GameState.Random = new LowRandom();
                    try
                    {
                        enemy.InflictDamage(enemy.HP);
                    }
                    finally
                    {
                        GameState.Random = random;
                    }
                    Assert.False(enemy.IsActive);
                    Assert.True(enemy.Points > 0);
                    Assert.Equal(enemy.Points, GameState.Points);
                    Assert.Equal(drops, string.Join(" ", Items(level).Skip(items).Select(i => i.GetType().Name).OrderBy(n => n)));
                }
                finally
                {
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// All 17 level files load as the game loads them, each with its start, its exit, an enemy
        /// for every enemy character, and in the boss levels the boss and its checkpoint.
        /// </summary>
        [Fact]
        public void EveryLevelFileLoadsWithStartExitEnemiesAndBoss()
        {
            GameThread.Run(() =>
            {
                Play.ToMainMenu();
                Dictionary<int, Type[]> bosses = new Dictionary<int, Type[]>
                {
                    { 3, new[] { typeof(Boss0), typeof(Boss0Core), typeof(Boss0Gun), typeof(Boss0Cannon) } },
                    { 7, new[] { typeof(Boss1) } }, { 11, new[] { typeof(Boss2) } },
                    { 15, new[] { typeof(Boss3) } }, { 16, new[] { typeof(Boss4) } },
                };
                for (int i = 0; i < 17; i++)
                {
                    string path = LevelPath(i);
                    string[] grid = File.ReadAllLines(path).Skip(10).ToArray();
                    Level level = Load(path);
                    try
                    {
                        Assert.Equal(Find(grid, '!').Single(), level.Player.Position);
                        Point exit = Play.Get<Point>(level, "exit");
                        Assert.Equal(Find(grid, 'X').Single(), new Vector2(exit.X, exit.Y));

                        // One enemy of the right kind for each enemy character, in file order.
                        List<Type> expected = new List<Type>();
                        foreach (string row in grid)
                            foreach (char c in row)
                                if (EnemyOf.ContainsKey(c))
                                    expected.Add(EnemyOf[c]);
                        Assert.Equal(expected, Enemies(level).Select(e => e.GetType()));

                        Point boss = Play.Get<Point>(level, "boss");
                        if (bosses.ContainsKey(i))
                        {
                            Assert.True(boss.X > 0, "level " + i + " has no boss checkpoint");
                            Assert.Subset(new HashSet<Type>(expected), new HashSet<Type>(bosses[i]));
                            Assert.True(level.MaxBossHP > 0 && level.BossHP == level.MaxBossHP);
                            if (i != 3)
                                Assert.IsType(bosses[i][0], level.Boss);
                        }
                        else
                        {
                            Assert.Equal(-1, boss.X);
                            Assert.Equal(0, level.MaxBossHP);
                        }
                    }
                    finally
                    {
                        level.Dispose();
                    }
                }
            });
        }

        /// <summary>
        /// The trench enemy of level 09 fires at the ship once it rises above the trench's line
        /// (y 400), which it can through the opening in the trench's roof.
        /// </summary>
        [Fact]
        public void Level09sTrenchFiresAtAShipRisingOutOfIt()
        {
            GameThread.Run(() =>
            {
                Level level = Enter(LevelPath(9));
                try
                {
                    // Mid-level, under the opening (columns 60 to 71).
                    Play.Set(level, "cameraPosition", 1600f);
                    level.Player.Position = new Vector2(2100, 450);
                    Play.Hold(Keys.Up);
                    Assert.True(Play.Until(() => EnemyShots(level).Any(p => p.IsActive && p.XSpeed == -1536), 120));
                }
                finally
                {
                    Play.Release(Keys.Up);
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// A death gateway's death breaks the breakable tiles of its own column, and no others.
        /// </summary>
        [Fact]
        public void ADeathGatewayOpensItsOwnColumn()
        {
            GameThread.Run(() =>
            {
                Play.ToMainMenu();
                List<(int, int, char)> cells = new List<(int, int, char)> { (20, 12, 'N'), (50, 12, 'Y') };
                for (int y = 20; y < 23; y++)
                {
                    cells.Add((0, y, ':'));
                    cells.Add((20, y, ':'));
                }
                Level level = Load(Write(cells.ToArray()));
                Level current = GameState.CurrentLevel;
                try
                {
                    GameState.CurrentLevel = level;
                    GameState.Points = 0;
                    Enemy gateway = Enemies(level).OfType<DeathGatewayEnemy>().Single();
                    gateway.InflictDamage(gateway.HP);
                    Assert.False(gateway.IsActive);
                    Assert.Equal(35, GameState.Points);
                    for (int y = 20; y < 23; y++)
                    {
                        Assert.Equal(TileCollision.Passable, level.Tiles[20, y].Collision);
                        Assert.Equal(TileCollision.Breakable, level.Tiles[0, y].Collision);
                    }
                }
                finally
                {
                    GameState.CurrentLevel = current;
                    level.Dispose();
                }
            });
        }

        /// <summary>
        /// Flying up and right, the ship stops under a ceiling and before a wall, each at the solid
        /// part of its shape.
        /// </summary>
        [Fact]
        public void SolidShapesBlockTheShip()
        {
            GameThread.Run(() =>
            {
                List<(int, int, char)> cells = new List<(int, int, char)>();
                for (int x = 0; x < 60; x++)
                    cells.Add((x, 10, '-'));
                for (int y = 0; y < 30; y++)
                    cells.Add((30, y, '|'));
                Level level = Enter(Write(cells.ToArray()));
                try
                {
                    Play.Hold(Keys.Up);
                    Play.Hold(Keys.Right);
                    // The ceiling's solid part ends at y = 10 * 24 + 14, the wall's begins at
                    // x = 30 * 32 + 14.
                    Func<Rectangle> ship = () => level.Player.BoundingRectangle;
                    Play.Until(() => ship().Top <= 256 && ship().Right >= 972, 300);
                    Play.Frames(5);
                    Assert.Equal(254, ship().Top);
                    Assert.Equal(974, ship().Right);
                    Assert.True(level.Player.IsAlive);
                }
                finally
                {
                    Play.Release(Keys.Up);
                    Play.Release(Keys.Right);
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// Enemies are held by solid tiles as the ship is: a charging enemy stops at a wall.
        /// </summary>
        [Fact]
        public void SolidTilesStopEnemies()
        {
            GameThread.Run(() =>
            {
                List<(int, int, char)> cells = new List<(int, int, char)> { (36, 14, 'd') };
                for (int y = 0; y < 30; y++)
                    cells.Add((30, y, '0'));
                Level level = Enter(Write(cells.ToArray()));
                try
                {
                    Enemy enemy = Enemies(level).Single();
                    Assert.True(Play.Until(() => enemy.CollisionBoundingRectangle.Left <= 31 * 32 + 4, 60));
                    Play.Frames(10);
                    Assert.Equal(31 * 32, enemy.CollisionBoundingRectangle.Left);
                }
                finally
                {
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// The ship's fire breaks a breakable block where it hits, and only there.
        /// </summary>
        [Fact]
        public void BreakableBlocksBreakUnderFire()
        {
            GameThread.Run(() =>
            {
                List<(int, int, char)> cells = new List<(int, int, char)>();
                for (int y = 11; y < 18; y++)
                    cells.Add((30, y, ':'));
                Level level = Enter(Write(cells.ToArray()));
                try
                {
                    Play.Hold(Keys.Space);
                    Assert.True(Play.Until(() => level.Tiles[30, 14].Collision == TileCollision.Passable, 180));
                    Assert.Null(level.Tiles[30, 14].Animation);
                    Assert.Equal(TileCollision.Breakable, level.Tiles[30, 12].Collision);
                    Assert.Equal(TileCollision.Breakable, level.Tiles[30, 16].Collision);
                    Assert.NotNull(level.Tiles[30, 16].Animation);
                }
                finally
                {
                    Play.Release(Keys.Space);
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// A gate column (gate platforms '#', gate background ';') stands until its gateway enemy is
        /// shot down; then the whole column opens.
        /// </summary>
        [Fact]
        public void AGateOpensWhenItsGatewayIsShotDown()
        {
            GameThread.Run(() =>
            {
                List<(int, int, char)> cells = new List<(int, int, char)> { (30, 16, 'j'), (30, 12, '#'), (30, 20, '#') };
                for (int y = 0; y < 30; y++)
                    if (y != 12 && y != 16 && y != 20)
                        cells.Add((30, y, ';'));
                Level level = Enter(Write(cells.ToArray()));
                try
                {
                    Enemy gateway = Enemies(level).Single();
                    Play.Hold(Keys.Space);
                    Assert.True(Play.Until(() => !gateway.IsActive, 300));
                    Assert.Equal(35, GameState.Points);
                    for (int y = 0; y < 30; y++)
                        Assert.Equal(TileCollision.Passable, level.Tiles[30, y].Collision);
                }
                finally
                {
                    Play.Release(Keys.Space);
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// Gateways, the plain one and the death gateway, open while the boss overlaps their
        /// column: only the bottom 27 of their 135 pixels stay solid.
        /// </summary>
        [Fact]
        public void GatewaysOpenWhileTheBossPassesThem()
        {
            GameThread.Run(() =>
            {
                Level level = Enter(Write((30, 10, 'Y'), (30, 16, 'j'), (31, 22, 'N')));
                try
                {
                    Enemy gateway = Enemies(level).OfType<GatewayEnemy>().Single();
                    Enemy deathGateway = Enemies(level).OfType<DeathGatewayEnemy>().Single();
                    // Past the first frames, where a closing gate is still low as well.
                    Play.Until(() => level.CameraPosition >= 250, 120);
                    Assert.True(Play.Until(() => gateway.CollisionBoundingRectangle.Height == 27
                        && deathGateway.CollisionBoundingRectangle.Height == 27, 120));
                }
                finally
                {
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// Flying into a damage tile hurts the ship by the tile's damage, and the tile holds it.
        /// </summary>
        [Fact]
        public void DamageTilesHurtTheShip()
        {
            GameThread.Run(() =>
            {
                Level level = Enter(Write(Cell(30, 14, '^')));
                try
                {
                    Assert.True(Play.Until(() => GameState.PlayerHP < 100, 300));
                    Assert.Equal(90, GameState.PlayerHP);
                    Assert.True(level.Player.BoundingRectangle.Right <= 30 * 32);
                }
                finally
                {
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// A flock enemy fires on its own timer alone: with that timer held off, it fires no shot,
        /// whatever FlockEnemy's own timer reads.
        /// </summary>
        [Theory]
        [InlineData('f')]
        [InlineData('g')]
        [InlineData('h')]
        public void AFlockEnemyFiresOnlyOnItsOwnTimer(char c)
        {
            GameThread.Run(() =>
            {
                Level level = Enter(Write(Cell(20, 12, c)));
                try
                {
                    // Kept playing wherever it swarms to.
                    Enemy enemy = Enemies(level).Single();
                    enemy.UpdateOffScreen = true;
                    Play.Set(enemy, "attackDelay", 10f);
                    typeof(FlockEnemy).GetField("attackDelay", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(enemy, 0.05f);
                    Play.Frames(20);
                    Assert.True(enemy.IsActive);
                    Assert.DoesNotContain(EnemyShots(level), p => p.IsActive);
                }
                finally
                {
                    Leave(level);
                }
            });
        }

        /// <summary>
        /// A flock member follows only a member in its leader boxes: one far off to its left is no
        /// leader.
        /// </summary>
        [Fact]
        public void AFlockMemberWithNoneInItsLeaderBoxesHasNoLeader()
        {
            GameThread.Run(() =>
            {
                Play.ToMainMenu();
                Level level = Load(Write((10, 5, 'f'), (40, 20, 'f')));
                try
                {
                    Assert.Null(level.CheckLeader((FlockEnemy)Enemies(level)[1]));
                }
                finally
                {
                    level.Dispose();
                }
            });
        }

        /// <summary>
        /// A ship killed by the first of two damage tiles it overlaps loses one life, and the second
        /// tile does not hurt the next one.
        /// </summary>
        [Fact]
        public void ADamageTileThatKillsTheShipEndsTheTilesHitsOnIt()
        {
            GameThread.Run(() =>
            {
                Level level = Enter(Write((30, 14, '^'), (30, 15, '^')));
                try
                {
                    GameState.Lives = 5;
                    GameState.PlayerHP = 5;
                    // The ship's 32 x 16 box across the line between the two tiles.
                    level.Player.Position = new Vector2(30 * 32 + 16, 15 * 24);
                    Play.Frame();
                    Assert.False(level.Player.IsAlive);
                    Assert.Equal(4, GameState.Lives);
                    Assert.Equal(100, GameState.PlayerHP);
                }
                finally
                {
                    Leave(level);
                }
            });
        }

        // Helpers

        static Level savedLevel, savedCurrentLevel;

        /// <summary>
        /// A random source whose every roll is its lowest, so every drop chance comes true.
        /// </summary>
        class LowRandom : Random
        {
            public override int Next() { return 0; }
            public override int Next(int maxValue) { return 0; }
            public override int Next(int minValue, int maxValue) { return minValue; }
            public override double NextDouble() { return 0; }
        }

        /// <summary>
        /// A level file's path as BorderWars.LoadNextLevel builds it.
        /// </summary>
        static string LevelPath(int index)
        {
            return Path.Combine(StorageContainer.TitleLocation, "Content/" + "Levels/" + (index < 10 ? "0" + index : "" + index) + ".txt");
        }

        static (int, int, char)[] Cell(int x, int y, char c)
        {
            return new[] { (x, y, c) };
        }

        /// <summary>
        /// Writes a level file of 60 x 30 cells: the header of levels.md, the start at (6, 14), the
        /// exit at (54, 14), and the given cells.
        /// </summary>
        static string Write(params (int x, int y, char c)[] cells)
        {
            char[][] grid = Enumerable.Range(0, 30).Select(y => new string('.', 60).ToCharArray()).ToArray();
            grid[14][6] = '!';
            grid[14][54] = 'X';
            foreach ((int x, int y, char c) in cells)
                grid[y][x] = c;
            string path = Path.Combine(Path.GetTempPath(), "BorderWarsLevel" + Environment.ProcessId + ".txt");
            File.WriteAllText(path, "Test\nPlaceholder\n00:03:00\n00\n00\n01\n0.5\n00\n1.0\nT0\n"
                + string.Join("\n", grid.Select(row => new string(row))));
            return path;
        }

        /// <summary>
        /// Builds a level as BorderWars.LoadNextLevel does, and runs frames while its worker thread
        /// loads it.
        /// </summary>
        static Level Load(string path)
        {
            Level level = new Level(Play.Game.Services, path);
            Assert.True(Play.Until(() => level.IsLoaded, 1200), "level not loaded: " + path);
            return level;
        }

        /// <summary>
        /// Loads a level and plays it from a fresh ship: full health, no points.
        /// </summary>
        static Level Enter(string path)
        {
            Play.ToMainMenu();
            Level level = Load(path);
            GameState.MaxHP = 100;
            GameState.PlayerHP = 100;
            GameState.Shields = 0;
            GameState.Points = 0;
            savedLevel = Play.Get<Level>(Play.Game, "level");
            savedCurrentLevel = GameState.CurrentLevel;
            Play.Set(Play.Game, "level", level);
            GameState.CurrentLevel = level;
            GameState.CurrentScreen = GameState.Screens.Game;
            InputHelper.Reset();
            return level;
        }

        /// <summary>
        /// Back to the main menu, with the game's own level back in place.
        /// </summary>
        static void Leave(Level level)
        {
            Play.ToMainMenu();
            Play.Set(Play.Game, "level", savedLevel);
            GameState.CurrentLevel = savedCurrentLevel;
            level.Dispose();
        }

        static List<Enemy> Enemies(Level level)
        {
            return Play.Get<List<Enemy>>(level, "enemies");
        }

        static List<Item> Items(Level level)
        {
            return Play.Get<List<Item>>(level, "items");
        }

        static List<Projectile> EnemyShots(Level level)
        {
            return Play.Get<List<Projectile>>(level, "enemyProjectiles");
        }

        static IEnumerable<Vector2> Find(string[] grid, char c)
        {
            for (int y = 0; y < grid.Length; y++)
                for (int x = 0; x < grid[y].Length; x++)
                    if (grid[y][x] == c)
                        yield return new Vector2(32 * x, 24 * y);
        }
    }
}
