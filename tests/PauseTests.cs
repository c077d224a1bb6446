/*
 * Drives one shared game through its pause menu: each test plays a new game into its first level,
 * pauses it with Start (Enter) and checks that the music drops to a quarter, then takes one way
 * out. Entries are picked by writing the pause menu's private highlight index and pressing A
 * (Space), not by moving the stick. Every test runs inside GameThread.Run and ends in Leave from a
 * finally block. That way a failed assertion still hands the next test a game at the main menu,
 * with full music and no panel open.
 */
using BorderWars.Menus;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BorderWars.Tests
{
    /// <summary>
    /// The pause menu of a running level: Start pauses, and every way back sets the music again.
    /// </summary>
    [Collection("Game")]
    public class PauseTests
    {
        /// <summary>
        /// The highlight index of each pause menu entry, as Choose writes it into the menu.
        /// </summary>
        const int Controls = 0, QuitToMenu = 1, ExitGame = 2, Resume = 3;

        static PauseMenu Menu
        {
            // Read anew on each use through reflection on the game's private pauseMenu field,
            // which FieldOf looks up through the game's base types too.
            get { return Play.Get<PauseMenu>(Play.Game, "pauseMenu"); }
        }

        /// <summary>
        /// A new game played into its first level, as the stage title's tests play it.
        /// </summary>
        static void ToLevel()
        {
            // Full volume first, so that the restore checks can expect 1.
            MediaPlayer.Volume = 1f;
            PlayTests.ToStageTitle();
            PlayTests.PlayFromStageTitle();
        }

        static void Pause()
        {
            // Enter reaches the game as the pad's Start; Press holds it for four frames and then
            // releases it for four more.
            Play.Press(Keys.Enter);
            Assert.True(Play.Game.Paused);
            Assert.Equal(.25f, MediaPlayer.Volume);
        }

        /// <summary>
        /// Puts the pause menu's highlight on an entry and selects it with A.
        /// </summary>
        static void Choose(int entry)
        {
            // Setting the highlight directly skips the stick; Space then reaches the menu as A.
            Play.Set(Menu, "index", entry);
            Play.Press(Keys.Space);
        }

        static void Leave()
        {
            // Undoes what a test may have left: the exit count that the exit test raises to 600,
            // and the level's three panel flags, before the main menu is shown. The volume is set
            // back last, after the frames that ToMainMenu runs.
            Play.Set(Play.Game, "exitTimer", 5f);
            GameState.CurrentLevel.ShowControls = false;
            GameState.CurrentLevel.ConfirmExitGame = false;
            GameState.CurrentLevel.ConfirmExitToMenu = false;
            Play.ToMainMenu();
            MediaPlayer.Volume = 1f;
        }

        [Fact]
        public void StartPausesTheLevelWithTheMusicAtAQuarterAndStartResumes()
        {
            GameThread.Run(() =>
            {
                try
                {
                    ToLevel();
                    Pause();
                    // The level's clock must not move over 30 paused frames, and must have gone
                    // down within five frames after Start resumes.
                    System.TimeSpan left = GameState.CurrentLevel.TimeRemaining;
                    Play.Frames(30);
                    Assert.Equal(left, GameState.CurrentLevel.TimeRemaining);

                    Play.Press(Keys.Enter);
                    Assert.False(Play.Game.Paused);
                    Assert.Equal(1f, MediaPlayer.Volume);
                    Play.Frames(5);
                    Assert.True(GameState.CurrentLevel.TimeRemaining < left);
                }
                finally
                {
                    Leave();
                }
            });
        }

        [Fact]
        public void TheControlsPanelOpensFromThePauseMenuAndBClosesIt()
        {
            GameThread.Run(() =>
            {
                try
                {
                    ToLevel();
                    Pause();
                    Choose(Controls);
                    Assert.True(GameState.CurrentLevel.ShowControls);
                    Play.Press(Keys.B);
                    Assert.False(GameState.CurrentLevel.ShowControls);
                    Assert.True(Play.Game.Paused);
                }
                finally
                {
                    Leave();
                }
            });
        }

        [Fact]
        public void QuitToTheMenuAsksFirstAndRestoresTheMusic()
        {
            GameThread.Run(() =>
            {
                try
                {
                    ToLevel();
                    Pause();
                    Choose(QuitToMenu);
                    Assert.True(GameState.CurrentLevel.ConfirmExitToMenu);
                    // B backs out of the confirmation only and leaves the level on screen. The
                    // second choice below therefore has to confirm with A to reach the main menu.
                    Play.Press(Keys.B);
                    Assert.False(GameState.CurrentLevel.ConfirmExitToMenu);
                    Assert.Equal(GameState.Screens.Game, GameState.CurrentScreen);

                    Choose(QuitToMenu);
                    Play.Press(Keys.Space);
                    Assert.Equal(GameState.Screens.MainMenu, GameState.CurrentScreen);
                    Assert.False(Play.Game.Paused);
                    Assert.Equal(1f, MediaPlayer.Volume);
                }
                finally
                {
                    Leave();
                }
            });
        }

        [Fact]
        public void ExitGameAsksFirstAndOpensTheExitScreenWithTheMusicRestored()
        {
            GameThread.Run(() =>
            {
                try
                {
                    // The closing itself would end the shared game: the count starts far from zero.
                    Play.Set(Play.Game, "exitTimer", 600f);
                    ToLevel();
                    Pause();
                    Choose(ExitGame);
                    Assert.True(GameState.CurrentLevel.ConfirmExitGame);
                    Play.Press(Keys.Space);
                    Assert.Equal(GameState.Screens.GameExit, GameState.CurrentScreen);
                    Assert.False(Play.Game.Paused);
                    Assert.Equal(1f, MediaPlayer.Volume);
                }
                finally
                {
                    Leave();
                }
            });
        }

        [Fact]
        public void ResumeAndBUnpauseWithTheMusicRestored()
        {
            GameThread.Run(() =>
            {
                try
                {
                    ToLevel();
                    Pause();
                    Choose(Resume);
                    Assert.False(Play.Game.Paused);
                    Assert.Equal(1f, MediaPlayer.Volume);

                    Pause();
                    // B, like the Resume entry, leaves the pause menu and sets the music back to
                    // full volume.
                    Play.Press(Keys.B);
                    Assert.False(Play.Game.Paused);
                    Assert.Equal(1f, MediaPlayer.Volume);
                }
                finally
                {
                    Leave();
                }
            });
        }
    }
}
