/*
 * Runs the ship-drawing screen, with a tool menu, a drawing canvas, a small preview, a help
 * column, and yes/no or welcome dialogues drawn on top. Each Update picks one mode from the flags
 * inExitConfirmation, inClearConfirmation, inWelcome and inMenu. It then rebinds InputHelper's
 * button delegates so that the mode's handlers own the buttons. Those handlers flip the same flags
 * or call into DrawingCanvas to add points, draw shapes, stamp patterns or erase. Draw reads the
 * same flags, currentTool and canvas state to render each frame. The constructor calls
 * LoadContent, which has to finish before the first Update or Draw. The code treats the canvas as
 * 512 pixels across and the ship as 64, so the hit box is stored in GameState.PlayerLocalBounds at
 * one eighth of the canvas scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using BorderWars.Upgrades;

namespace BorderWars.ShipBuilder
{
  /// <summary>
  /// A drawing tool for creating a custom image
  /// </summary>
  internal class ShipBuilder
  {
    #region Fields

    /// <summary>
    /// LoadContent measures each label text at its scale to place the elements beside it. Changing
    /// a label string or scale therefore moves every position derived from it.
    /// </summary>
    private string toolsLabel = "Tools";
    private Vector2 toolsLabelPosition;
    private float toolsLabelScale = 0.45f;
    private Vector2 toolsPosition;
    private DrawingCanvas canvas;
    private string canvasLabel = "Drawing Canvas";
    private Vector2 canvasLabelPosition;
    private float canvasLabelScale = 0.45f;
    private Vector2 canvasPosition;
    private string previewLabel = "Preview";
    private Vector2 previewLabelPosition;
    private Vector2 previewPosition;
    private float previewLabelScale = 0.3f;
    private string infoLabel = "Help";
    private Vector2 infoPosition;
    /// <summary>
    /// LoadContent turns each help string into a TextureString once, and DrawInfo draws it beside
    /// its button icon.
    /// </summary>
    private string rbInfo = "Switch between menu and " +
                           "canvas";
    private TextureString rbInfoTextureString;
    private string lbInfo = "Clear canvas";
    private TextureString lbInfoTextureString;
    private string startInfo = "Save and continue";
    private TextureString startInfoTextureString;
    private string rtInfo = "Increase cursor size";
    private TextureString rtInfoTextureString;
    private string ltInfo = "Decrease cursor size";
    private TextureString ltInfoTextureString;
    private string aInfo = "Draw";
    private TextureString aInfoTextureString;
    private string bInfo = "Erase/Cancel";
    private TextureString bInfoTextureString;
    private string yInfo = "Change Pattern";
    private TextureString yInfoTextureString;
    private float infoLabelScale = 0.45f;

    /// <summary>
    /// This text replaces exitDialogueString when leaving leads to the save screen. DrawOverlays
    /// chooses between them with the same level test that confirmExit uses.
    /// </summary>
    private string saveExitDialogueString = "Are you sure you want to save " +
                                            "and exit? This will overwrite " +
                                            "any previously saved data.";
    private TextureString saveExitDialogueTextureString;

    private string exitDialogueString = "Are you sure you're done building your ship?";
    private TextureString exitDialogueTextureString;
    /// <summary>
    /// inMenu is true while the stick moves the highlight in the tool menu instead of the canvas
    /// cursor. RB toggles it, and selectTool and exitMenu clear it.
    /// </summary>
    private bool inMenu;
    /// <summary>
    /// Update and DrawOverlays check the dialogue flags in this order. inWelcome starts true, so
    /// the welcome box appears first unless Load is called before the first Update.
    /// </summary>
    private bool inExitConfirmation;
    private bool inClearConfirmation;
    private bool inWelcome = true;

    string clearDialogueString = "Are you sure you want to clear the canvas?";
    TextureString clearDialogueTextureString;

    /// <summary>
    /// LoadContent and confirmExit set this so the next Update rebuilds the stamp list. The list
    /// then reflects the upgrades owned at that moment.
    /// </summary>
    private bool updatePatternList;
    /// <summary>
    /// Holds the seconds left before a held stick may move the menu highlight again. Zero or below
    /// means the next push acts at once.
    /// </summary>
    private float toolTimer;
    /// <summary>
    /// currentTool is the tool in use on the canvas. highlightedTool is the menu selection, which
    /// only selectTool or toggling out of the menu with RB copies into currentTool.
    /// </summary>
    private Tools currentTool;
    private Tools highlightedTool;
    private Texture2D pencil;
    private Texture2D eraser;
    private Texture2D cursorImg;
    private Texture2D primitive;
    private Texture2D box;
    private Texture2D dialogue;
    /// <summary>
    /// Index into patterns. switchPattern wraps it, and updatePatterns resets it to 0.
    /// </summary>
    private int currentPattern;
    private Texture2D background;
    private Texture2D border;
    #region Button Textures
    private Texture2D lbButton;
    private Texture2D rbButton;
    private Texture2D startButton;
    private Texture2D ltButton;
    private Texture2D rtButton;
    private Texture2D aButton;
    private Texture2D bButton;
    private Texture2D yButton;
    #endregion

    /// <summary>
    /// Stamps for the Pattern tool: fourteen built-in parts, followed by the pattern of each
    /// purchased upgrade that has one.
    /// </summary>
    private List<Texture2D> patterns;
    private Texture2D wing0;
    private Texture2D wing1;
    private Texture2D wing2;
    private Texture2D wing3;
    private Texture2D wing4;
    private Texture2D wing5;
    private Texture2D hull0;
    private Texture2D hull1;
    private Texture2D hull2;
    private Texture2D weapon;
    private Texture2D engine;
    private Texture2D cockpit0;
    private Texture2D cockpit1;
    private Texture2D cockpit2;

    /// <summary>
    /// DrawMenu draws these entries two per row and reads them in pairs, so the list must hold an
    /// even count. DrawMenu compares each entry's Index with highlightedTool.
    /// </summary>
    private List<ToolMenuOption> tools;

    /// <summary>
    /// draw and erase mirror whether A and B are held. The down/up handlers bound in
    /// HandleCanvasInput set them, and later frames read them to paint or erase continuously.
    /// </summary>
    bool draw;
    bool erase;
    #endregion

    #region Constructors

    public ShipBuilder(SpriteBatch spriteBatch)
    {
      // The canvas must exist before LoadContent runs, because LoadContent loads the player image
      // into it and reads the image size for the layout.
      canvas = new DrawingCanvas(spriteBatch);
      LoadContent();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Clears the canvas and then loads the default ship, so the stock image replaces any drawing.
    /// </summary>
    public void Reset()
    {
      canvas.Reset();
      canvas.LoadImage(GraphicsHelper.DefaultShip);
    }

    public void LoadContent()
    {
      // The image must be loaded first, because infoPosition and previewLabelPosition below use
      // canvas.Image's width and height.
      canvas.LoadImage(GameState.PlayerImage);

      toolsLabelPosition = new Vector2(GameState.TitleSafeArea.X,
                      GameState.TitleSafeArea.Y);
      // The tool icons start 1.15 label heights below the top of the "Tools" label.
      toolsPosition = new Vector2(toolsLabelPosition.X,
                      toolsLabelPosition.Y +
                      GraphicsHelper.MeasureString
                      (toolsLabel, toolsLabelScale).Height * 1.15f);

      // The canvas column starts 2.1 widths of the "Tools" label to the right of the safe-area
      // edge. Its label shares the same top line.
      canvasLabelPosition = new Vector2(toolsLabelPosition.X +
                      GraphicsHelper.MeasureString
                      (toolsLabel, toolsLabelScale).Width * 2.1f,
                      GameState.TitleSafeArea.Y);
      canvasPosition = new Vector2(canvasLabelPosition.X,
                      canvasLabelPosition.Y +
                      GraphicsHelper.MeasureString
                      (canvasLabel, canvasLabelScale).Height * 1.2f);

      // The help column sits 30 pixels right of the canvas's right edge, level with the canvas
      // label.
      infoPosition = new Vector2(canvasPosition.X + canvas.Image.Width + 30,
                      canvasLabelPosition.Y);

      rbInfoTextureString = GraphicsHelper.GetTextureString(rbInfo);
      lbInfoTextureString = GraphicsHelper.GetTextureString(lbInfo);
      startInfoTextureString = GraphicsHelper.GetTextureString(startInfo);
      rtInfoTextureString = GraphicsHelper.GetTextureString(rtInfo);
      ltInfoTextureString = GraphicsHelper.GetTextureString(ltInfo);
      aInfoTextureString = GraphicsHelper.GetTextureString(aInfo);
      bInfoTextureString = GraphicsHelper.GetTextureString(bInfo);
      yInfoTextureString = GraphicsHelper.GetTextureString(yInfo);

      saveExitDialogueTextureString = GraphicsHelper.GetTextureString(saveExitDialogueString);
      exitDialogueTextureString = GraphicsHelper.GetTextureString(exitDialogueString);
      clearDialogueTextureString = GraphicsHelper.GetTextureString(clearDialogueString);

      // The preview label's top is set 1.2 label heights above the canvas bottom, so the label
      // ends just above that line.
      previewLabelPosition = new Vector2(infoPosition.X,
                      canvasPosition.Y +
                      canvas.Image.Height -
                      GraphicsHelper.MeasureString
                      (previewLabel, previewLabelScale).Height * 1.2f);
      // The 64 by 64 preview starts 1.1 label widths right of the label's left edge. Subtracting
      // 32 from the label's vertical middle centres the preview on the label.
      previewPosition =
                new Vector2(previewLabelPosition.X +
                GraphicsHelper.MeasureString
                (previewLabel, previewLabelScale).Width * 1.1f,
                previewLabelPosition.Y +
                GraphicsHelper.MeasureString(previewLabel, previewLabelScale).Height / 2 - 32);

      background = GameState.Content.Load<Texture2D>("Backgrounds/looseLeaf");

      dialogue = GameState.Content.Load<Texture2D>("Overlays/dialogue");

      #region Load Button Textures
      lbButton = GameState.Content.Load<Texture2D>("Sprites/LB_button");
      rbButton = GameState.Content.Load<Texture2D>("Sprites/RB_button");
      startButton = GameState.Content.Load<Texture2D>("Sprites/start_button");
      ltButton = GameState.Content.Load<Texture2D>("Sprites/LT_button");
      rtButton = GameState.Content.Load<Texture2D>("Sprites/RT_button");
      aButton = GameState.Content.Load<Texture2D>("Sprites/a_button");
      bButton = GameState.Content.Load<Texture2D>("Sprites/b_button");
      yButton = GameState.Content.Load<Texture2D>("Sprites/y_button");
      #endregion

      border = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/border");
      primitive = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/primitive");
      box = GameState.Content.Load<Texture2D>("Sprites/box");

      pencil = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/pencil");
      eraser = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/eraser");
      cursorImg = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/cursor");
      // This defers building the stamp list to the first Update, so the list includes the upgrades
      // purchased by then.
      updatePatternList = true;
      wing0 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/wing0");
      wing1 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/wing1");
      wing2 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/wing2");
      wing3 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/wing3");
      wing4 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/wing4");
      wing5 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/wing5");
      hull0 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/hull0");
      hull1 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/hull1");
      hull2 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/hull2");
      cockpit0 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/cockpit0");
      cockpit1 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/cockpit1");
      cockpit2 = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/cockpit2");
      weapon = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/weapon");
      engine = GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/engine");
      // The numbers 0 to 5 are the Index values matched against highlightedTool. The list order is
      // the order DrawMenu lays the entries out, left to right and row by row.
      tools = new List<ToolMenuOption>();
      tools.Add(new ToolMenuOption("Pencil", GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/pencilIcon"), 0));
      tools.Add(new ToolMenuOption("Hit Box", GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/eraserIcon"), 1));
      tools.Add(new ToolMenuOption("Line", GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/lineIcon"), 2));
      tools.Add(new ToolMenuOption("Curve", GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/curveIcon"), 3));
      tools.Add(new ToolMenuOption("Box", GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/rectangleIcon"), 4));
      tools.Add(new ToolMenuOption("Pattern", GameState.Content.Load<Texture2D>("Sprites/ShipBuilder/patternIcon"), 5));
    }

    /// <summary>
    /// Skips the welcome box and loads the given image, for entering the builder with a ship
    /// already in hand.
    /// </summary>
    public void Load(Texture2D image)
    {
      inWelcome = false;
      canvas.LoadImage(image);
    }

    public void Update(GameTime gameTime)
    {
      // The stamp list is rebuilt at most once per flag set. Clearing the flag keeps later frames
      // from resetting the chosen pattern.
      if (updatePatternList)
      {
        updatePatterns();
        updatePatternList = false;
      }

      // Exactly one branch runs per frame, in this priority: exit dialogue, clear dialogue,
      // welcome, editing. Handlers are assigned with = each frame, so the active mode decides what
      // A and B do.
      if (inExitConfirmation)
      {
        InputHelper.OnAButtonPressed = new ButtonEventAction(confirmExit);
        InputHelper.OnBButtonPressed = new ButtonEventAction(cancelExit);
      }
      else if (inClearConfirmation)
      {
        InputHelper.OnAButtonPressed = new ButtonEventAction(confirmClear);
        InputHelper.OnBButtonPressed = new ButtonEventAction(cancelClear);
      }
      else if (inWelcome)
      {
        // The welcome box only rebinds A, which dismisses it.
        InputHelper.OnAButtonPressed = new ButtonEventAction(() =>
        {
          inWelcome = false;
        });
      }
      else
      {
        // RB and Start are rebound on every editing frame because clearCanvas and saveAndExit
        // unhook them while a dialogue is open.
        InputHelper.OnRBButtonPressed = new ButtonEventAction(toggleMenuCanvas);
        InputHelper.OnStartButtonPressed = new ButtonEventAction(saveAndExit);
        // canvas.Update runs in both menu and canvas modes. Only canvas mode calls HandleJoystick,
        // so the cursor stays still while the menu is open.
        canvas.Update(gameTime);
        if (inMenu)
        {
          HandleMenuInput(gameTime);
          InputHelper.OnAButtonPressed = new ButtonEventAction(selectTool);
          InputHelper.OnBButtonPressed = new ButtonEventAction(exitMenu);
        }
        else
        {
          HandleCanvasInput();
        }
      }
    }

    /// <summary>
    /// Rebuilds the stamp list from scratch. Resetting currentPattern to 0 keeps the index in range
    /// whatever length the new list has.
    /// </summary>
    private void updatePatterns()
    {
      currentPattern = 0;
      patterns = new List<Texture2D>();
      patterns.Add(hull0);
      patterns.Add(hull1);
      patterns.Add(hull2);
      patterns.Add(engine);
      patterns.Add(cockpit0);
      patterns.Add(cockpit1);
      patterns.Add(cockpit2);
      patterns.Add(wing0);
      patterns.Add(wing1);
      patterns.Add(wing2);
      patterns.Add(wing3);
      patterns.Add(wing4);
      patterns.Add(wing5);
      patterns.Add(weapon);

      // Only upgrades with a non-null Pattern add a stamp, so the list length is 14 plus the
      // number of such upgrades.
      foreach (Upgrade upgrade in GameState.UpgradesPurchased)
      {
        if (upgrade.Pattern != null)
          patterns.Add(upgrade.Pattern);
      }
    }

    /// <summary>
    /// A handler for the exit dialogue. It stores the drawing in GameState.PlayerImage and picks
    /// the next screen, and setting the flag makes the stamp list rebuild on the next Update.
    /// </summary>
    private void confirmExit()
    {
      GameState.PlayerImage = canvas.Image;
      inExitConfirmation = false;
      updatePatternList = true;
      // The save screen follows at level index 0 in any mode, or on every fourth level outside
      // arcade. For example, index 8 outside arcade goes to SaveGame, while index 5, or index 4 in
      // arcade, goes to LevelTitle. DrawOverlays repeats this test, so the two must change
      // together.
      if ((GameState.CurrentLevelIndex % 4 == 0 && !GameState.Arcade) ||
          GameState.CurrentLevelIndex == 0)
      {
        GameState.CurrentScreen = GameState.Screens.SaveGame;
      }
      else
      {
        GameState.CurrentScreen = GameState.Screens.LevelTitle;
      }
    }

    /// <summary>
    /// Clearing the flag lets the next Update fall back into editing, which rebinds RB, Start and
    /// LB.
    /// </summary>
    private void cancelExit()
    {
      inExitConfirmation = false;
      InputHelper.OnAButtonPressed -= new ButtonEventAction(confirmExit);
      InputHelper.OnBButtonPressed -= new ButtonEventAction(cancelExit);
    }

    /// <summary>
    /// A handler for the clear dialogue. It wipes the canvas through DrawingCanvas, then leaves the
    /// dialogue the same way cancelClear does.
    /// </summary>
    private void confirmClear()
    {
      canvas.ClearCanvas();
      inClearConfirmation = false;
      InputHelper.OnAButtonPressed -= new ButtonEventAction(confirmClear);
      InputHelper.OnBButtonPressed -= new ButtonEventAction(cancelClear);
    }

    private void cancelClear()
    {
      inClearConfirmation = false;
      InputHelper.OnAButtonPressed -= new ButtonEventAction(confirmClear);
      InputHelper.OnBButtonPressed -= new ButtonEventAction(cancelClear);
    }

    /// <summary>
    /// Leaving the menu with RB commits the highlighted tool. Entering the menu with RB leaves the
    /// highlight where it was.
    /// </summary>
    private void toggleMenuCanvas()
    {
      if (inMenu)
        currentTool = highlightedTool;

      inMenu = !inMenu;
    }

    /// <summary>
    /// Bound to LB while editing, this only opens the confirmation. It unhooks RB, LB and Start so
    /// they cannot toggle the menu or open another dialogue while this one is up.
    /// </summary>
    private void clearCanvas()
    {
      inClearConfirmation = true;
      InputHelper.OnRBButtonPressed -= new ButtonEventAction(toggleMenuCanvas);
      InputHelper.OnLBButtonPressed -= new ButtonEventAction(clearCanvas);
      InputHelper.OnStartButtonPressed -= new ButtonEventAction(saveAndExit);
    }

    /// <summary>
    /// The Start handler opens the exit confirmation and unhooks the same three buttons that
    /// clearCanvas does.
    /// </summary>
    private void saveAndExit()
    {
      inExitConfirmation = true;
      InputHelper.OnRBButtonPressed -= new ButtonEventAction(toggleMenuCanvas);
      InputHelper.OnLBButtonPressed -= new ButtonEventAction(clearCanvas);
      InputHelper.OnStartButtonPressed -= new ButtonEventAction(saveAndExit);
    }

    /// <summary>
    /// A in the menu takes the highlighted tool and returns to the canvas.
    /// </summary>
    private void selectTool()
    {
      inMenu = false;
      currentTool = highlightedTool;
      InputHelper.OnAButtonPressed -= new ButtonEventAction(selectTool);
      InputHelper.OnBButtonPressed -= new ButtonEventAction(exitMenu);
    }

    /// <summary>
    /// B in the menu discards the menu move by resetting the highlight to the tool in use.
    /// </summary>
    private void exitMenu()
    {
      highlightedTool = currentTool;
      inMenu = false;
      InputHelper.OnAButtonPressed -= new ButtonEventAction(selectTool);
      InputHelper.OnBButtonPressed -= new ButtonEventAction(exitMenu);
    }

    /// <summary>
    /// Each A press adds the cursor position, shifted by CursorOffset like every canvas point here,
    /// and the second press draws the segment. B is rebound so that it abandons a half-finished
    /// shape.
    /// </summary>
    private void drawLine()
    {
      canvas.AddPoint(new Point(
      (int)(canvas.Cursor.X - canvas.CursorOffset),
      (int)(canvas.Cursor.Y - canvas.CursorOffset)));
      if (canvas.PointCount == 2)
        canvas.DrawShape();
      InputHelper.OnBButtonPressed = new ButtonEventAction(canvas.CancelShape);
    }

    private void drawRectangle()
    {
      // The first press only records one corner. The preview in DrawCanvas then follows the cursor
      // until the second press.
      if (canvas.PointCount == 0)
      {
        canvas.AddPoint(new Point(
     (int)(canvas.Cursor.X - canvas.CursorOffset),
     (int)(canvas.Cursor.Y - canvas.CursorOffset)));
      }
      else if (canvas.PointCount == 1)
      {
        // The second press builds a closed outline from the stored corner: (x1,y2), (x2,y2),
        // (x2,y1) and back to (x1,y1). For example, a first corner of (10,20) and a cursor at
        // (50,60) give 10,20 → 10,60 → 50,60 → 50,20 → 10,20, five points in all.
        Point pointOne = canvas.LastPoint;
        canvas.AddPoint(new Point(pointOne.X, (int)(canvas.Cursor.Y - canvas.CursorOffset)));
        canvas.AddPoint(new Point(
            (int)(canvas.Cursor.X - canvas.CursorOffset),
            (int)(canvas.Cursor.Y - canvas.CursorOffset)));
        canvas.AddPoint(new Point((int)(canvas.Cursor.X - canvas.CursorOffset), pointOne.Y));
        canvas.AddPoint(pointOne);
        canvas.DrawShape();
      }
      InputHelper.OnBButtonPressed = new ButtonEventAction(canvas.CancelShape);
    }

    /// <summary>
    /// Maps the cursor from canvas pixels into 64-pixel ship space and centres a 32 by 16 hit box
    /// on it.
    /// </summary>
    private void placeHitbox()
    {
      // Dividing by 512 and multiplying by 64 scales by 1/8, and subtracting 16 and 8 takes off
      // half the box. A cursor at (256,256) gives x = 32 - 16 = 16 and y = 32 - 8 = 24.
      int x = (int)((canvas.Cursor.X / 512f) * 64 - 16);
      int y = (int)((canvas.Cursor.Y / 512f) * 64 - 8);

      // The upper limits of 32 and 48 keep the box inside the 64 by 64 space, since 32 + 32 and 48
      // + 16 both equal 64.
      x = (int)MathHelper.Clamp(x, 0, 32);
      y = (int)MathHelper.Clamp(y, 0, 48);

      GameState.PlayerLocalBounds = new Rectangle(x, y, 32, 16);
    }

    /// <summary>
    /// Collects points on each A press. On the fourth, it switches the canvas to curved mode before
    /// drawing.
    /// </summary>
    private void drawCurve()
    {
      canvas.AddPoint(new Point((int)(canvas.Cursor.X - canvas.CursorOffset),
      (int)(canvas.Cursor.Y - canvas.CursorOffset)));
      if (canvas.PointCount == 4)
      {
        canvas.SetCurved(true);
        canvas.DrawShape();
      }
      InputHelper.OnBButtonPressed = new ButtonEventAction(canvas.CancelShape);
    }

    /// <summary>
    /// The Y handler steps through the stamps and wraps to 0. With no upgrade patterns the list
    /// holds 14, so index 13 steps to 14, equals Count and resets to 0.
    /// </summary>
    private void switchPattern()
    {
      currentPattern++;
      if (currentPattern == patterns.Count)
      {
        currentPattern = 0;
      }
    }

    /// <summary>
    /// Stamps the selected pattern. DrawingCanvas.DrawPattern decides where it lands on the image.
    /// </summary>
    private void drawPattern()
    {
      canvas.DrawPattern(patterns[currentPattern]);
    }

    #region Helper Methods

    /// <summary>
    /// Moves the menu highlight over six tools laid out two per row. Up and down step by 2, left
    /// and right by 1, and the result is clamped to 0..5. From index 3, down gives 5 and right
    /// gives 4; from 1, up gives -1, which clamps to 0.
    /// </summary>
    private void HandleMenuInput(GameTime gameTime)
    {
      GamePadState gpState = GamePad.GetState(GameState.ActiveController);
      // A move happens only once toolTimer has run out, and then sets a 0.75-second wait. While
      // the stick stays pushed the timer counts down by the frame time, and centring the stick
      // zeroes it so the next push acts at once.
      if (gpState.ThumbSticks.Left.Y > 0.5f && (toolTimer <= 0))
      {
        highlightedTool = (Tools)MathHelper.Clamp((int)highlightedTool - 2, 0, 5);
        toolTimer = .75f;
      }
      else if (gpState.ThumbSticks.Left.X < -0.5f && toolTimer <= 0)
      {
        highlightedTool = (Tools)MathHelper.Clamp((int)highlightedTool - 1, 0, 5);
        toolTimer = .75f;
      }
      else if (gpState.ThumbSticks.Left.Y > 0.5f || gpState.ThumbSticks.Left.X < -0.5f)
        toolTimer -= (float)(gameTime.ElapsedGameTime.TotalSeconds);
      else if (gpState.ThumbSticks.Left.Y < -0.5f && (toolTimer <= 0))
      {
        highlightedTool = (Tools)MathHelper.Clamp((int)highlightedTool + 2, 0, 5);
        toolTimer = .75f;
      }
      else if (gpState.ThumbSticks.Left.X > 0.5f && (toolTimer <= 0))
      {
        highlightedTool = (Tools)MathHelper.Clamp((int)highlightedTool + 1, 0, 5);
        toolTimer = .75f;
      }
      else if (gpState.ThumbSticks.Left.Y < -0.5f || gpState.ThumbSticks.Left.X > 0.5f)
        toolTimer -= (float)(gameTime.ElapsedGameTime.TotalSeconds);
      else
        toolTimer = 0.0f;
    }

    /// <summary>
    /// Runs on every editing frame outside the menu. It moves the cursor, rebinds LB, the B down/up
    /// pair and the A handler for currentTool, and applies held-button erasing and painting.
    /// </summary>
    private void HandleCanvasInput()
    {
      canvas.HandleJoystick();

      InputHelper.OnLBButtonPressed = new ButtonEventAction(clearCanvas);

      // B down and up only set the erase flag. Erasing then happens every frame while B is held,
      // apart from the B-pressed handler that the shape tools bind to cancel.
      InputHelper.OnBButtonDown = new ButtonEventAction(() =>
      {
        erase = true;
      });
      InputHelper.OnBButtonUp = new ButtonEventAction(() =>
      {
        erase = false;
      });

      // Erasing works under every tool and uses the same CursorOffset shift as drawing, so it
      // clears where a stroke would land.
      if (erase)
      {
        canvas.ClearPoint(new Point(
    (int)(canvas.Cursor.X - canvas.CursorOffset),
    (int)(canvas.Cursor.Y - canvas.CursorOffset)));
      }

      // The Pencil paints on every frame that A is held, through the draw flag. The other tools
      // act once per press through OnAButtonPressed.
      if (currentTool == Tools.Pencil)
      {
        InputHelper.OnAButtonDown = new ButtonEventAction(() =>
        {
          draw = true;
        });
        InputHelper.OnAButtonUp = new ButtonEventAction(() =>
        {
          draw = false;
        });

        if (draw)
        {
          canvas.DrawPoint(new Point(
      (int)(canvas.Cursor.X - canvas.CursorOffset),
      (int)(canvas.Cursor.Y - canvas.CursorOffset)));
        }
      }
      else if (currentTool == Tools.Hitbox)
      {
        InputHelper.OnAButtonPressed = new ButtonEventAction(placeHitbox);
      }
      else if (currentTool == Tools.Line)
      {
        InputHelper.OnAButtonPressed = new ButtonEventAction(drawLine);
      }
      else if (currentTool == Tools.Rectangle)
      {
        InputHelper.OnAButtonPressed = new ButtonEventAction(drawRectangle);
      }
      else if (currentTool == Tools.Curve)
      {
        InputHelper.OnAButtonPressed = new ButtonEventAction(drawCurve);
      }
      else if (currentTool == Tools.Pattern)
      {
        // Only the Pattern tool binds Y, to cycle stamps. A then stamps the current one.
        InputHelper.OnYButtonPressed = new ButtonEventAction(switchPattern);
        InputHelper.OnAButtonPressed = new ButtonEventAction(drawPattern);
      }
    }

    /// <summary>
    /// Draws back to front: background stretched over the viewport, preview, menu, canvas, help,
    /// and overlays last so dialogues cover everything.
    /// </summary>
    public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
      spriteBatch.Draw(background, new Rectangle(0, 0,
        spriteBatch.GraphicsDevice.Viewport.Width,
        spriteBatch.GraphicsDevice.Viewport.Height), Color.White);

      #region Draw Preview
      DrawPreview(spriteBatch);
      #endregion
      DrawMenu(gameTime, spriteBatch);
      DrawCanvas(spriteBatch);
      DrawInfo(spriteBatch);

      DrawOverlays(gameTime, spriteBatch);
    }

    #region Draw Methods

    /// <summary>
    /// The preview shows the live canvas image shrunk to 64 by 64.
    /// </summary>
    private void DrawPreview(SpriteBatch spriteBatch)
    {
      GraphicsHelper.DrawString(spriteBatch, previewLabel,
        previewLabelPosition, Color.DarkBlue, previewLabelScale, true);
      spriteBatch.Draw(canvas.Image, new Rectangle(
        (int)previewPosition.X,
        (int)previewPosition.Y,
        64, 64), Color.White);
    }

    /// <summary>
    /// Centres the cursor texture, scaled by CursorSize, on the canvas cursor in screen coordinates
    /// at 80% opacity.
    /// </summary>
    private void DrawCursor(SpriteBatch spriteBatch)
    {
      Color transparency = Color.White * 0.8f;
      float scale = canvas.CursorSize;

      //draw cursor
      spriteBatch.Draw(cursorImg, new Vector2((canvasPosition.X + canvas.Cursor.X) - ((cursorImg.Width * canvas.CursorSize) / 2),
          (canvasPosition.Y + canvas.Cursor.Y) - ((cursorImg.Height * canvas.CursorSize) / 2)),
          null, transparency, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
    }

    /// <summary>
    /// The selected stamp is drawn at its own size, centred on the cursor, as a preview of where A
    /// will place it.
    /// </summary>
    private void DrawPatternCursor(SpriteBatch spriteBatch)
    {
      Color transparency = Color.White * 0.8f;

      spriteBatch.Draw(patterns[currentPattern], new Vector2((canvasPosition.X + canvas.Cursor.X) - patterns[currentPattern].Width / 2f,
        (canvasPosition.Y + canvas.Cursor.Y) - patterns[currentPattern].Height / 2f),
        null, transparency, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
    }

    /// <summary>
    /// Draws the primitive texture as a square marker with side CursorOffset * 2. Its origin is the
    /// texture's top middle.
    /// </summary>
    private void ShowPoint(SpriteBatch spriteBatch, Point point)
    {
      Color transparency = Color.White * 0.8f;
      Vector2 scale = new Vector2(canvas.CursorOffset * 2, canvas.CursorOffset * 2);
      spriteBatch.Draw(primitive, new Vector2(point.X, point.Y), null, transparency,
        0f, new Vector2(primitive.Width / 2f, 0), scale, SpriteEffects.None, 0f);
    }

    /// <summary>
    /// Stretches the primitive into a bar CursorOffset * 2 wide and as long as the distance from
    /// start to end. The bar is rotated about its top middle so that it runs from start toward end.
    /// </summary>
    private void ShowLine(SpriteBatch spriteBatch, Point start, Point end)
    {
      Color transparency = Color.White * 0.8f;
      float x = end.X - start.X;
      float y = end.Y - start.Y;
      float angle;
      try
      {
        // At angle 0 the bar hangs straight down. atan(y/x) minus a quarter turn aims it at points
        // to the right of start, and adding π aims it at points to the left. For an end straight
        // to the right, y = 0 gives -π/2, turning the bar onto +X.
        if (end.X >= start.X)
          angle = (float)Math.Atan(y / x) - (float)(Math.PI / 2);
        else
          angle = (float)(Math.PI + Math.Atan(y / x) - (float)(Math.PI / 2));
      }
      catch (Exception)
      {
        if (end.Y <= start.Y)
          angle = 0;
        else
          angle = (float)Math.PI;
      }
      Vector2 scale = new Vector2(canvas.CursorOffset * 2,
        Vector2.Distance(new Vector2(start.X, start.Y), new Vector2(end.X, end.Y)));
      spriteBatch.Draw(primitive, new Vector2(start.X, start.Y), null, transparency,
        angle, new Vector2(primitive.Width / 2f, 0), scale, SpriteEffects.None, 0f);
    }

    /// <summary>
    /// Draws the tool grid under its label, with the highlighted entry tinted cyan and the rest
    /// dark blue.
    /// </summary>
    private void DrawMenu(GameTime gameTime, SpriteBatch spriteBatch)
    {
      //draw tools label
      GraphicsHelper.DrawString(spriteBatch, toolsLabel,
        toolsLabelPosition, Color.DarkBlue, toolsLabelScale, true);

      // toolsSelectionY tracks the top of the current row. Each row adds the 128-pixel icon height
      // and then 1.2 label heights.
      int toolsSelectionY = (int)(toolsPosition.Y);
      for (int i = 0; i < tools.Count; i += 2)
      {
        ToolMenuOption t1 = tools[i];
        // Reading i + 1 is why tools must hold an even count.
        ToolMenuOption t2 = tools[i + 1];
        Color tint1 = ((int)highlightedTool == t1.Index) ? Color.Cyan : Color.DarkBlue;
        Color tint2 = ((int)highlightedTool == t2.Index) ? Color.Cyan : Color.DarkBlue;
        int size = 128;
        spriteBatch.Draw(t1.Image,
                new Rectangle((int)toolsPosition.X, toolsSelectionY, size, size),
                tint1);
        // The second column starts 1.05 × 128 = 134.4 pixels right of the label's left edge.
        spriteBatch.Draw(t2.Image,
                new Rectangle((int)(toolsLabelPosition.X + size * (1.05)), toolsSelectionY, size, size),
                tint2);
        // The += inside the argument moves toolsSelectionY down by the icon size before either
        // name is drawn, so both names sit under their icons.
        GraphicsHelper.DrawString(spriteBatch, t1.Name,
                new Vector2(toolsLabelPosition.X, toolsSelectionY += size), tint1, 0.3f, true);
        GraphicsHelper.DrawString(spriteBatch, t2.Name,
                new Vector2((int)(toolsLabelPosition.X + size), toolsSelectionY), tint2, 0.3f, true);
        toolsSelectionY += (int)(GraphicsHelper.MeasureString(t2.Name, 0.3f).Height * 1.2);
      }
    }

    private void DrawCanvas(SpriteBatch spriteBatch)
    {
      //draw canvas label
      GraphicsHelper.DrawString(spriteBatch, canvasLabel,
        canvasLabelPosition, Color.DarkBlue, canvasLabelScale, true);

      //draw drawing canvas
      spriteBatch.Draw(border, new Vector2(canvasPosition.X - 30, canvasPosition.Y - 30), Color.Gray);
      // The canvas is drawn at full size over its border. The stored hit box is then scaled from
      // ship space by 512/64 = 8, so a 32 by 16 box appears as 256 by 128 in translucent red.
      spriteBatch.Draw(canvas.Image, canvasPosition, Color.White);
      //draw hit box
      spriteBatch.Draw(GraphicsHelper.Box,
                      new Rectangle((int)(canvasPosition.X + (GameState.PlayerLocalBounds.X / 64f) * 512),
                                   (int)(canvasPosition.Y + (GameState.PlayerLocalBounds.Y / 64f) * 512),
                                   256, 128),
                      new Color((byte)255, (byte)0, (byte)0) * 0.25f);

      // Each tool draws its own cursor and, for shapes, a live preview built from the canvas's
      // collected points.
      Color transparency = Color.White * 0.8f;
      if (currentTool == Tools.Pencil)
      {
        DrawCursor(spriteBatch);

        //draw pencil
        spriteBatch.Draw(pencil, new Vector2(
          canvasPosition.X + canvas.Cursor.X,
          (canvasPosition.Y + canvas.Cursor.Y) - pencil.Height), transparency);
      }
      else if (currentTool == Tools.Hitbox)
      {
        DrawCursor(spriteBatch);
        // The hit box tool previews a 256 by 128 box centred on the cursor, the on-canvas size of
        // the box that placeHitbox will store.
        int width = 256;
        int height = 128;
        spriteBatch.Draw(GraphicsHelper.Box,
                        new Rectangle((int)(canvasPosition.X + canvas.Cursor.X - width / 2f),
                                     (int)(canvasPosition.Y + canvas.Cursor.Y - height / 2f),
                                     width, height),
                        transparency);
      }
      else if (currentTool == Tools.Line)
      {
        DrawCursor(spriteBatch);
        // The preview line runs from the last placed point to the cursor's centre. The point
        // returns to screen space by adding canvasPosition and CursorOffset, and the centre is the
        // Cursor property plus half the scaled cursor size.
        if (canvas.PointCount > 0)
        {
          ShowLine(spriteBatch, new Point(
            (int)(canvasPosition.X + canvas.LastPoint.X + canvas.CursorOffset),
            (int)(canvasPosition.Y + canvas.LastPoint.Y + canvas.CursorOffset)),
             new Point((int)(Cursor.X + (cursorImg.Height * canvas.CursorSize) / 2),
             (int)(Cursor.Y + (cursorImg.Width * canvas.CursorSize) / 2)));
        }
      }
      else if (currentTool == Tools.Rectangle)
      {
        DrawCursor(spriteBatch);
        // With one corner placed, four corner markers and four edges preview the rectangle between
        // that corner and the cursor.
        if (canvas.PointCount > 0)
        {
          ShowPoint(spriteBatch, new Point((int)(canvasPosition.X + canvas.LastPoint.X + canvas.CursorOffset),
            (int)(canvasPosition.Y + canvas.LastPoint.Y - 1)));
          ShowPoint(spriteBatch, new Point((int)(Cursor.X + (cursorImg.Height * canvas.CursorSize) / 2),
            (int)(canvasPosition.Y + canvas.LastPoint.Y - 1)));
          ShowPoint(spriteBatch, new Point((int)(Cursor.X + (cursorImg.Height * canvas.CursorSize) / 2),
            (int)(Cursor.Y + (cursorImg.Width * canvas.CursorSize) / 2 - canvas.CursorOffset - 1)));
          ShowPoint(spriteBatch, new Point((int)(canvasPosition.X + canvas.LastPoint.X + canvas.CursorOffset),
            (int)(Cursor.Y + (cursorImg.Width * canvas.CursorSize) / 2 - canvas.CursorOffset - 1)));
          ShowLine(spriteBatch, new Point(
            (int)(canvasPosition.X + canvas.LastPoint.X + canvas.CursorOffset),
            (int)(canvasPosition.Y + canvas.LastPoint.Y + canvas.CursorOffset)),
             new Point((int)(Cursor.X + (cursorImg.Height * canvas.CursorSize) / 2),
             (int)(canvasPosition.Y + canvas.LastPoint.Y + canvas.CursorOffset)));
          ShowLine(spriteBatch, new Point((int)(Cursor.X + (cursorImg.Height * canvas.CursorSize) / 2),
            (int)(canvasPosition.Y + canvas.LastPoint.Y + canvas.CursorOffset)),
            new Point((int)(Cursor.X + (cursorImg.Height * canvas.CursorSize) / 2),
            (int)(Cursor.Y + (cursorImg.Width * canvas.CursorSize) / 2)));
          ShowLine(spriteBatch, new Point((int)(Cursor.X + (cursorImg.Height * canvas.CursorSize) / 2),
            (int)(Cursor.Y + (cursorImg.Width * canvas.CursorSize) / 2)),
            new Point((int)(canvasPosition.X + canvas.LastPoint.X + canvas.CursorOffset),
            (int)(Cursor.Y + (cursorImg.Width * canvas.CursorSize) / 2)));
          ShowLine(spriteBatch, new Point((int)(canvasPosition.X + canvas.LastPoint.X + canvas.CursorOffset),
            (int)(Cursor.Y + (cursorImg.Width * canvas.CursorSize) / 2)),
            new Point((int)(canvasPosition.X + canvas.LastPoint.X + canvas.CursorOffset),
            (int)(canvasPosition.Y + canvas.LastPoint.Y + canvas.CursorOffset)));
        }
      }
      else if (currentTool == Tools.Curve)
      {
        DrawCursor(spriteBatch);

        // The curve preview marks every point collected so far. It draws no connecting lines until
        // the fourth point draws the shape.
        foreach (Point point in canvas.Points)
        {
          ShowPoint(spriteBatch, new Point((int)(canvasPosition.X + point.X + canvas.CursorOffset),
            (int)(canvasPosition.Y + point.Y)));
        }
      }
      else if (currentTool == Tools.Pattern)
      {
        DrawPatternCursor(spriteBatch);
      }
    }

    /// <summary>
    /// Lays out the help column as a 48-pixel button icon per row, with rows 57.6 pixels apart (48
    /// × 1.2) and each row's text to its right.
    /// </summary>
    private void DrawInfo(SpriteBatch spriteBatch)
    {
      GraphicsHelper.DrawString(
            spriteBatch, infoLabel, infoPosition, Color.DarkBlue, infoLabelScale, true);
      int size = 48;
      // The first row starts 1.2 label heights below the top of the "Help" label.
      float buttonY = infoPosition.Y + GraphicsHelper.MeasureString(infoLabel, infoLabelScale).Height * 1.2f;
      spriteBatch.Draw(aButton, new Rectangle((int)infoPosition.X, (int)buttonY, size, size), Color.White);
      GraphicsHelper.DrawTextureString(spriteBatch, aInfoTextureString,
                      new Rectangle((int)(infoPosition.X + (size) * 1.05f), (int)(buttonY + size / 2 - GraphicsHelper.MeasureString("", 0.25f).Height / 2),
                      (int)275,
                      (int)size), Color.DarkBlue, 0.25f, true);
      buttonY += (size) * 1.2f;
      spriteBatch.Draw(bButton, new Rectangle((int)infoPosition.X, (int)buttonY, size, size), Color.White);
      GraphicsHelper.DrawTextureString(spriteBatch, bInfoTextureString,
                      new Rectangle((int)(infoPosition.X + (size) * 1.05f), (int)(buttonY + size / 2 - GraphicsHelper.MeasureString("", 0.25f).Height / 2),
                      (int)275,
                      (int)size), Color.DarkBlue, 0.25f, true);
      buttonY += (size) * 1.2f;
      spriteBatch.Draw(rbButton, new Rectangle((int)infoPosition.X, (int)buttonY, size, size), Color.White);
      GraphicsHelper.DrawTextureString(spriteBatch, rbInfoTextureString,
                      new Rectangle((int)(infoPosition.X + (size) * 1.05), (int)(buttonY),
                      (int)250,
                      (int)size), Color.DarkBlue, 0.25f, true);
      buttonY += (size) * 1.2f;
      spriteBatch.Draw(lbButton, new Rectangle((int)infoPosition.X, (int)buttonY, size, size), Color.White);
      GraphicsHelper.DrawTextureString(spriteBatch, lbInfoTextureString,
                      new Rectangle((int)(infoPosition.X + (size) * 1.2f), (int)(buttonY + size / 2 - GraphicsHelper.MeasureString("", 0.25f).Height / 2),
                      (int)250,
                      (int)size), Color.DarkBlue, 0.25f, true);
      buttonY += (size) * 1.2f;
      spriteBatch.Draw(rtButton, new Rectangle((int)infoPosition.X, (int)buttonY, size, size), Color.White);
      GraphicsHelper.DrawTextureString(spriteBatch, rtInfoTextureString,
                      new Rectangle((int)(infoPosition.X + size * 1.2f), (int)buttonY,
                      (int)220, (int)size), Color.DarkBlue, 0.25f, true);
      buttonY += (size * 1.2f);
      spriteBatch.Draw(ltButton, new Rectangle((int)infoPosition.X, (int)buttonY, size, size), Color.White);
      GraphicsHelper.DrawTextureString(spriteBatch, ltInfoTextureString,
                      new Rectangle((int)(infoPosition.X + size * 1.2f), (int)buttonY,
                      (int)220, (int)size), Color.DarkBlue, 0.25f, true);
      buttonY += (size * 1.2f);
      spriteBatch.Draw(yButton, new Rectangle((int)infoPosition.X, (int)buttonY, size, size), Color.White);
      GraphicsHelper.DrawTextureString(spriteBatch, yInfoTextureString,
                      new Rectangle((int)(infoPosition.X + size * 1.2f), (int)(buttonY + size / 2 - GraphicsHelper.MeasureString("", 0.25f).Height / 2),
                      (int)250, (int)size), Color.DarkBlue, 0.25f, true);
      buttonY += (size * 1.2f);
      spriteBatch.Draw(startButton, new Rectangle((int)infoPosition.X, (int)buttonY, size, size), Color.White);
      GraphicsHelper.DrawTextureString(spriteBatch, startInfoTextureString,
                      new Rectangle((int)(infoPosition.X + size * 1.2f), (int)buttonY,
                      (int)220, (int)size), Color.DarkBlue, 0.25f, true);
    }

    /// <summary>
    /// Checks run in the same priority as Update, so the overlay shown matches the mode that owns
    /// the buttons.
    /// </summary>
    private void DrawOverlays(GameTime gameTime, SpriteBatch spriteBatch)
    {
      // This is the level test from confirmExit. Only when it passes does the dialogue warn that
      // saved data will be overwritten.
      if (inExitConfirmation 
        && ((GameState.CurrentLevelIndex % 4 == 0 && !GameState.Arcade)
         || GameState.CurrentLevelIndex == 0))
      {
        GraphicsHelper.DrawYesNoDialogue(spriteBatch, saveExitDialogueTextureString, 0.30f);
      }
      else if (inExitConfirmation)
      {
        GraphicsHelper.DrawYesNoDialogue(spriteBatch, exitDialogueTextureString, 0.3f);
      }
      else if (inClearConfirmation)
      {
        GraphicsHelper.DrawYesNoDialogue(spriteBatch, clearDialogueTextureString, 0.4f);
      }
      else if (inWelcome)
      {
        // Arcade and normal play show different welcome text. Both are rebuilt with
        // GetTextureString on every Draw call while the box is open.
        if (GameState.Arcade)
        {
          TextureString info = GraphicsHelper.GetTextureString("Welcome to the Ship Builder! Obviously you " +
            "already know what you're doing. This is Arcade Mode - meaning you die in one hit, and a game over " +
            "restarts the game.  Good luck!");
          GraphicsHelper.DrawInfoDialogue(gameTime, spriteBatch, info, 0.225f);
        }
        else
        {
          TextureString info = GraphicsHelper.GetTextureString("Welcome to the Ship Builder! Here you can draw " +
            "the ship you'll be using to fight in the Border Wars. A default has been provided for you, but if you're feeling sketchy " +
            "you can use the tools to the left to build your own.");
          GraphicsHelper.DrawInfoDialogue(gameTime, spriteBatch, info, 0.215f);
        }
      }
    }
    #endregion
    #endregion
    #endregion

    #region Properties

    /// <summary>
    /// Returns the top-left corner of the drawn cursor texture in screen coordinates, matching
    /// DrawCursor. DrawCanvas adds half the scaled cursor size back to reach the cursor's centre.
    /// </summary>
    private Point Cursor
    {
      get
      {
        return new Point((int)((canvasPosition.X + canvas.Cursor.X) - ((cursorImg.Width * canvas.CursorSize) / 2)),
          (int)((canvasPosition.Y + canvas.Cursor.Y) - ((cursorImg.Height * canvas.CursorSize) / 2)));
      }
    }

    #endregion
  }
}
