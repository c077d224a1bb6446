/*
 * Edits the player's ship image in place. GameState.PlayerImage is copied into a 512 by 512 Color
 * array, each drawing operation writes into that array, and the whole array is uploaded back to
 * the same texture with SetData. Drawing comes as square brush stamps, pattern textures stamped
 * around the cursor, and shapes from points collected with AddPoint, which DrawShape renders as
 * straight segments or a Catmull-Rom curve. HandleJoystick moves the cursor and Update rewires
 * InputHelper callbacks.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace BorderWars.ShipBuilder
{
    /// <summary>
    /// The drawing canvas for the Border Wars ship builder.
    /// </summary>
    public class DrawingCanvas
    {
        /// <summary>
        /// The size of the canvas.
        /// </summary>
        private int width = 512,
                    height = 512;

        /// <summary>
        /// The SpriteBatch used for drawing.
        /// </summary>
        private SpriteBatch spriteBatch;

        /// <summary>
        /// The x and y size of the top left of the cursor from center.
        /// </summary>
        private float size = 1.0f,
                      maxSize = 1.0f,
                      sizeIncrement = 0.25f,
                      minSize = 0.25f,
                      baseSize = 15.0f;

        /// <summary>
        /// Reset sets both to nullPoint, (-1, -1), which lies outside the canvas; they are read
        /// back through LineStart and LineEnd.
        /// </summary>
        private Point lineStart,
                      lineEnd;

        /// <summary>
        /// erase follows the B button through the handlers wired in HandleInput; externalErase is
        /// cleared at the end of every Update.
        /// </summary>
        private bool draw = false,
                     erase = false,
                     externalErase = false,
                     increasing = false,
                     decreasing = false;

        /// <summary>
        /// Our primary rendering mechanism.
        /// </summary>
        private Texture2D pixels;

        /// <summary>
        /// A representative array of the colors in the canvas.
        /// </summary>
        private Color[] pixelColors,
                        blankCanvas;

        /// <summary>
        /// Applied twice in HandleJoystick, so a fully deflected stick moves the cursor 4 pixels
        /// per call.
        /// </summary>
        private const float MoveStickScale = 2.0f;

        private Point cursor = new Point(0, 0),
                      lastCursor = new Point(0, 0),
                      nullPoint = new Point(-1, -1);

        private Vector2 movement = Vector2.Zero;

        /// <summary>
        /// Control points for DrawShape, in drawing order; curved picks straight segments or a
        /// Catmull-Rom curve through them.
        /// </summary>
        private List<Point> points;
        private bool curved = false;
        /// <summary>
        /// Constructs the drawing canvas using the default GraphicsDevice.
        /// </summary>
        public DrawingCanvas(SpriteBatch spriteBatch)
        {
            this.spriteBatch = spriteBatch;
            // Reset runs Initialize, so GameState.PlayerImage must already exist when the canvas
            // is built.
            Reset();
        }

        public void Reset()
        {
            cursor = new Point(0, 0);

            lineStart = nullPoint;
            lineEnd = nullPoint;
            Initialize();
        }

        /// <summary>
        /// Initializes the drawing canvas.
        /// </summary>
        protected void Initialize()
        {
            // The canvas draws onto the player's image.
            pixels = GameState.PlayerImage;

            // Initializing our various arrays and images with the correct lengths.
            pixelColors = new Color[width * height];
            // GetData needs an array length matching the texture, so the player image has to be
            // 512 by 512; the canvas starts from whatever that image already shows.
            pixels.GetData<Color>(pixelColors);
            blankCanvas = new Color[width * height];

            for (int x = 0; x < width * height; x++)
            {
                blankCanvas[x] = Color.Transparent;
            }

            points = new List<Point>();

            curved = false;
        }

        protected void LoadContent()
        {
        }

        public void LoadImage(Texture2D image)
        {
            // The source image must also hold exactly 512 by 512 pixels; its colors replace the
            // canvas and are uploaded at once.
            image.GetData<Color>(pixelColors);
            pixels.SetData<Color>(pixelColors);
        }

        public void ClearCanvas()
        {
            blankCanvas.CopyTo(pixelColors, 0);
            pixels.SetData<Color>(pixelColors);
        }
        /// <summary>
        /// size moves in 0.25 steps between 0.25 and 1.0; with baseSize 15 the brush square is
        /// (int)(size × 15) pixels wide: 3, 7, 11 or 15.
        /// </summary>
        public void IncreaseSize() { if (size < maxSize)    size += sizeIncrement; }
        public void DecreaseSize() { if (size > minSize)    size -= sizeIncrement; }

        public int PointCount { get { return points.Count; } }
        /// <summary>
        /// Throws when no points have been added.
        /// </summary>
        public Point LastPoint { get { return new Point(points[points.Count - 1].X, points[points.Count - 1].Y); } }
        public System.Collections.ObjectModel.ReadOnlyCollection<Point> Points { get { return points.AsReadOnly(); } }

        public void AddPoint(Point point)
        {
            points.Add(point);
        }

        public void SetCurved(bool curved)
        {
            this.curved = curved;
        }
        
        public void DrawShape()
        {
            if (!curved)
            {
                // Each consecutive pair is walked with m stepping by 0.005, about 200 brush stamps
                // per segment; fewer than two points draw nothing.
                for (int x = 0; x < points.Count - 1; x++)
                {
                    for (float m = 0; m < 1; m += 0.005f)
                    {
                       int XPath = (int)MathHelper.Lerp(points[x].X, points[x + 1].X, m);
                       int YPath = (int)MathHelper.Lerp(points[x].Y, points[x + 1].Y, m);

                       DrawPoint(new Point(XPath, YPath));
                    }
                }
            }
            else
            {
                // Repeating the first and last points gives the end segments a neighbour on each
                // side, which CatmullRom needs; an empty list throws here.
                points.Insert(0, new Point(points[0].X, points[0].Y));
                points.Add(new Point(points[points.Count - 1].X, points[points.Count - 1].Y));
                // With n original points the list now holds n + 2, and x runs from 1 to n - 1,
                // drawing the n - 1 segments between original points.
                for (int x = 1; x < points.Count - 2; x++)
                {
                    for (float m = 0; m < 1; m += 0.005f)
                    {
                       int XPath = (int)MathHelper.CatmullRom((float)points[x -1].X, (float)points[x].X, (float)points[x + 1].X, (float)points[x + 2].X, m);
                       int YPath = (int)MathHelper.CatmullRom((float)points[x - 1].Y, (float)points[x].Y, (float)points[x + 1].Y, (float)points[x + 2].Y, m);

                       DrawPoint(new Point(XPath, YPath));
                    }
                }
            }

            // The point list and curved flag are reset after every shape, so each new shape starts
            // from fresh AddPoint calls.
            CancelShape();
        }

        public void CancelShape()
        {
            points.Clear();
            curved = false;
        }

        /// <summary>
        /// Draws a given pattern to the canvas at the current cursor position.
        /// </summary>
        /// <param name="pattern">The pattern to draw.</param>
        public void DrawPattern(Texture2D pattern)
        {
            // XNA does not allow SetData on a texture still set on the device, so sampler slot 0
            // is unbound first.
            spriteBatch.GraphicsDevice.Textures[0] = null;


            Color[] pixelTemp = new Color[pattern.Height * pattern.Width];

            pattern.GetData<Color>(pixelTemp);

            // Centers the pattern on the cursor: a 32 by 32 pattern with the cursor at (100, 50)
            // starts at (84, 34).
            Point patternOffset = new Point((int)(cursor.X - (pattern.Width / 2.0f)), (int)(cursor.Y - (pattern.Height / 2.0f)));

            for (int i = 0; i < pattern.Height; i++)
            {
                int start = ((patternOffset.Y + i) * width) + patternOffset.X;
                for (int j = 0; j < pattern.Width; j++)
                {
                    int initial = start + j;
                    int patternPoint = i * pattern.Width + j;
                    // Keeps each pixel in its own canvas row and inside the array: offset X -5 on
                    // row 10 gives index 5115, below that row's first index 5120, so it is skipped
                    // rather than landing at the end of row 9.
                    if (initial >= 0 && initial >= (patternOffset.Y + i) * width && initial < (patternOffset.Y + i + 1) * width &&
                        initial < width * height)
                    {
                        // Fully transparent pattern pixels leave the canvas unchanged.
                        if (pixelTemp[patternPoint].A > 0)
                            pixelColors[initial] = pixelTemp[patternPoint];
                    }
                }
            }

            pixels.SetData<Color>(pixelColors);
        }

        /// <summary>
        /// Draws a given point to the canvas.
        /// </summary>
        /// <param name="point">The XY coordinate to draw.</param>
        private void drawPoint(Point point, Color color)
        {
            spriteBatch.GraphicsDevice.Textures[0] = null;

            // The square's top-left corner sits at point rather than centering on it; x walks rows
            // and y walks columns.
            for (int x = 0; x < (int)(size * baseSize); x++)
            {
                for (int y = 0; y < (int)(size * baseSize); y++)
                {
                    // The index is clamped into the array, then kept only if it still falls in the
                    // intended row, so squares past the right or bottom edge are cut off instead
                    // of wrapping.
                    int initial = (int)MathHelper.Clamp((point.Y + x) * width + (point.X + y), 0, (height * width) - 1);
                    if (initial >= (point.Y + x) * width && initial < (point.Y + x + 1) * width)
                    {
                        pixelColors[initial] = color;
                    }
                }
            }

            // Every call uploads the full array, so one straight segment in DrawShape uploads it
            // about 200 times.
            pixels.SetData<Color>(pixelColors);
        }

        public void DrawPoint(Point point)
        {
            // Black draws; ClearPoint stamps the same square with Transparent to erase.
            drawPoint(point, Color.Black);
        }

        public void ClearPoint(Point point)
        {
            drawPoint(point, Color.Transparent);
        }

        /// <summary>
        /// Getter for image.
        /// </summary>
        public Texture2D Image { get { return pixels; } }

        /// <summary>
        /// Getter for cursor position.
        /// </summary>
        public Point Cursor { get { return cursor; } }

        /// <summary>
        /// Getter for cursor size.
        /// </summary>
        public float CursorSize { get { return size; } }

        /// <summary>
        /// Getter for cursor offset.
        /// </summary>
        public float CursorOffset { get { return ((size * baseSize) / 2.0f); } }

        public Point LineStart { get { return lineStart; } }
        public Point LineEnd { get { return lineEnd; } }


        /// <summary>
        /// Handles logic for the drawing canvas.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        public void Update(GameTime gameTime)
        {
            HandleInput(gameTime);
            externalErase = false;
        }
        private void setErase()      { erase = true; }
        private void clearErase()    { erase = false; }
        private void setDraw() { draw = true; }
        private void clearDraw() { draw = false; }
        private void setExErase()    { externalErase = true; }
        private void clearExErase()  { externalErase = false; }

        /// <summary>
        /// Handles input for the drawing canvas.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        private void HandleInput(GameTime gameTime)
        {
            // Each handler is removed before being added, so repeated Updates attach it only once;
            // removing a handler that is not attached has no effect. The A-button handlers are
            // only detached.
            InputHelper.OnAButtonDown -= setExErase;
            InputHelper.OnAButtonDown -= setDraw;
            InputHelper.OnBButtonDown -= setErase;
            InputHelper.OnBButtonDown += setErase;
            InputHelper.OnBButtonUp -= clearErase;
            InputHelper.OnBButtonUp += clearErase;
            InputHelper.OnRightTriggerPressed = IncreaseSize;
            InputHelper.OnLeftTriggerPressed = DecreaseSize;
        }
        public void HandleJoystick()
        {
            GamePadState pad = GamePad.GetState(GameState.ActiveController);
            KeyboardState keyboard = Keyboard.GetState();

            movement.X = pad.ThumbSticks.Left.X * MoveStickScale;
            // Stick up reads as positive Y while canvas Y grows downward, hence the negation.
            movement.Y = -pad.ThumbSticks.Left.Y * MoveStickScale;
            lastCursor.X = cursor.X;
            lastCursor.Y = cursor.Y;
            // The cast truncates toward zero: stick X 0.1 gives movement 0.2 and a 0.4-pixel step,
            // so from X 10 the cursor stays at 10, while stick X 0.5 moves it by 2.
            cursor.X = (int)MathHelper.Clamp(cursor.X + movement.X * MoveStickScale, 0, width - 1);
            cursor.Y = (int)MathHelper.Clamp(cursor.Y + movement.Y * MoveStickScale, 0, height - 1);
        }

        /// <summary>
        /// Draws the sprite to the screen.
        /// </summary>
        /// <param name="gameTime">The GameTime for the current frame.</param>
        protected void Draw(GameTime gameTime)
        {
            // Clears the back buffer and draws the canvas texture unscaled at the top-left corner.
            spriteBatch.GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();

            spriteBatch.Draw(pixels, new Rectangle(0, 0, width, height), Color.White);

            spriteBatch.End();
        }
    }
}
