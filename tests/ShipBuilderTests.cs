/*
 * Drives the ship builder with simulated key presses on the game's thread and checks its canvas,
 * tool menu, dialogs and the textures it hands to the rest of the game. Every test begins with
 * Builder.ToCanvas, which starts a New Game and clears any welcome, dialog or menu so the canvas
 * has focus at full brush size; Dispose then returns to the main menu. The Builder helper reads
 * and writes the builder's private fields by reflection through Play.Get and Play.Set, and reads
 * single pixels back with GetData, so assertions see exactly what the game drew. In these tests
 * Space plays A, B plays B, E the right bumper, Q the left bumper, Z and C the triggers, Y plays Y
 * and Enter plays Start.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using BorderWars.ShipBuilder;
using BorderWars.Upgrades;

namespace BorderWars.Tests
{
    /// <summary>
    /// xUnit runs tests that share a collection one at a time, which these need because they all
    /// drive one game and the static GameState.
    /// </summary>
    [Collection("Game")]
    public class ShipBuilderTests : IDisposable
    {
        /// <summary>
        /// Each test ends at the main menu, where the other tests expect the game.
        /// </summary>
        public void Dispose()
        {
            GameThread.Run(() => Play.ToMainMenu());
        }

        [Fact]
        public void ThePencilDrawsWithTheStickAndStartConfirmsTheShipToTheSaveScreen()
        {
            GameThread.Run(() =>
            {
                Builder.ToCanvas();
                Builder.ChooseTool(Tools.Pencil);
                DrawingCanvas canvas = Builder.Canvas;
                // A fresh canvas puts its cursor at the top-left corner.
                Assert.Equal(new Point(0, 0), canvas.Cursor);

                Play.Hold(Keys.Right);
                Play.Hold(Keys.Down);
                // Holding both arrows moves the cursor diagonally; Play.Until waits until both
                // coordinates have reached 100.
                Assert.True(Play.Until(() => canvas.Cursor.X >= 100 && canvas.Cursor.Y >= 100));
                Play.Release(Keys.Right);
                Play.Release(Keys.Down);
                // The three frames after release let the cursor settle, so start is where it
                // rests, and it must still be transparent so that any black found later came from
                // this stroke.
                Play.Frames(3);
                Point start = canvas.Cursor;
                Assert.True(Builder.Pixel(start).A == 0);

                // A is held for three frames before the stick moves, so the stroke begins at start
                // rather than partway along.
                Play.Hold(Keys.Space);
                Play.Frames(3);
                Play.Hold(Keys.Right);
                Assert.True(Play.Until(() => canvas.Cursor.X >= start.X + 60));
                Play.Release(Keys.Right);
                Play.Release(Keys.Space);
                Play.Frames(3);
                Point end = canvas.Cursor;
                // Only Right was held, so the stroke stays on one row and the checks below test a
                // horizontal line.
                Assert.Equal(start.Y, end.Y);
                Assert.Equal(Color.Black, Builder.Pixel(start));
                Assert.Equal(Color.Black, Builder.Pixel(new Point((start.X + end.X) / 2, start.Y)));
                Assert.Equal(Color.Black, Builder.Pixel(end));
                // A point 40 rows below stays transparent, so the pencil drew a line and not a
                // filled area.
                Assert.Equal(0, Builder.Pixel(new Point(start.X, start.Y + 40)).A);

                Play.Press(Keys.Enter);
                Assert.True(Play.Get<bool>(Builder.Instance, "inExitConfirmation"));
                Play.Press(Keys.Space);
                // At level 0 a save is due, so confirming passes through the SaveGame screen;
                // waiting until that screen is left, then checking for LevelTitle, shows the save
                // came first.
                Assert.True(Play.Until(() => GameState.CurrentScreen != GameState.Screens.SaveGame));
                Assert.Equal(GameState.Screens.LevelTitle, GameState.CurrentScreen);
                // The game takes the canvas texture itself as the player image rather than a copy,
                // so the drawn pixel is found there.
                Assert.Same(canvas.Image, GameState.PlayerImage);
                Assert.Equal(Color.Black, Builder.Pixel(GameState.PlayerImage, start));
                // The builder's trigger no longer sizes its brush.
                Play.Press(Keys.Z);
                // 1 is the full size that ToCanvas set.
                Assert.Equal(1f, canvas.CursorSize);
            });
        }

        [Fact]
        public void ASecondNewGameStartsFromTheBlankDefaultShipAndLeavesTheFirstDrawingAlone()
        {
            GameThread.Run(() =>
            {
                Builder.ToCanvas();
                Builder.ChooseTool(Tools.Pencil);
                // Painting goes into the player image, a texture separate from
                // GraphicsHelper.DefaultShip, which must stay blank after the stroke.
                Builder.Paint(new Point(256, 256));
                Texture2D drawn = Builder.Canvas.Image;
                Assert.Equal(Color.Black, Builder.Pixel(drawn, new Point(256, 256)));
                Assert.Same(GameState.PlayerImage, drawn);
                Assert.NotSame(GraphicsHelper.DefaultShip, drawn);
                Assert.True(Builder.IsBlank(GraphicsHelper.DefaultShip));

                // A second New Game must give the player a new blank texture while the first
                // texture keeps its pixel at (256, 256).
                Builder.ToCanvas();
                Assert.NotSame(drawn, GameState.PlayerImage);
                Assert.Same(GameState.PlayerImage, Builder.Canvas.Image);
                Assert.True(Builder.IsBlank(Builder.Canvas.Image));
                Assert.True(Builder.IsBlank(GraphicsHelper.DefaultShip));
                Assert.Equal(Color.Black, Builder.Pixel(drawn, new Point(256, 256)));
            });
        }

        [Fact]
        public void LoadingASavedGameBringsItsShipBackIntoThePlayersOwnImage()
        {
            GameThread.Run(() =>
            {
                Builder.ToCanvas();
                Builder.ChooseTool(Tools.Pencil);
                Builder.Paint(new Point(300, 200));
                // Start and A at level 0 save the game with the ship before LevelTitle appears.
                Play.Press(Keys.Enter);
                Play.Press(Keys.Space);
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle));

                // A new game clears the player image, so the black pixel checked below can only
                // come back from the save.
                Builder.ToCanvas();
                Assert.True(Builder.IsBlank(GameState.PlayerImage));
                // As the game over screen's A does.
                GameState.CurrentScreen = GameState.Screens.LoadGame;
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle));
                // The load writes into the canvas's texture, which stays the player image, instead
                // of replacing it.
                Assert.Same(Builder.Canvas.Image, GameState.PlayerImage);
                Assert.Equal(Color.Black, Builder.Pixel(GameState.PlayerImage, new Point(300, 200)));
                Assert.True(Builder.IsBlank(GraphicsHelper.DefaultShip));
            });
        }

        [Fact]
        public void ConfirmingGoesStraightToTheStageTitleWhenNoSaveIsDueAndBCancels()
        {
            GameThread.Run(() =>
            {
                // Arcade is static game state, so the finally resets it even when an assertion
                // fails and the later tests start outside arcade mode.
                try
                {
                    Builder.ToCanvas();
                    Play.Press(Keys.Enter);
                    Assert.True(Play.Get<bool>(Builder.Instance, "inExitConfirmation"));
                    // B only closes the exit confirmation; the builder stays on screen.
                    Play.Press(Keys.B);
                    Assert.False(Play.Get<bool>(Builder.Instance, "inExitConfirmation"));
                    Assert.Equal(GameState.Screens.ShipBuilder, GameState.CurrentScreen);

                    // The builder after level 0 is cleared: level 1 comes next, which saves nothing.
                    GameState.CurrentLevelIndex = 1;
                    Play.Press(Keys.Enter);
                    Play.Press(Keys.Space);
                    // No Play.Until is needed here: with no save due, the confirming press reaches
                    // LevelTitle at once.
                    Assert.Equal(GameState.Screens.LevelTitle, GameState.CurrentScreen);

                    // Arcade mode saves only before level 0, not before level 4.
                    GameState.Arcade = true;
                    GameState.CurrentLevelIndex = 4;
                    GameState.CurrentScreen = GameState.Screens.ShipBuilder;
                    // Two frames let the builder take over the screen before Start is pressed.
                    Play.Frames(2);
                    Play.Press(Keys.Enter);
                    Play.Press(Keys.Space);
                    Assert.Equal(GameState.Screens.LevelTitle, GameState.CurrentScreen);
                }
                finally
                {
                    GameState.Arcade = false;
                }
            });
        }

        [Fact]
        public void TheToolMenuKeepsTheToolOnBAndTakesTheHighlightOnRB()
        {
            GameThread.Run(() =>
            {
                Builder.ToCanvas();
                Builder.ChooseTool(Tools.Pencil);
                object builder = Builder.Instance;

                // E opens the tool menu, seen in the private inMenu flag.
                Play.Press(Keys.E);
                Assert.True(Play.Get<bool>(builder, "inMenu"));
                Builder.Highlight(Tools.Curve);
                // B closes the menu without taking the highlighted Curve: the tool stays Pencil
                // and the highlight returns to it.
                Play.Press(Keys.B);
                Assert.False(Play.Get<bool>(builder, "inMenu"));
                Assert.Equal(Tools.Pencil, Play.Get<Tools>(builder, "currentTool"));
                Assert.Equal(Tools.Pencil, Play.Get<Tools>(builder, "highlightedTool"));

                Play.Press(Keys.E);
                Builder.Highlight(Tools.Line);
                // A second E closes the menu and takes the highlighted Line, as A does in
                // ChooseTool.
                Play.Press(Keys.E);
                Assert.False(Play.Get<bool>(builder, "inMenu"));
                Assert.Equal(Tools.Line, Play.Get<Tools>(builder, "currentTool"));
            });
        }

        [Fact]
        public void TheHitBoxToolCentresTheHitBoxOnTheCursor()
        {
            GameThread.Run(() =>
            {
                Builder.ToCanvas();
                Builder.ChooseTool(Tools.Hitbox);
                // The hitbox tool divides canvas coordinates by eight, 512 over 64, to reach ship
                // pixels before centring the box.
                Builder.MoveCursor(new Point(384, 128));
                Play.Press(Keys.Space);
                // 384 and 128 of the 512 canvas are 48 and 16 of the 64 pixel ship, less half the 32x16 box.
                Assert.Equal(new Rectangle(32, 8, 32, 16), GameState.PlayerLocalBounds);
            });
        }

        [Fact]
        public void LineBoxAndCurveDrawThroughTheirPointsAndBCancelsAShape()
        {
            GameThread.Run(() =>
            {
                Builder.ToCanvas();
                DrawingCanvas canvas = Builder.Canvas;

                Builder.ChooseTool(Tools.Line);
                Builder.MoveCursor(new Point(100, 60));
                // The first A records one point; B drops it, so the next two presses make a fresh
                // line from (100, 60) to (300, 60).
                Play.Press(Keys.Space);
                Assert.Equal(1, canvas.PointCount);
                Play.Press(Keys.B);
                Assert.Equal(0, canvas.PointCount);
                Play.Press(Keys.Space);
                Builder.MoveCursor(new Point(300, 60));
                Play.Press(Keys.Space);
                // The second point draws the line and empties the point list.
                Assert.Equal(0, canvas.PointCount);
                Assert.Equal(Color.Black, Builder.Pixel(new Point(100, 60)));
                Assert.Equal(Color.Black, Builder.Pixel(new Point(200, 60)));
                Assert.Equal(Color.Black, Builder.Pixel(new Point(300, 60)));
                // A point 30 rows below the line stays clear, so only the segment was drawn.
                Assert.Equal(0, Builder.Pixel(new Point(200, 90)).A);

                // Corners (100, 200) and (300, 300): the checks read the midpoint of the top,
                // bottom, left and right edges, and a clear centre at (200, 250) shows an outline
                // rather than a fill.
                Builder.ChooseTool(Tools.Rectangle);
                Builder.MoveCursor(new Point(100, 200));
                Play.Press(Keys.Space);
                Builder.MoveCursor(new Point(300, 300));
                Play.Press(Keys.Space);
                Assert.Equal(Color.Black, Builder.Pixel(new Point(200, 200)));
                Assert.Equal(Color.Black, Builder.Pixel(new Point(200, 300)));
                Assert.Equal(Color.Black, Builder.Pixel(new Point(100, 250)));
                Assert.Equal(Color.Black, Builder.Pixel(new Point(300, 250)));
                Assert.Equal(0, Builder.Pixel(new Point(200, 250)).A);

                Builder.ChooseTool(Tools.Curve);
                // Each control point is clear before the curve is drawn and black after, so the
                // curve passes through all four; the fourth press draws it and empties the point
                // list.
                Point[] controls = { new Point(100, 400), new Point(200, 460), new Point(300, 400), new Point(400, 460) };
                foreach (Point point in controls)
                {
                    Assert.Equal(0, Builder.Pixel(point).A);
                    Builder.MoveCursor(point);
                    Play.Press(Keys.Space);
                }
                Assert.Equal(0, canvas.PointCount);
                foreach (Point point in controls)
                    Assert.Equal(Color.Black, Builder.Pixel(point));
                // (250, 500) lies below every control point and stays clear.
                Assert.Equal(0, Builder.Pixel(new Point(250, 500)).A);
            });
        }

        [Fact]
        public void BErasesTheTriggersSizeTheBrushAndLBClearsOnlyOnceConfirmed()
        {
            GameThread.Run(() =>
            {
                Builder.ToCanvas();
                Builder.ChooseTool(Tools.Pencil);
                DrawingCanvas canvas = Builder.Canvas;

                // At full size the brush reaches at least six pixels right of the cursor, so (106,
                // 100) turns black.
                Builder.Paint(new Point(100, 100));
                Assert.Equal(Color.Black, Builder.Pixel(new Point(106, 100)));

                // Z shrinks the brush to 0.75; painting at (200, 100) then reaches four pixels
                // right, to 204, but not five, so 205 stays clear.
                Play.Press(Keys.Z);
                Assert.Equal(0.75f, canvas.CursorSize);
                Builder.Paint(new Point(200, 100));
                Assert.Equal(Color.Black, Builder.Pixel(new Point(204, 100)));
                Assert.Equal(0, Builder.Pixel(new Point(205, 100)).A);
                // C grows the brush back to full size.
                Play.Press(Keys.C);
                Assert.Equal(1f, canvas.CursorSize);

                // Holding B at (100, 100) erases that mark and leaves the one at (200, 100).
                Builder.MoveCursor(new Point(100, 100));
                Play.Hold(Keys.B);
                Play.Frames(3);
                Play.Release(Keys.B);
                Play.Frames(3);
                Assert.Equal(0, Builder.Pixel(new Point(100, 100)).A);
                Assert.Equal(Color.Black, Builder.Pixel(new Point(200, 100)));

                // Q only asks first: B cancels and the drawing survives, while Q then A clears
                // every pixel.
                Play.Press(Keys.Q);
                Assert.True(Play.Get<bool>(Builder.Instance, "inClearConfirmation"));
                Play.Press(Keys.B);
                Assert.False(Play.Get<bool>(Builder.Instance, "inClearConfirmation"));
                Assert.Equal(Color.Black, Builder.Pixel(new Point(200, 100)));
                Play.Press(Keys.Q);
                Play.Press(Keys.Space);
                Assert.False(Play.Get<bool>(Builder.Instance, "inClearConfirmation"));
                Assert.True(Builder.IsBlank(canvas.Image));
            });
        }

        [Fact]
        public void APatternBoughtInTheStoreIsStampedAfterYCyclesToIt()
        {
            GameThread.Run(() =>
            {
                Builder.ToCanvas();
                // Start and A pass the level 0 save to LevelTitle, where StoreTests.Enter takes
                // the game into the store.
                Play.Press(Keys.Enter);
                Play.Press(Keys.Space);
                Assert.True(Play.Until(() => GameState.CurrentScreen == GameState.Screens.LevelTitle));
                StoreTests.Enter(2000, false);
                // The agility upgrade's Pattern texture is kept so the builder's pattern list and
                // the stamp can be compared against it.
                int row = StoreTests.Available.FindIndex(upgrade => upgrade is Agility1Upgrade);
                Texture2D engine = StoreTests.Available[row].Pattern;
                StoreTests.Buy(row);
                // C and then A must lead from the store back to the ship builder, as asserted
                // below.
                Play.Press(Keys.C);
                Play.Press(Keys.Space);
                Assert.Equal(GameState.Screens.ShipBuilder, GameState.CurrentScreen);

                Builder.ChooseTool(Tools.Pattern);
                List<Texture2D> patterns = Play.Get<List<Texture2D>>(Builder.Instance, "patterns");
                // The pattern tool starts at the first pattern, and each Y moves on by exactly
                // one.
                Assert.Equal(0, Play.Get<int>(Builder.Instance, "currentPattern"));
                Assert.Contains(engine, patterns);
                while (patterns[Play.Get<int>(Builder.Instance, "currentPattern")] != engine)
                {
                    int before = Play.Get<int>(Builder.Instance, "currentPattern");
                    Play.Press(Keys.Y);
                    Assert.Equal(before + 1, Play.Get<int>(Builder.Instance, "currentPattern"));
                }

                // The stamp is centred on the cursor; for example a 16 by 16 pattern would cover
                // 248 to 263 on each axis.
                Builder.MoveCursor(new Point(256, 256));
                Assert.Equal(0, Builder.Pixel(new Point(256, 256)).A);
                Play.Press(Keys.Space);
                Color[] stamp = new Color[engine.Width * engine.Height];
                engine.GetData(stamp);
                // The pattern's first pixel must be visible, otherwise comparing it against the
                // canvas would prove nothing.
                Assert.True(stamp[0].A > 0);
                Assert.Equal(stamp[0], Builder.Pixel(new Point(256 - engine.Width / 2, 256 - engine.Height / 2)));
                Assert.Equal(stamp[stamp.Length - 1], Builder.Pixel(new Point(256 + engine.Width / 2 - 1, 256 + engine.Height / 2 - 1)));
                // The column just past the right edge stays clear, so the stamp is no wider than
                // the pattern.
                Assert.Equal(0, Builder.Pixel(new Point(256 + engine.Width / 2, 256)).A);

                // The bought pattern is last in the list, so one more Y wraps back to the first.
                Play.Press(Keys.Y);
                Assert.Equal(0, Play.Get<int>(Builder.Instance, "currentPattern"));
            });
        }
    }

    /// <summary>
    /// The ship builder as the tests see it: its canvas, its tool menu and the canvas texture's pixels.
    /// </summary>
    static class Builder
    {
        /// <summary>
        /// Looked up from the game's private shipBuilder field on every access rather than cached.
        /// </summary>
        public static object Instance
        {
            get { return Play.Get<object>(Play.Game, "shipBuilder"); }
        }

        public static DrawingCanvas Canvas
        {
            // Read from the builder on every access, so after a New Game it returns whatever
            // canvas the builder then holds.
            get { return Play.Get<DrawingCanvas>(Instance, "canvas"); }
        }

        /// <summary>
        /// A New Game, on to the canvas past any dialog or menu, with the full brush.
        /// </summary>
        public static void ToCanvas()
        {
            Play.NewGame();
            // Dialogs are closed before the welcome and the menu, so B cancels a confirmation
            // rather than reaching the canvas.
            Assert.Equal(GameState.Screens.ShipBuilder, GameState.CurrentScreen);
            if (Play.Get<bool>(Instance, "inExitConfirmation") || Play.Get<bool>(Instance, "inClearConfirmation"))
                Play.Press(Keys.B);
            if (Play.Get<bool>(Instance, "inWelcome"))
                Play.Press(Keys.Space);
            if (Play.Get<bool>(Instance, "inMenu"))
                Play.Press(Keys.B);
            // The brush may be smaller on arrival; C grows it, and the cap of ten presses ends the
            // loop even if it never reaches 1.
            for (int i = 0; i < 10 && Canvas.CursorSize < 1f; i++)
                Play.Press(Keys.C);
            Assert.False(Play.Get<bool>(Instance, "inWelcome"));
        }

        /// <summary>
        /// RB opens the tool menu, the stick moves to the tool, A takes it.
        /// </summary>
        public static void ChooseTool(Tools tool)
        {
            // The menu must be open and then closed, with currentTool set to the chosen tool, or
            // the test fails here rather than later on a wrong pixel.
            Play.Press(Keys.E);
            Assert.True(Play.Get<bool>(Instance, "inMenu"));
            Highlight(tool);
            Play.Press(Keys.Space);
            Assert.False(Play.Get<bool>(Instance, "inMenu"));
            Assert.Equal(tool, Play.Get<Tools>(Instance, "currentTool"));
        }

        /// <summary>
        /// Moves the tool menu's highlight with the stick: two tools a row.
        /// </summary>
        public static void Highlight(Tools tool)
        {
            // The menu holds two tools per row and is assumed to follow the Tools order: a gap of
            // two or more moves a row with Up or Down, and a gap of one moves along the row with
            // Left or Right. A gap of 3 goes Down to a gap of 1, then Right.
            Func<Tools> highlighted = () => Play.Get<Tools>(Instance, "highlightedTool");
            while (highlighted() != tool)
            {
                Tools before = highlighted();
                int distance = tool - before;
                Keys key = distance <= -2 ? Keys.Up : distance < 0 ? Keys.Left : distance >= 2 ? Keys.Down : Keys.Right;
                Play.Hold(key);
                // Each stick hold lasts only until the highlight changes, giving up after the 120
                // passed to Play.Until, and the three frames after release let the game see it
                // before the next hold.
                Assert.True(Play.Until(() => highlighted() != before, 120));
                Play.Release(key);
                Play.Frames(3);
            }
        }

        /// <summary>
        /// Puts the canvas cursor on a point (a start state for tools that act where it is).
        /// </summary>
        public static void MoveCursor(Point point)
        {
            // The private cursor field is written directly instead of steering with the stick, and
            // one frame lets Cursor report it.
            Play.Set(Canvas, "cursor", point);
            Play.Frames(1);
            Assert.Equal(point, Canvas.Cursor);
        }

        /// <summary>
        /// Holds A with the pencil at a point.
        /// </summary>
        public static void Paint(Point point)
        {
            MoveCursor(point);
            // Three frames with A held and three after release make sure the stroke is drawn and
            // finished.
            Play.Hold(Keys.Space);
            Play.Frames(3);
            Play.Release(Keys.Space);
            Play.Frames(3);
        }

        public static Color Pixel(Point point)
        {
            return Pixel(Canvas.Image, point);
        }

        public static Color Pixel(Texture2D image, Point point)
        {
            Color[] pixel = new Color[1];
            // Reads one pixel from mip level 0 through a 1 by 1 rectangle.
            image.GetData(0, new Rectangle(point.X, point.Y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        public static bool IsBlank(Texture2D image)
        {
            Color[] pixels = new Color[image.Width * image.Height];
            image.GetData(pixels);
            // An image is blank when every pixel has zero alpha; its colour channels do not
            // matter.
            return Array.TrueForAll(pixels, color => color.A == 0);
        }
    }
}
