/*
 * Tests of the game's menus, run on one shared game instance inside GameThread.Run. Play helpers
 * take an object and a member name to read or set the game's state, and they hold or press keys
 * and advance frames. Most tests undo their changes in a finally block that ends in
 * Play.ToMainMenu, so the next test starts from the main menu. Render draws one frame off screen
 * so that Count can check colours in fixed screen areas. Device and WithCompletionRecord set
 * StorageHelper's chosen device and the completion record file, so each arcade test starts from a
 * known storage state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using BorderWars.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace BorderWars.Tests
{
    /// <summary>
    /// The title screen, the main menu and its entries: Continue, Arcade Mode, Credits and Exit.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        /// <summary>
        /// Values of StartMenu's "index" field for each entry. The wrap test relies on NewGame
        /// being first and Exit last.
        /// </summary>
        const int NewGame = 0, Continue = 1, Arcade = 2, Credits = 3, Exit = 4;

        /// <summary>
        /// Looked up from the game's "mainMenu" field on every read, so it always finds the
        /// instance the game holds at that moment.
        /// </summary>
        static StartMenu Menu
        {
            get { return Play.Get<StartMenu>(Play.Game, "mainMenu"); }
        }

        /// <summary>
        /// The game's Draw of the current screen into a picture of its own, read back as pixels.
        /// </summary>
        internal static Color[] Render()
        {
            GraphicsDevice device = Play.Game.GraphicsDevice;
            // The size matches the 1280 row width that Count uses to index pixels, and the using
            // block disposes the target after its data is read.
            using (RenderTarget2D target = new RenderTarget2D(device, 1280, 720))
            {
                device.SetRenderTarget(target);
                // Draw is not public, so it is found and called by reflection. The zero GameTime
                // gives this frame no elapsed or total time.
                typeof(BorderWars).GetMethod("Draw", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Play.Game, new object[] { new GameTime(TimeSpan.Zero, TimeSpan.Zero) });
                // Setting the target back to null returns drawing to the back buffer before the
                // target is read, so the game's own frames are unaffected.
                device.SetRenderTarget(null);
                Color[] pixels = new Color[1280 * 720];
                target.GetData(pixels);
                return pixels;
            }
        }

        /// <summary>
        /// Counts the pixels exactly equal to color inside area, finding each one at y * 1280 + x.
        /// For example, (850, 310) is at 396800 + 850 = 397650. The area must lie within 1280x720:
        /// a wider area reads pixels from the next row, and a taller one runs past the end of the
        /// array.
        /// </summary>
        internal static int Count(Color[] pixels, Rectangle area, Color color)
        {
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                    if (pixels[y * 1280 + x] == color)
                        count++;
            return count;
        }

        /// <summary>
        /// The storage device the last storage screen chose (none before the first).
        /// </summary>
        internal static object Device
        {
            // Reads and writes StorageHelper's non-public static "device" field by reflection. The
            // arcade tests set it to null so that the game has to open its storage screens.
            get { return DeviceField.GetValue(null); }
            set { DeviceField.SetValue(null, value); }
        }

        static FieldInfo DeviceField
        {
            get { return typeof(StorageHelper).GetField("device", BindingFlags.Static | BindingFlags.NonPublic); }
        }

        /// <summary>
        /// The test run's own completion record (under the data folder the started game uses).
        /// </summary>
        static string CompletionRecord
        {
            // The string from Play.Game.ToString() is discarded, so the call only reaches
            // Play.Game before the container path is built.
            get { Play.Game.ToString(); return Path.Combine(new StorageDevice().OpenContainer("Completion Record").Path, "BorderWarsCompletion.dat"); }
        }

        static string SavedGame
        {
            get { Play.Game.ToString(); return Path.Combine(new StorageDevice().OpenContainer("Saved Game").Path, "BorderWarsGame.dat"); }
        }

        /// <summary>
        /// Runs a test with the completion record as given (none for null), and puts back the one
        /// there was.
        /// </summary>
        static void WithCompletionRecord(bool? arcadeAvailable, Action test)
        {
            // Keeps the existing record's bytes so the finally block can write them back
            // unchanged. A null value means there was no record, and then none is left afterwards.
            string file = CompletionRecord;
            byte[] before = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                // File.Delete does nothing when the file is absent, so a null argument leaves no
                // record for the test.
                File.Delete(file);
                if (arcadeAvailable != null)
                    using (FileStream stream = File.Create(file))
                        new XmlSerializer(typeof(bool)).Serialize(stream, arcadeAvailable.Value);
                test();
            }
            finally
            {
                File.Delete(file);
                if (before != null)
                    File.WriteAllBytes(file, before);
                // The test may have unlocked or started arcade mode and left a storage result
                // behind, so these are cleared before the return to the menu.
                GameState.ArcadeAvailable = false;
                GameState.Arcade = false;
                Play.Set(Play.Game, "result", StorageHelper.StorageResult.InProgress);
                Play.ToMainMenu();
            }
        }

        [Fact]
        public void TheTitleAnimatesWhileLoadingAndOpensTheMainMenuOnceLoaded()
        {
            GameThread.Run(() =>
            {
                // Kept so that the finally block can restore the timer value the other tests see.
                float animation = Play.Get<float>(Play.Game, "menuAnimationTimer");
                try
                {
                    Play.ToMainMenu();
                    // With isLoaded false the game stays on GameLoading, and the five frames must
                    // move the timer up from zero.
                    Play.Set(Play.Game, "isLoaded", false);
                    Play.Set(Play.Game, "menuAnimationTimer", 0f);
                    GameState.CurrentScreen = GameState.Screens.GameLoading;
                    Play.Frames(5);
                    Assert.Equal(GameState.Screens.GameLoading, GameState.CurrentScreen);
                    Assert.True(Play.Get<float>(Play.Game, "menuAnimationTimer") > 0f);

                    // Once loading reports done, a single frame must be enough to switch to the
                    // main menu.
                    Play.Set(Play.Game, "isLoaded", true);
                    Play.Frames(1);
                    Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);
                }
                finally
                {
                    Play.Set(Play.Game, "isLoaded", true);
                    Play.Set(Play.Game, "menuAnimationTimer", animation);
                    Play.ToMainMenu();
                }
            });
        }

        /// <summary>
        /// Pushes the stick until the highlight moves (held no longer, as a slow frame would let
        /// a held push repeat), and gives the entry it moved to.
        /// </summary>
        static int Step(Keys direction)
        {
            // Play.Until gives up after 60 frames. Releasing the key right after the index changes
            // stops the hold from repeating, and the frames that follow let the release take
            // effect before the next push.
            int from = Play.Get<int>(Menu, "index");
            Play.Hold(direction);
            Play.Until(() => Play.Get<int>(Menu, "index") != from, 60);
            Play.Release(direction);
            Play.Frames(4);
            return Play.Get<int>(Menu, "index");
        }

        [Fact]
        public void TheMainMenuHighlightMovesAndWrapsAtBothEnds()
        {
            GameThread.Run(() =>
            {
                Play.ToMainMenu();
                Play.Set(Menu, "index", NewGame);
                // From NewGame (0), Up wraps round to Exit (4), Down wraps back to 0, and a
                // further Down reaches Continue (1).
                Assert.Equal(Exit, Step(Keys.Up));
                Assert.Equal(NewGame, Step(Keys.Down));
                Assert.Equal(Continue, Step(Keys.Down));
            });
        }

        [Fact]
        public void LockedEntriesAreHighlightedGreyWithALock()
        {
            GameThread.Run(() =>
            {
                // Both columns run from y 310 down to the bottom edge at 720. The lock column
                // covers x 846 to 885, and the text column covers x 896 to the right edge at 1280.
                Rectangle lockColumn = new Rectangle(846, 310, 40, 410), textColumn = new Rectangle(896, 310, 384, 410);
                try
                {
                    Play.ToMainMenu();
                    GameState.ArcadeAvailable = false;
                    // The animation timer is fixed before each render so that every drawn frame
                    // uses the same animation value.
                    Play.Set(Play.Game, "menuAnimationTimer", 20f);
                    foreach (int entry in new[] { Continue, Arcade, NewGame })
                    {
                        Play.Set(Menu, "index", entry);
                        Color[] pixels = Render();
                        // With Arcade locked and trial mode left on by the other tests, Continue
                        // and Arcade count as locked. A locked highlight must show grey in both
                        // columns and no cyan, and New Game must show the reverse.
                        bool locked = entry != NewGame;
                        Assert.Equal(locked, Count(pixels, lockColumn, Color.Gray) > 0);
                        Assert.Equal(locked, Count(pixels, textColumn, Color.Gray) > 0);
                        Assert.Equal(!locked, Count(pixels, textColumn, new Color(0, 255, 255)) > 0);
                    }
                }
                finally
                {
                    Play.ToMainMenu();
                }
            });
        }

        [Fact]
        public void ContinueIsRefusedInTheTrialAndOpensTheLoadScreenInTheFullVersion()
        {
            GameThread.Run(() =>
            {
                try
                {
                    // Trial mode is on at this point, so choosing Continue must leave the screen
                    // on the main menu after two frames.
                    Play.Choose(Continue);
                    Play.Frames(2);
                    Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);

                    // With no saved game the load screen stays, to tell so.
                    File.Delete(SavedGame);
                    Guide.IsTrialMode = false;
                    Play.Choose(Continue);
                    Assert.True(Play.Until(() => Play.Get<StorageHelper.StorageResult>(Play.Game, "result") == StorageHelper.StorageResult.FileNotFound));
                    Assert.Equal(GameState.Screens.LoadGame, GameState.CurrentScreen);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                    Play.Set(Play.Game, "result", StorageHelper.StorageResult.InProgress);
                    Play.ToMainMenu();
                }
            });
        }

        [Fact]
        public void LockedArcadeWithoutAStorageDeviceReadsTheCompletionRecordAndUnlocks()
        {
            GameThread.Run(() => WithCompletionRecord(true, () =>
            {
                // With no device chosen, choosing a locked Arcade has to go through the storage
                // screen to read the record that WithCompletionRecord wrote.
                Device = null;
                GameState.ArcadeAvailable = false;
                Play.Choose(Arcade);
                // The completion record's load screen, back to the menu once read.
                Assert.True(Play.Until(() => GameState.ArcadeAvailable && GameState.CurrentScreen == GameState.Screens.MainMenu));

                // The second choice finds Arcade unlocked and goes straight to the ship builder in
                // arcade mode.
                Play.Choose(Arcade);
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.ShipBuilder));
                Assert.True(GameState.Arcade);
            }));
        }

        [Fact]
        public void LockedArcadeWithNoCompletionRecordOffersReselectOrCancel()
        {
            GameThread.Run(() => WithCompletionRecord(null, () =>
            {
                Device = null;
                Play.Choose(Arcade);
                // WithCompletionRecord was given null, so no record exists and the load ends in
                // FileNotFound on the LoadCompletion screen.
                Assert.True(Play.Until(() => Play.Get<StorageHelper.StorageResult>(Play.Game, "result") == StorageHelper.StorageResult.FileNotFound));
                Assert.Equal(GameState.Screens.LoadCompletion, GameState.CurrentScreen);

                // A looks again: still no record.
                Play.Press(Keys.Space);
                Assert.True(Play.Until(() => Play.Get<StorageHelper.StorageResult>(Play.Game, "result") == StorageHelper.StorageResult.FileNotFound));
                // B cancels back to the menu without unlocking Arcade.
                Play.Press(Keys.B);
                Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);
                Assert.False(GameState.ArcadeAvailable);

                // With a storage device chosen, a locked Arcade is only refused.
                Device = new StorageDevice();
                Play.Choose(Arcade);
                Play.Frames(2);
                Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);
            }));
        }

        [Fact]
        public void ArcadeRulesMakeEveryHitFatalAndSaveOnlyBeforeTheFirstLevel()
        {
            GameThread.Run(() => WithCompletionRecord(true, () =>
            {
                GameState.ArcadeAvailable = true;
                Play.Choose(Arcade);
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.ShipBuilder));
                Assert.True(GameState.Arcade);
                // Loading a level can take many frames, so this wait allows up to 1800.
                Assert.True(Play.Until(() => GameState.CurrentLevel.IsLoaded, 1800));

                // With no shields left, a single point of damage must kill the player in arcade
                // mode.
                GameState.Shields = 0;
                GameState.CurrentLevel.Player.InflictAttackDamage(1);
                Assert.False(GameState.CurrentLevel.Player.IsAlive);

                ShipBuilder.ShipBuilder builder = Play.Get<ShipBuilder.ShipBuilder>(Play.Game, "shipBuilder");
                string savedGame = SavedGame;
                // Level 4 is tried before level 0. Only the pass at level 0 may write a saved
                // game.
                foreach (int level in new[] { 4, 0 })
                {
                    // The file is deleted on each pass so that File.Exists reflects only this
                    // pass.
                    File.Delete(savedGame);
                    GameState.CurrentScreen = GameState.Screens.ShipBuilder;
                    GameState.CurrentLevelIndex = level;
                    // Clearing inWelcome makes Enter and Space act on the builder itself, and the
                    // two presses must lead on to the level title.
                    Play.Set(builder, "inWelcome", false);
                    Play.Frames(2);
                    Play.Press(Keys.Enter);
                    Play.Press(Keys.Space);
                    Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle));
                    Assert.Equal(level == 0, File.Exists(savedGame));
                }
            }));
        }

        [Fact]
        public void CreditsTurnTheirPagesAndReturnToTheMainMenu()
        {
            GameThread.Run(() =>
            {
                Credits credits = Play.Get<Credits>(Play.Game, "credits");
                try
                {
                    Play.Choose(Credits);
                    Assert.Equal(GameState.Screens.Credits, GameState.CurrentScreen);
                    Play.Set(credits, "index", 0);
                    // The assertion after the five frames expects a timer starting at 4.45 to turn
                    // exactly one page in that time.
                    Play.Set(credits, "timer", 4.45f);
                    Play.Frames(5);
                    Assert.Equal(1, Play.Get<int>(credits, "index"));

                    // After the last page the credits end on their own.
                    Play.Set(credits, "index", credits.titles.Length - 1);
                    Play.Set(credits, "timer", 4.45f);
                    Play.Frames(5);
                    Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);

                    // A leaves at any page; the next visit starts again at the first.
                    Play.Choose(Credits);
                    // Starting from a middle page shows that A leaves from any page and that index
                    // goes back to 0 for the next visit.
                    Play.Set(credits, "index", 3);
                    Play.Press(Keys.Space);
                    Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);
                    Assert.Equal(0, Play.Get<int>(credits, "index"));
                }
                finally
                {
                    Play.ToMainMenu();
                }
            });
        }

        [Fact]
        public void ExitThanksThePlayerWithThePurchaseTextAndCountsDown()
        {
            GameThread.Run(() =>
            {
                // The closing itself would end the shared game: the count starts far from zero.
                Assert.Equal(5f, Play.Get<float>(Play.Game, "exitTimer"));
                Rectangle purchaseText = new Rectangle(240, 360, 800, 200);
                try
                {
                    // This value is restored to 5 in the finally block.
                    Play.Set(Play.Game, "exitTimer", 600f);
                    Play.Choose(Exit);
                    Assert.Equal(GameState.Screens.GameExit, GameState.CurrentScreen);
                    // The timer must be lower after three frames than it was right after choosing
                    // Exit.
                    float left = Play.Get<float>(Play.Game, "exitTimer");
                    Play.Frames(3);
                    Assert.True(Play.Get<float>(Play.Game, "exitTimer") < left);

                    // In trial mode the purchase text draws dark blue pixels in this area. In the
                    // full version the area must have none.
                    Assert.True(Count(Render(), purchaseText, Color.DarkBlue) > 0);
                    Guide.IsTrialMode = false;
                    Assert.Equal(0, Count(Render(), purchaseText, Color.DarkBlue));
                }
                finally
                {
                    Guide.IsTrialMode = true;
                    GameState.CurrentScreen = GameState.Screens.MainMenu;
                    // The timer goes back to 5, the value this test asserts at its start, so that
                    // a later run finds it unchanged.
                    Play.Set(Play.Game, "exitTimer", 5f);
                    Play.ToMainMenu();
                }
            });
        }
    }
}
