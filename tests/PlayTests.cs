using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BorderWars.Items;
using Xunit;

namespace BorderWars.Tests
{
    /// <summary>
    /// Playing a level: the stage title, flying and firing, pickups, the exit and its tally, death
    /// and game over.
    /// </summary>
    [Collection("Game")]
    public class PlayTests
    {
        static Level Level
        {
            get { return GameState.CurrentLevel; }
        }

        /// <summary>
        /// New Game, then the ship builder's welcome (A), Start and its confirm (A): the game is
        /// saved and the stage title of level 00 shows.
        /// </summary>
        internal static void ToStageTitle()
        {
            Play.NewGame();
            Play.Press(Keys.Space);
            Play.Press(Keys.Enter);
            Play.Press(Keys.Space);
            Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle));
        }

        /// <summary>
        /// From the stage title, A once the level is loaded and the title's wait is over.
        /// </summary>
        internal static void PlayFromStageTitle()
        {
            Assert.True(Play.Until(() => Level.IsLoaded && Play.Get<float>(Play.Game, "transitionTimer") <= 0));
            Play.Press(Keys.Space);
            Assert.Equal(GameState.Screens.Game, GameState.CurrentScreen);
        }

        /// <summary>
        /// New Game, and level 00 (loaded by it) played at once, as the stage title's A does.
        /// </summary>
        static void InLevel()
        {
            Play.NewGame();
            Assert.True(Play.Until(() => Level.IsLoaded));
            GameState.CurrentScreen = GameState.Screens.Game;
            Play.Frames(2);
        }

        /// <summary>
        /// The player's shots that were ever fired in this level (a pool entry keeps its animation
        /// once it is over).
        /// </summary>
        static List<Projectile> Shots()
        {
            return Play.Get<List<Projectile>>(Level, "playerProjectiles").Where(s => Play.Get<Animation>(s, "animation") != null).ToList();
        }

        /// <summary>
        /// For a test that plays on for some seconds: the camera held, shields up, and the ship on
        /// row 22, where level 00 has no tile in the way; it drifts right to the screen's edge.
        /// </summary>
        static void Hover()
        {
            GameState.MinSpeed = 0;
            GameState.Shields = 150;
            Level.Player.Position = new Vector2(Level.CameraPosition + 300, 22 * 24);
        }

        static Texture2D Texture(string name)
        {
            return (Texture2D)typeof(Level).Assembly.GetType("BorderWars.GraphicsHelper").GetField(name).GetValue(null);
        }

        static Texture2D TextureOf(object shotOrEffect)
        {
            return Play.Get<Animation>(shotOrEffect, "animation").Texture;
        }

        /// <summary>
        /// Kills the player while time remains, as a hit that takes all its HP does.
        /// </summary>
        static void Die()
        {
            Level.Player.InflictAttackDamage(GameState.PlayerHP);
            Assert.False(Level.Player.IsAlive);
        }

        [Fact]
        public void TheStageTitleShowsTheLevelFileAndAPlaysIt()
        {
            GameThread.Run(() =>
            {
                ToStageTitle();
                // Stage 1 is index 0; the title and subtitle are the first two lines of 00.txt.
                Assert.Equal(0, GameState.CurrentLevelIndex);
                Assert.Equal("Level 01", Level.DisplayTitle.Text);
                Assert.Equal("Placeholder", Level.DisplaySubtitle.Text);
                PlayFromStageTitle();
                Assert.True(Level.Player.IsAlive);
                Assert.True(Level.TimeRemaining > TimeSpan.FromMinutes(2.9));
            });
        }

        [Fact]
        public void TheStageTitleDrawsAnySubtitleWrappedInItsBox()
        {
            GameThread.Run(() =>
            {
                ToStageTitle();
                Assert.True(Play.Until(() => Level.IsLoaded));
                // A quote mark or a percent sign has no glyph; each draws as a space.
                TextureString quoted = GraphicsHelper.GetTextureString("\"Quoted\" 100%");
                Assert.Same(GraphicsHelper.alphabet[' '], quoted.Textures[0]);
                Play.Set(Level, "displaySubtitle", quoted);
                Play.Frames(2);

                // A word longer than a line is cut where the line ends.
                TextureString word = GraphicsHelper.GetTextureString(new string('W', 60));
                Task<int[]> breaks = Task.Run(() => word.GetLineBreaks(300, .5f));
                Assert.True(breaks.Wait(10000));
                Assert.True(breaks.Result.Length > 1 && breaks.Result[0] > 0);
                Play.Set(Level, "displaySubtitle", word);
                Play.Frames(2);
            });
        }

        [Fact]
        public void TheCameraScrollsTheStickMovesAndAFires()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Level.Player.Position = new Vector2(Level.Player.Position.X, 22 * 24);
                float camera = Level.CameraPosition;
                float y = Level.Player.Position.Y;
                Play.Hold(Keys.Up);
                bool moved = Play.Until(() => Level.Player.Position.Y < y - 24, 60);
                Play.Release(Keys.Up);
                Assert.True(moved);
                Assert.True(Level.CameraPosition > camera);

                Play.Hold(Keys.Space);
                bool fired = Play.Until(() => Shots().Count > 0, 30);
                Play.Release(Keys.Space);
                Assert.True(fired);
                Assert.Same(Texture("Gun0"), TextureOf(Shots()[0]));
            });
        }

        [Fact]
        public void TheMainGunTakesItsShotsAndLookFromTheUpgrades()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Hover();
                GameState.UpgradesPurchased.Add(new Upgrades.Attack2Upgrade());
                GameState.NumberOfGuns = 3;
                Play.Hold(Keys.Space);
                bool fired = Play.Until(() => Shots().Count >= 3, 30);
                Play.Release(Keys.Space);
                Assert.True(fired);
                // Three guns: straight, up and down, each a Gun2 shot (Attack2Upgrade).
                Assert.Equal(new float[] { 0, -256, 256 }, Shots().Take(3).Select(s => s.YSpeed));
                Assert.All(Shots(), s => Assert.Same(Texture("Gun2"), TextureOf(s)));
            });
        }

        [Fact]
        public void BFiresTheSpecialWeaponThatRBSelects()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Hover();
                GameState.Missiles = 2;
                GameState.Bombs = 1;
                GameState.Boosts = 1;
                // Nothing is selected until RB is pressed.
                Assert.Equal(-1, GameState.CurrentSpecialWeapon);

                Play.Press(Keys.E);
                Assert.Equal((int)GameState.SpecialWeaponTypes.Missile, GameState.CurrentSpecialWeapon);
                FireSpecial(() => GameState.Missiles == 1);
                Assert.Contains(Shots(), s => TextureOf(s) == Texture("PlayerMissile"));

                Play.Press(Keys.E);
                Assert.Equal((int)GameState.SpecialWeaponTypes.Bomb, GameState.CurrentSpecialWeapon);
                FireSpecial(() => GameState.Bombs == 0);
                Assert.Contains(Shots(), s => TextureOf(s) == Texture("PlayerBomb"));

                // The last bomb gone, the selection moves on to the boosts; RB goes round through
                // the missiles back to them.
                Assert.Equal((int)GameState.SpecialWeaponTypes.Boost, GameState.CurrentSpecialWeapon);
                Play.Press(Keys.E);
                Assert.Equal((int)GameState.SpecialWeaponTypes.Missile, GameState.CurrentSpecialWeapon);
                Play.Press(Keys.E);
                Assert.Equal((int)GameState.SpecialWeaponTypes.Boost, GameState.CurrentSpecialWeapon);
                FireSpecial(() => GameState.Boosts == 0);
                Assert.True(Play.Get<float>(Level.Player, "invincibilityTimer") > 0);
            });
        }

        /// <summary>
        /// B pressed and released (the special fires on the release), until the count shows it.
        /// </summary>
        static void FireSpecial(Func<bool> fired)
        {
            Play.Hold(Keys.B);
            Play.Frames(4);
            Play.Release(Keys.B);
            Assert.True(Play.Until(fired, 5));
        }

        [Fact]
        public void TheSpecialWeaponSelectionSkipsEmptyStocksAndWraps()
        {
            GameThread.Run(() =>
            {
                Play.ToMainMenu();
                GameState.Missiles = 0;
                GameState.Bombs = 2;
                GameState.Boosts = 1;
                GameState.CurrentSpecialWeapon = (int)GameState.SpecialWeaponTypes.Missile;
                Assert.Equal((int)GameState.SpecialWeaponTypes.Bomb, GameState.CurrentSpecialWeapon);
                GameState.CurrentSpecialWeapon = (int)GameState.SpecialWeaponTypes.Boost;
                Assert.Equal((int)GameState.SpecialWeaponTypes.Boost, GameState.CurrentSpecialWeapon);
                // Past the last type it wraps to the first one with stock.
                GameState.CurrentSpecialWeapon += 1;
                Assert.Equal((int)GameState.SpecialWeaponTypes.Bomb, GameState.CurrentSpecialWeapon);
                // Running out of the selected weapon moves the selection on to one with stock.
                GameState.Bombs = 0;
                Assert.Equal((int)GameState.SpecialWeaponTypes.Boost, GameState.CurrentSpecialWeapon);
                // With no stock at all nothing can be selected.
                GameState.Boosts = 0;
                GameState.CurrentSpecialWeapon = (int)GameState.SpecialWeaponTypes.Boost;
                Assert.Equal(-1, GameState.CurrentSpecialWeapon);
            });
        }

        [Fact]
        public void XFiresTheBeamOnlyOnceItIsBought()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Hover();
                Play.Press(Keys.X);
                Assert.DoesNotContain(Effects(), e => TextureOf(e) == Texture("Beam"));

                // The press above started the beam's recharge all the same; skip it.
                GameState.HasBeamWeapons = true;
                Play.Set(Level.Player, "beamDelay", 0f);
                Play.Hold(Keys.X);
                bool beamed = Play.Until(() => Effects().Any(e => TextureOf(e) == Texture("Beam")), 30);
                Play.Release(Keys.X);
                Assert.True(beamed);
                // The beam is drawn as wide as it reaches, to the right of the screen.
                object beam = Effects().First(e => TextureOf(e) == Texture("Beam"));
                Assert.Equal(Play.Get<Rectangle>(beam, "rectangle").Width, Play.Get<Vector2>(beam, "scale").X * Play.Get<Animation>(beam, "animation").FrameWidth, 1);
            });
        }

        /// <summary>
        /// The level's effects that were ever shown (an effect keeps its animation once over).
        /// </summary>
        static IEnumerable<object> Effects()
        {
            foreach (object effect in Play.Get<IEnumerable>(Level, "effects"))
                if (Play.Get<Animation>(effect, "animation") != null)
                    yield return effect;
        }

        /// <summary>
        /// A pixel of the frame just drawn.
        /// </summary>
        static Color Pixel(float x, float y)
        {
            Color[] pixel = new Color[1];
            Play.Game.GraphicsDevice.GetBackBufferData(new Rectangle((int)x, (int)y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        [Fact]
        public void TheHudLightsTheSelectedWeaponAndBlinksTheTimerInTheLast30Seconds()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Hover();
                GameState.Missiles = 1;
                Play.Press(Keys.E);
                // Where DrawHud puts the missile icon and the timer's first letter.
                Rectangle safe = GameState.TitleSafeArea;
                Texture2D hpBar = Play.Get<Texture2D>(Play.Game, "hpBar");
                Rectangle xxx = (Rectangle)typeof(Level).Assembly.GetType("BorderWars.GraphicsHelper").GetMethod("MeasureString").Invoke(null, new object[] { "XXX", .7f });
                Vector2 missiles = new Vector2(safe.Left + hpBar.Width * 1.4f + 2, safe.Y + 60);
                Vector2 timer = new Vector2(safe.X + xxx.Width * 3.3f + 3, safe.Y + hpBar.Height + 20 + 3);

                Play.Set(Level, "timeRemaining", TimeSpan.FromSeconds(45.9));
                Play.Frame();
                Assert.Equal(Color.Orange, Pixel(missiles.X, missiles.Y));
                Assert.Equal(Color.LightCyan, Pixel(timer.X, timer.Y));
                // Under 30 s the timer is orange on odd seconds.
                Play.Set(Level, "timeRemaining", TimeSpan.FromSeconds(25.9));
                Play.Frame();
                Assert.Equal(Color.Orange, Pixel(timer.X, timer.Y));
                Play.Set(Level, "timeRemaining", TimeSpan.FromSeconds(24.9));
                Play.Frame();
                Assert.Equal(Color.LightCyan, Pixel(timer.X, timer.Y));

                // With none selected the icon is grey.
                GameState.Missiles = 0;
                Play.Frame();
                Assert.Equal(Color.DarkGray, Pixel(missiles.X, missiles.Y));
            });
        }

        [Fact]
        public void HoldingYTakesNotesForPoints()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Hover();
                int points = GameState.Points;
                Play.Hold(Keys.Y);
                // The first line of notes is written in under a second and is worth 150 points.
                bool scored = Play.Until(() => GameState.Points >= points + 150, 240);
                bool boosting = Level.Player.IsPointBoosting;
                Play.Release(Keys.Y);
                Assert.True(scored);
                Assert.True(boosting);
                Assert.True(Play.Until(() => !Level.Player.IsPointBoosting, 10));
            });
        }

        [Fact]
        public void APickupTouchedAddsItsEffectAndItsPoints()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Hover();
                GameState.PlayerHP = 50;
                var pickups = new (string type, int points, Func<int> effect, int before)[]
                {
                    ("HealthPickup", 25, () => GameState.PlayerHP, 50),
                    ("LifePickup", 150, () => GameState.Lives, 5),
                    ("BombPickup", 50, () => GameState.Bombs, 0),
                    ("BoostPickup", 50, () => GameState.Boosts, 0),
                    ("MissilePickup", 35, () => GameState.Missiles, 0),
                };
                int[] gains = { 25, 1, 1, 1, 2 };
                for (int i = 0; i < pickups.Length; i++)
                {
                    Assert.Equal(pickups[i].before, pickups[i].effect());
                    int points = GameState.Points;
                    Rectangle ship = Level.Player.BoundingRectangle;
                    Item item = (Item)Activator.CreateInstance(typeof(Item).Assembly.GetType("BorderWars.Items." + pickups[i].type),
                        Level, new Vector2(ship.Center.X + 8, ship.Center.Y));
                    Level.CreateItem(item);
                    Play.Frames(1);
                    Assert.False(item.IsActive);
                    Assert.Equal(points + pickups[i].points, GameState.Points);
                    Assert.Equal(pickups[i].before + gains[i], pickups[i].effect());
                }
            });
        }

        /// <summary>
        /// A Random whose every draw is the lowest, so an enemy's death drops a health pickup.
        /// </summary>
        class LowestRandom : Random
        {
            public override int Next(int maxValue) { return 0; }
            public override int Next(int minValue, int maxValue) { return minValue; }
        }

        [Fact]
        public void AKilledEnemyDropsAPickupThatTouchCollects()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Enemy enemy = Play.Get<List<Enemy>>(Level, "enemies").First(e => e.IsOnScreen());
                int items = Play.Get<List<Item>>(Level, "items").Count;
                Random random = GameState.Random;
                try
                {
                    GameState.Random = new LowestRandom();
                    enemy.InflictDamage(enemy.HP);
                }
                finally
                {
                    GameState.Random = random;
                }
                Assert.False(enemy.IsActive);
                Item drop = Play.Get<List<Item>>(Level, "items").Skip(items).First();
                Assert.IsType(typeof(Item).Assembly.GetType("BorderWars.Items.HealthPickup"), drop);

                GameState.PlayerHP = 50;
                GameState.Shields = 150;
                int points = GameState.Points;
                Level.Player.Position = Play.Get<Vector2>(drop, "position") + new Vector2(-8, 8);
                Play.Frames(1);
                Assert.False(drop.IsActive);
                Assert.True(GameState.PlayerHP >= 75);
                Assert.True(GameState.Points >= points + 25);
            });
        }

        [Fact]
        public void TheExitTalliesTheTimeLeftThenAGoesToTheStore()
        {
            GameThread.Run(() =>
            {
                InLevel();
                // The camera at the level's end, the ship past the exit's column (66).
                Play.Set(Level, "cameraPosition", 1024f);
                Level.Player.Position = new Vector2(66 * 32 + 40, 240);
                Assert.True(Play.Until(() => Level.ReachedExit, 5));
                // Every second left becomes two points, and the clock runs down to zero.
                int expected = GameState.Points + 2 * (int)Math.Ceiling(Level.TimeRemaining.TotalSeconds);
                Assert.True(Play.Until(() => Level.TimeRemaining == TimeSpan.Zero, 300));
                Assert.Equal(expected, GameState.Points);
                Play.Frames(10);
                Assert.Equal(GameState.Screens.Game, GameState.CurrentScreen);

                Play.Press(Keys.Space);
                Assert.Equal(GameState.Screens.Store, GameState.CurrentScreen);
                Assert.Equal(1, GameState.CurrentLevelIndex);
            });
        }

        [Fact]
        public void DeathFadesCostsATenthOfThePointsAndTheLevelReloads()
        {
            GameThread.Run(() =>
            {
                InLevel();
                Level dead = Level;
                GameState.Points = 1234;
                Die();
                Assert.Equal(4, GameState.Lives);
                // The fade to black ends on the "Try Again" screen with the level reloading.
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelLoading, 300));
                Assert.Equal(1111, GameState.Points);
                Assert.NotSame(dead, Level);
                Assert.Equal(0, GameState.CurrentLevelIndex);

                Assert.True(Play.Until(() => Level.IsLoaded));
                Play.Press(Keys.Space);
                Assert.Equal(GameState.Screens.Game, GameState.CurrentScreen);
                Assert.True(Level.Player.IsAlive);
                Assert.Equal(4, GameState.Lives);
            });
        }

        [Fact]
        public void FallingBeingPushedOffTheLeftAndTimeUpKill()
        {
            GameThread.Run(() =>
            {
                // Below the bottom row (30 rows of 24 px).
                InLevel();
                Level.Player.Position = new Vector2(Level.CameraPosition + 400, 30 * 24 + 10);
                Assert.True(Play.Until(() => !Level.Player.IsAlive, 5));
                Assert.Equal(4, GameState.Lives);

                // Held against the mound at row 27 (column 18 starts at x 592) while the camera
                // scrolls on.
                InLevel();
                Play.Set(Level, "cameraPosition", 540f);
                Level.Player.Position = new Vector2(570, 664);
                Assert.True(Play.Until(() => !Level.Player.IsAlive, 60));
                Assert.True(Level.CameraPosition < 600);
                Assert.Equal(4, GameState.Lives);

                InLevel();
                Play.Set(Level, "timeRemaining", TimeSpan.FromSeconds(0.1));
                Assert.True(Play.Until(() => !Level.Player.IsAlive, 30));
                Assert.Equal(TimeSpan.Zero, Level.TimeRemaining);
                Assert.Equal("Time's up. You're dead. Fly faster!", Play.Get<string>(Play.Game, "deathString"));
                Assert.Equal(4, GameState.Lives);
            });
        }

        [Theory]
        [InlineData(0)]
        [InlineData(16)]
        public void AfterTimeUpAWaitsOnTryAgainForTheReloadedLevel(int index)
        {
            GameThread.Run(() =>
            {
                InLevel();
                // On the last level too: a time-out there is no completion.
                GameState.CurrentLevelIndex = index;
                Level dead = Level;
                Play.Set(Level, "timeRemaining", TimeSpan.FromSeconds(0.1));
                Assert.True(Play.Until(() => !Level.Player.IsAlive, 30));
                // A during the fade reloads the level; the game must not play it before it is
                // loaded.
                Play.Hold(Keys.Space);
                Play.Until(() => Level != dead || GameState.CurrentScreen != GameState.Screens.Game, 30);
                Assert.Equal(GameState.Screens.LevelLoading, GameState.CurrentScreen);
                Assert.Equal(index, GameState.CurrentLevelIndex);
                Assert.NotSame(dead, Level);
                Play.Release(Keys.Space);
                Assert.True(Play.Until(() => Level.IsLoaded));
                Play.Press(Keys.Space);
                Assert.Equal(GameState.Screens.Game, GameState.CurrentScreen);
                Assert.True(Level.Player.IsAlive);
                Assert.True(Level.TimeRemaining > TimeSpan.FromMinutes(2));
            });
        }

        [Fact]
        public void GameOverLoadsTheSavedGameOrGoesToTheMainMenu()
        {
            GameThread.Run(() =>
            {
                // The ship builder saved this new game before level 00.
                ToStageTitle();
                PlayFromStageTitle();
                GameState.Lives = 1;
                GameState.Points = 500;
                Die();
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.GameOver, 300));
                Assert.Equal(5, GameState.Lives);

                // A: Load, back to the stage title with the saved points.
                Play.Frames(5);
                Play.Press(Keys.Space);
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 300));
                Assert.Equal(0, GameState.Points);
                Assert.Equal(0, GameState.CurrentLevelIndex);

                // B: Main Menu.
                PlayFromStageTitle();
                GameState.Lives = 1;
                Die();
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.GameOver, 300));
                Play.Frames(5);
                Play.Press(Keys.B);
                Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);
            });
        }
    }
}
