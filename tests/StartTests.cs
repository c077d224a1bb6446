/*
 * Checks that the game starts at its main menu, that New Game reaches the ship builder with
 * points, level, lives and health reset to the values asserted below, and that held keys are read
 * through GamePad.GetState as a connected controller.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BorderWars.Tests
{
    /// <summary>
    /// Runs one at a time with the other Game collection tests, which share the same game and
    /// static state.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void TheGameLoadsToItsMainMenu()
        {
            GameThread.Run(() =>
            {
                Assert.True(Play.Game.IsLoaded);
                Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);
            });
        }

        [Fact]
        public void NewGameStartsAFreshGameInTheShipBuilder()
        {
            GameThread.Run(() =>
            {
                // Points are set beforehand so that the reset to 0 is visible.
                GameState.Points = 1234;
                Play.NewGame();
                Assert.Equal(GameState.Screens.ShipBuilder, GameState.CurrentScreen);
                Assert.Equal(5, GameState.Lives);
                Assert.Equal(100, GameState.PlayerHP);
                Assert.Equal(0, GameState.Points);
                Assert.Equal(0, GameState.CurrentLevelIndex);
            });
        }

        [Fact]
        public void TheKeyboardPlaysTheControllerStandIn()
        {
            GameThread.Run(() =>
            {
                Play.Hold(Keys.Up);
                Play.Hold(Keys.Space);
                Play.Frames(3);
                // The pad is sampled while Up and Space are held: Up gives a full left stick and
                // DPadUp, Space gives A.
                GamePadState pad = GamePad.GetState(GameState.ActiveController);
                Play.Release(Keys.Up);
                Play.Release(Keys.Space);
                Play.Frames(3);
                Assert.True(pad.IsConnected);
                Assert.Equal(1f, pad.ThumbSticks.Left.Y);
                Assert.True(pad.IsButtonDown(Buttons.A));
                Assert.True(pad.IsButtonDown(Buttons.DPadUp));
                // Three frames after release the pad no longer reports A.
                Assert.False(GamePad.GetState(GameState.ActiveController).IsButtonDown(Buttons.A));
            });
        }
    }
}
