/*
 * Tests saving, loading, device selection and the completion record, driving the game's storage
 * screens with key presses and checking the files written under LocalApplicationData. InGame runs
 * each test on the game's thread between two visits to the main menu, and tests that change static
 * flags (Arcade, trial mode, device connection, the completion record) put them back in a finally.
 * Failures are provoked by removing files, disconnecting StorageDevice or writing a file where a
 * container's folder belongs, and the dialog is read through Result. StorageHelper and the store
 * are reached by reflection because the tests read their nonpublic members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using BorderWars.Upgrades;
using Xunit;

namespace BorderWars.Tests
{
    /// <summary>
    /// New Game's device select, the saves before every fourth level, loading from Game Over and
    /// Continue, the completion record, and their failure dialogs, on the storage stand-in (folders
    /// under the tests' own XDG_DATA_HOME).
    /// </summary>
    [Collection("Game")]
    public class StorageTests
    {
        [Fact]
        public void NewGameSelectsTheDeviceAndReadsTheCompletionRecord()
        {
            InGame(() =>
            {
                try
                {
                    // The record is written first and ArcadeAvailable cleared afterwards, so only
                    // New Game reading the record can set it back to true.
                    WriteCompletionRecord();
                    GameState.ArcadeAvailable = false;
                    GameState.Points = 1234;

                    Play.NewGame();

                    Assert.Equal(GameState.Screens.ShipBuilder, GameState.CurrentScreen);
                    Assert.True(HasStorageDevice);
                    Assert.True(GameState.ArcadeAvailable);
                    Assert.Equal(0, GameState.Points);
                }
                finally
                {
                    ForgetCompletion();
                }
            });
        }

        [Fact]
        public void NewGameWithoutADeviceOffersReselectOrPlayingWithoutSaving()
        {
            InGame(() =>
            {
                try
                {
                    // Entry 0 of the main menu is New Game; without a device it stays on the
                    // NewGame screen showing DeviceNotFound.
                    StorageDevice.Connected = false;
                    Play.Choose(0);
                    Assert.True(Play.Until(() => Result == "DeviceNotFound", 60));
                    Assert.Equal(GameState.Screens.NewGame, GameState.CurrentScreen);
                    // A reselects: the device is back, so the new game starts.
                    StorageDevice.Connected = true;
                    Play.Press(Keys.Space);
                    Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.ShipBuilder, 60));
                    Assert.True(HasStorageDevice);

                    // B plays on without a device, from a fresh state.
                    StorageDevice.Connected = false;
                    Play.Choose(0);
                    Assert.True(Play.Until(() => Result == "DeviceNotFound", 60));
                    // Points are set while the dialog is open, so a 0 afterwards shows that B
                    // started from a fresh state.
                    GameState.Points = 1234;
                    Play.Press(Keys.B);
                    Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.ShipBuilder, 60));
                    Assert.False(HasStorageDevice);
                    Assert.Equal(0, GameState.Points);
                    Assert.Equal(5, GameState.Lives);
                    Assert.Equal(100, GameState.PlayerHP);
                    Assert.Equal(0, GameState.CurrentLevelIndex);
                }
                finally
                {
                    StorageDevice.Connected = true;
                }
            });
        }

        [Fact]
        public void TheShipBuilderSavesTheGameAndTheShipImageBeforeTheFirstLevel()
        {
            InGame(() =>
            {
                Play.NewGame();
                // Both containers are removed so the files checked below can only come from this
                // save.
                Remove("Saved Game");
                Remove("Saved Ship");
                GameState.Points = 4321;
                Color[] ship = Paint(Color.Red);

                StartAndConfirm();

                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
                string game = File.ReadAllText(SaveFile);
                Assert.Contains("<points>4321</points>", game);
                Assert.Contains("<currentLevelIndex>0</currentLevelIndex>", game);
                byte[] image = File.ReadAllBytes(ShipFile);
                // The ship file holds four bytes per pixel, and the first pixel lies in the red
                // rows, giving 255, 0, 0, 255.
                Assert.Equal(ship.Length * 4, image.Length);
                Assert.Equal(new byte[] { 255, 0, 0, 255 }, image.Take(4).ToArray());
            });
        }

        [Fact]
        public void OnlyEveryFourthLevelIsSavedAndArcadeSavesOnlyTheFirst()
        {
            InGame(() =>
            {
                try
                {
                    Play.NewGame();
                    // Level 4 saves and 5 does not; in arcade, 4 does not and 0 does.
                    Assert.True(SavesBefore(4, false));
                    Assert.False(SavesBefore(5, false));
                    Assert.False(SavesBefore(4, true));
                    Assert.True(SavesBefore(0, true));
                }
                finally
                {
                    GameState.Arcade = false;
                }
            });
        }

        [Fact]
        public void AFailedSaveOffersReselectOrPlayingOnWithoutSavingEvenBeforeTheLastLevel()
        {
            InGame(() =>
            {
                try
                {
                    // A file where the save's folder should be: the save fails.
                    Play.NewGame();
                    // With a file blocking the folder path, the save fails with UnknownFailure and
                    // stays on the SaveGame screen.
                    Block("Saved Game");
                    StartAndConfirm();
                    Assert.True(Play.Until(() => Result == "UnknownFailure", 60));
                    Assert.Equal(GameState.Screens.SaveGame, GameState.CurrentScreen);
                    // A reselects and saves again, now that the folder can be made.
                    Remove("Saved Game");
                    Play.Press(Keys.Space);
                    Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
                    Assert.True(File.Exists(SaveFile));

                    // B before the last level (16) goes on to that level, unsaved.
                    Play.NewGame();
                    GameState.CurrentLevelIndex = 16;
                    Block("Saved Game");
                    StartAndConfirm();
                    Assert.True(Play.Until(() => Result == "UnknownFailure", 60));
                    Play.Press(Keys.B);
                    Assert.True(Play.Until(() => GameState.CurrentScreen != GameState.Screens.SaveGame, 60));
                    Assert.Equal(GameState.Screens.LevelTitle, GameState.CurrentScreen);
                    Assert.Equal(16, GameState.CurrentLevelIndex);
                    // Directory.Exists is false for the blocking file, so no folder was made; the
                    // finally deletes the file.
                    Assert.False(Directory.Exists(Folder("Saved Game")));
                }
                finally
                {
                    Remove("Saved Game");
                }
            });
        }

        [Fact]
        public void GameOverLoadRestoresTheStateTheUpgradesTheShipAndTheLevel()
        {
            InGame(() =>
            {
                Play.NewGame();
                GameState.Points = 4321;
                // DoUpgrade applies each effect and the list records the purchase, so both go into
                // the save.
                foreach (Upgrade upgrade in new Upgrade[] { new Attack1Upgrade(), new TriplegunUpgrade(), new MissileUpgrade() })
                {
                    upgrade.DoUpgrade();
                    GameState.UpgradesPurchased.Add(upgrade);
                }
                Color[] ship = Paint(Color.Red);
                StartAndConfirm();
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));

                // The game goes on and ends; what it had is lost.
                GameState.Points = 5;
                GameState.AttackPower = 0;
                GameState.NumberOfGuns = 1;
                GameState.Missiles = 0;
                GameState.UpgradesPurchased = new List<Upgrade>();
                GameState.CurrentLevelIndex = 2;
                Paint(Color.Transparent);
                Level before = GameState.CurrentLevel;
                GameState.CurrentScreen = GameState.Screens.GameOver;
                Play.Frames(2);
                Play.Press(Keys.Space);

                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
                Assert.Equal(4321, GameState.Points);
                // These are the values held when the game was saved.
                Assert.Equal(1, GameState.AttackPower);
                Assert.Equal(3, GameState.NumberOfGuns);
                Assert.Equal(2, GameState.Missiles);
                Assert.Equal(new[] { typeof(Attack1Upgrade), typeof(TriplegunUpgrade), typeof(MissileUpgrade) }, GameState.UpgradesPurchased.Select(u => u.GetType()));
                // The store has the next tiers on offer, not the bought one-time upgrades.
                List<Type> offered = StoreOffers();
                Assert.Contains(typeof(Attack2Upgrade), offered);
                Assert.Contains(typeof(FivegunUpgrade), offered);
                Assert.DoesNotContain(typeof(Attack1Upgrade), offered);
                Assert.DoesNotContain(typeof(TriplegunUpgrade), offered);
                Assert.Contains(typeof(MissileUpgrade), offered);
                Color[] loaded = new Color[ship.Length];
                GameState.PlayerImage.GetData(loaded);
                Assert.Equal(ship, loaded);
                // The save was made before level 0, so the load returns there with a new level
                // object instead of staying at 2.
                Assert.Equal(0, GameState.CurrentLevelIndex);
                Assert.NotSame(before, GameState.CurrentLevel);
                // The reloaded level may take several frames to finish loading.
                Assert.True(Play.Until(() => GameState.CurrentLevel.IsLoaded));
            });
        }

        [Fact]
        public void ContinueLoadsTheSavedGameInTheFullVersion()
        {
            InGame(() =>
            {
                try
                {
                    Play.NewGame();
                    GameState.Points = 2468;
                    StartAndConfirm();
                    Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
                    GameState.Points = 5;

                    // Continue, entry 1 of the main menu, is used with trial mode off; the finally
                    // turns trial mode back on for the other tests.
                    Guide.IsTrialMode = false;
                    Play.Choose(1);

                    Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
                    Assert.Equal(2468, GameState.Points);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                }
            });
        }

        [Fact]
        public void AFailedLoadOffersReselectOrANewGame()
        {
            InGame(() =>
            {
                Play.NewGame();
                GameState.Points = 4321;
                StartAndConfirm();
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
                // The saved bytes are kept so the file can be restored for the reselect.
                byte[] save = File.ReadAllBytes(SaveFile);

                File.Delete(SaveFile);
                GameState.CurrentScreen = GameState.Screens.GameOver;
                Play.Frames(2);
                Play.Press(Keys.Space);
                Assert.True(Play.Until(() => Result == "FileNotFound", 60));
                Assert.Equal(GameState.Screens.LoadGame, GameState.CurrentScreen);
                // A reselects and loads again, now that the file is back.
                File.WriteAllBytes(SaveFile, save);
                GameState.Points = 5;
                Play.Press(Keys.Space);
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
                Assert.Equal(4321, GameState.Points);

                // B starts a new game instead.
                File.Delete(SaveFile);
                GameState.CurrentScreen = GameState.Screens.GameOver;
                Play.Frames(2);
                Play.Press(Keys.Space);
                Assert.True(Play.Until(() => Result == "FileNotFound", 60));
                Play.Press(Keys.B);
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.ShipBuilder, 60));
                Assert.Equal(0, GameState.Points);
                Assert.Equal(0, GameState.CurrentLevelIndex);
            });
        }

        [Fact]
        public void CompletingTheLastLevelUnlocksArcadeSavesTheRecordAndRollsTheCredits()
        {
            InGame(() =>
            {
                try
                {
                    ForgetCompletion();
                    ToLevel16();
                    // Reaching the exit starts the level's countdown; once it reaches zero, A
                    // leads through the completion save to the credits.
                    GameState.CurrentLevel.OnExitReached();
                    Assert.True(Play.Until(() => GameState.CurrentLevel.TimeRemaining == TimeSpan.Zero, 300));
                    Play.Press(Keys.Space);

                    Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.Credits, 60));
                    Assert.True(GameState.ArcadeAvailable);
                    // The index is one past the last level, 16.
                    Assert.Equal(17, GameState.CurrentLevelIndex);
                    Assert.Contains(">true<", File.ReadAllText(RecordFile));
                }
                finally
                {
                    ForgetCompletion();
                }
            });
        }

        [Fact]
        public void ARemovedDeviceIsForgottenSoLockedArcadeReadsTheRecordAgain()
        {
            InGame(() =>
            {
                try
                {
                    WriteCompletionRecord();
                    GameState.ArcadeAvailable = false;
                    // Two frames with the device disconnected let the game notice and forget it,
                    // so choosing locked Arcade, entry 2, reads the record again and stays on the
                    // main menu.
                    Play.ToMainMenu();
                    Assert.True(HasStorageDevice);
                    StorageDevice.Connected = false;
                    Play.Frames(2);
                    StorageDevice.Connected = true;

                    Play.Choose(2);

                    Assert.True(Play.Until(() => GameState.ArcadeAvailable, 60));
                    Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);
                }
                finally
                {
                    StorageDevice.Connected = true;
                    ForgetCompletion();
                }
            });
        }

        #region Helpers

        /// <summary>
        /// A test on the game's thread, from the main menu and back to it.
        /// </summary>
        static void InGame(Action test)
        {
            GameThread.Run(() =>
            {
                Play.ToMainMenu();
                try
                {
                    test();
                }
                finally
                {
                    Play.ToMainMenu();
                }
            });
        }

        /// <summary>
        /// Found by name in the game's assembly; HasStorageDevice is a static property, so it is
        /// read with a null target.
        /// </summary>
        static readonly Type storageHelper = typeof(BorderWars).Assembly.GetType("BorderWars.StorageHelper");

        static bool HasStorageDevice
        {
            get { return (bool)storageHelper.GetProperty("HasStorageDevice").GetValue(null); }
        }

        /// <summary>
        /// The result the storage screens show: InProgress, Success or a failure's name.
        /// </summary>
        static string Result
        {
            // The game's private result field, turned into its name with ToString.
            get { return Play.Get<object>(Play.Game, "result").ToString(); }
        }

        static string Folder(string container)
        {
            // LocalApplicationData is created when missing, and every container is a folder under
            // BorderWars.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BorderWars", container);
        }

        static string SaveFile { get { return Path.Combine(Folder("Saved Game"), "BorderWarsGame.dat"); } }
        static string ShipFile { get { return Path.Combine(Folder("Saved Ship"), "BorderWarsShip.dat"); } }
        static string RecordFile { get { return Path.Combine(Folder("Completion Record"), "BorderWarsCompletion.dat"); } }

        /// <summary>
        /// Removes a container, or the file that blocks it.
        /// </summary>
        static void Remove(string container)
        {
            string path = Folder(container);
            // The file is checked first, because Block may have left a file at the folder path.
            if (File.Exists(path))
                File.Delete(path);
            else if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        /// <summary>
        /// A file where the container's folder should be.
        /// </summary>
        static void Block(string container)
        {
            Remove(container);
            File.WriteAllText(Folder(container), "");
        }

        /// <summary>
        /// The game's completion screen writes the record that Arcade Mode is unlocked.
        /// </summary>
        static void WriteCompletionRecord()
        {
            // ArcadeAvailable is set first so the record says unlocked; the SaveCompletion screen
            // writes it and moves on to Credits.
            GameState.ArcadeAvailable = true;
            GameState.CurrentScreen = GameState.Screens.SaveCompletion;
            Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.Credits, 60));
            Assert.True(File.Exists(RecordFile));
        }

        static void ForgetCompletion()
        {
            Remove("Completion Record");
            GameState.ArcadeAvailable = false;
        }

        /// <summary>
        /// Fills the top rows of the player's ship image with a colour; returns the whole image.
        /// </summary>
        static Color[] Paint(Color color)
        {
            Texture2D image = GameState.PlayerImage;
            Color[] pixels = new Color[image.Width * image.Height];
            image.GetData(pixels);
            // Pixels are stored row by row, so Width * 40 entries are the first 40 full rows.
            for (int i = 0; i < image.Width * 40; i++)
                pixels[i] = color;
            image.SetData(pixels);
            return pixels;
        }

        /// <summary>
        /// Start and confirm in the ship builder.
        /// </summary>
        static void StartAndConfirm()
        {
            // The welcome is skipped by clearing inWelcome, and two frames let the builder update,
            // so Start opens the exit confirmation that A then confirms.
            Play.Set(Play.Get<object>(Play.Game, "shipBuilder"), "inWelcome", false);
            Play.Frames(2);
            Play.Press(Keys.Enter);
            Play.Press(Keys.Space);
        }

        /// <summary>
        /// Whether the ship builder's Start and confirm before the given level save the game on
        /// the way to the stage title.
        /// </summary>
        static bool SavesBefore(int levelIndex, bool arcade)
        {
            // The old save is removed so File.Exists reflects only this start.
            Remove("Saved Game");
            GameState.Arcade = arcade;
            GameState.CurrentLevelIndex = levelIndex;
            GameState.CurrentScreen = GameState.Screens.ShipBuilder;
            StartAndConfirm();
            Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
            return File.Exists(SaveFile);
        }

        /// <summary>
        /// A new game playing level 16, the last: saved before it, as the ship builder does there.
        /// </summary>
        static void ToLevel16()
        {
            Play.NewGame();
            GameState.CurrentLevelIndex = 16;
            StartAndConfirm();
            Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle, 60));
            // A waits until the level has loaded and the game's transitionTimer has run out, then
            // starts play.
            Assert.True(Play.Until(() => GameState.CurrentLevel.IsLoaded && Play.Get<float>(Play.Game, "transitionTimer") <= 0, 900));
            Play.Press(Keys.Space);
            Assert.Equal(GameState.Screens.Game, GameState.CurrentScreen);
        }

        /// <summary>
        /// The upgrade types that the store has on offer.
        /// </summary>
        static List<Type> StoreOffers()
        {
            object store = Play.Get<object>(Play.Game, "store");
            // upgradesAvailable is a static nonpublic field, read from the store's type with a
            // null target.
            IEnumerable offers = (IEnumerable)store.GetType().GetField("upgradesAvailable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return offers.Cast<object>().Select(o => o.GetType()).ToList();
        }

        #endregion
    }
}
