/*
 * Drives the game's upgrade store with simulated key presses on the game thread, and checks
 * prices, upgrade tiers, refusals and cursor movement against the store's private fields, which
 * are read by reflection. Each test starts with Enter, which begins a new game, sets the points
 * and dismisses the welcome dialog. MoveTo and Buy then steer the cursor one row at a time and
 * confirm purchases. Available and Index are read again on every access, so each assertion sees
 * the list and cursor as the last frame left them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;
using BorderWars.Upgrades;

namespace BorderWars.Tests
{
    /// <summary>
    /// The Game collection keeps xUnit from running these tests in parallel with others that drive
    /// the same game.
    /// </summary>
    [Collection("Game")]
    public class StoreTests : IDisposable
    {
        /// <summary>
        /// Each test ends at the main menu, where the other tests expect the game.
        /// </summary>
        public void Dispose()
        {
            GameThread.Run(() => Play.ToMainMenu());
        }

        [Fact]
        public void BuyingSpendsPointsAppliesTheUpgradeAndOffersItsNextTier()
        {
            GameThread.Run(() =>
            {
                Enter(20000);
                // Defense1 is found by type rather than by position, so the test does not depend
                // on the store's row order.
                int row = Available.FindIndex(upgrade => upgrade is Defense1Upgrade);
                int count = Available.Count;

                Buy(row);
                // The first defense tier costs 1000, so 20000 drops to 19000.
                Assert.Equal(19000, GameState.Points);
                Assert.Equal(1, GameState.AttackDefense);
                Assert.IsType<Defense1Upgrade>(Assert.Single(GameState.UpgradesPurchased));
                // The next tier takes over the same row, so the list keeps its length and the
                // cursor stays where it was.
                Assert.IsType<Defense2Upgrade>(Available[row]);
                Assert.Equal(count, Available.Count);
                Assert.Equal(row, Index);

                Buy(row);
                Assert.IsType<Defense3Upgrade>(Available[row]);
                Buy(row);
                // Tiers two and three together cost 14000, so 19000 drops to 5000, and defense
                // rises from 1 to 6.
                Assert.Equal(5000, GameState.Points);
                Assert.Equal(6, GameState.AttackDefense);
                // Once the top tier is bought its row is dropped, which shortens the list by one.
                Assert.Equal(count - 1, Available.Count);
                Assert.DoesNotContain(Available, upgrade => upgrade is Defense1Upgrade || upgrade is Defense2Upgrade || upgrade is Defense3Upgrade);

                // Refills stay on offer.
                int refill = Available.FindIndex(upgrade => upgrade is MissileUpgrade);
                Buy(refill);
                Assert.Equal(2, GameState.Missiles);
                Assert.IsType<MissileUpgrade>(Available[refill]);

                // C jumps the cursor to the row one past the last upgrade, and Space on that row
                // leaves the store.
                Play.Press(Keys.C);
                Assert.Equal(Available.Count, Index);
                Play.Press(Keys.Space);
                Assert.Equal(GameState.Screens.ShipBuilder, GameState.CurrentScreen);
            });
        }

        [Fact]
        public void TheStoreRefusesWhatThePlayerCannotAffordOrAlreadyHasTheMostOf()
        {
            GameThread.Run(() =>
            {
                Enter(999);
                int row = Available.FindIndex(upgrade => upgrade is Defense1Upgrade);
                // With 999 points, Defense1 at 1000 is out of reach, yet Space still opens the
                // confirmation, and B closes it without buying.
                MoveTo(row);
                Play.Press(Keys.Space);
                Assert.True(Play.Get<bool>(Store, "inConfirmation"));
                Play.Press(Keys.B);
                Assert.False(Play.Get<bool>(Store, "inConfirmation"));

                Play.Press(Keys.Space);
                // Confirming the purchase the player cannot afford shows the failure message, and
                // no points are spent.
                Play.Press(Keys.Space);
                Assert.True(Play.Get<bool>(Store, "inFailure"));
                Assert.Equal(999, GameState.Points);
                // While the failure message is up, the stick does not move the cursor.
                Play.Press(Keys.Down);
                Assert.Equal(row, Index);
                Play.Press(Keys.Space);
                Assert.False(Play.Get<bool>(Store, "inFailure"));

                // Full health: the refill is refused and its points given back.
                Assert.Equal(GameState.MaxHP, GameState.PlayerHP);
                Buy(Available.FindIndex(upgrade => upgrade is HealthsmallUpgrade));
                Assert.True(Play.Get<bool>(Store, "inDialogue"));
                Assert.Equal(999, GameState.Points);
                Assert.Empty(GameState.UpgradesPurchased);
                Play.Press(Keys.Space);
                Assert.False(Play.Get<bool>(Store, "inDialogue"));

                Assert.Equal(GameState.Screens.Store, GameState.CurrentScreen);
                Assert.Equal(0, GameState.AttackDefense);
                // Out as the player leaves, which puts the store's cursor back on top.
                Play.Press(Keys.Enter);
            });
        }

        [Fact]
        public void BrowsingStopsAtBothEndsTheTriggersJumpAndStartLeavesForTheShipBuilder()
        {
            GameThread.Run(() =>
            {
                // No points are needed here, since nothing is bought.
                Enter(0);
                // Z jumps to the top row, and Up is ignored there, so the cursor never goes below
                // zero.
                Play.Press(Keys.Z);
                Assert.Equal(0, Index);
                Play.Press(Keys.Up);
                Assert.Equal(0, Index);
                MoveTo(1);
                Play.Press(Keys.C);
                Assert.Equal(Available.Count, Index);
                Play.Press(Keys.Down);
                Assert.Equal(Available.Count, Index);
                Play.Press(Keys.Z);
                Assert.Equal(0, Index);
                MoveTo(1);
                // Enter leaves from any row, not only from the row past the end, and it puts the
                // cursor back on zero.
                Play.Press(Keys.Enter);
                Assert.Equal(GameState.Screens.ShipBuilder, GameState.CurrentScreen);
                Assert.Equal(0, Index);
            });
        }

        internal static UpgradeStore Store
        {
            // The store is looked up through the game on each access rather than kept, so it
            // follows whatever store the game currently holds.
            get { return Play.Get<UpgradeStore>(Play.Game, "store"); }
        }

        internal static List<Upgrade> Available
        {
            // The field is static, so it is read with a null target, and the cast yields the
            // store's own list, not a copy.
            get { return (List<Upgrade>)typeof(UpgradeStore).GetField("upgradesAvailable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
        }

        internal static int Index
        {
            get { return Play.Get<int>(Store, "index"); }
        }

        /// <summary>
        /// The store with the given points, as after a cleared level, past its welcome dialog.
        /// </summary>
        internal static void Enter(int points, bool newGame = true)
        {
            if (newGame)
                Play.NewGame();
            GameState.Points = points;
            GameState.CurrentScreen = GameState.Screens.Store;
            // Two frames are run before the welcome dialog is expected to be showing.
            Play.Frames(2);
            Assert.True(Play.Get<bool>(Store, "inWelcome"));
            Play.Press(Keys.Space);
            Assert.False(Play.Get<bool>(Store, "inWelcome"));
        }

        /// <summary>
        /// Moves the store's cursor to a row with the stick, one push a row.
        /// </summary>
        internal static void MoveTo(int row)
        {
            // Each pass moves the cursor one row toward the target.
            while (Index != row)
            {
                int before = Index;
                Keys key = row < before ? Keys.Up : Keys.Down;
                Play.Hold(key);
                // The stick is held until the cursor moves, with up to 120 frames allowed, and the
                // assert fails if the cursor never moves.
                Assert.True(Play.Until(() => Index != before, 120));
                Play.Release(key);
                // After release, three frames pass so that the next hold starts from a released
                // stick.
                Play.Frames(3);
            }
        }

        /// <summary>
        /// A on a row, and A again to confirm the purchase.
        /// </summary>
        internal static void Buy(int row)
        {
            MoveTo(row);
            Play.Press(Keys.Space);
            // The first Space must open the confirmation and the second must close it, and Buy
            // itself does not check that any points were spent.
            Assert.True(Play.Get<bool>(Store, "inConfirmation"));
            Play.Press(Keys.Space);
            Assert.False(Play.Get<bool>(Store, "inConfirmation"));
        }
    }
}
