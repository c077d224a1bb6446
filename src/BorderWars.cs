/*
 * Runs the whole game as a screen state machine keyed on GameState.CurrentScreen. LoadContent
 * loads the title-screen art at once, then starts a worker thread for the rest; Update polls
 * isLoaded to leave the loading screen. Update and Draw each branch on the current screen, and
 * several Draw paths also change state: DrawHud fades the screen, reloads levels and switches
 * screens after a death. Per-frame state is shared across screens: the storage status in result,
 * the pause flag, button edge detection in wasContinuePressed, and the fade colour. Levels advance
 * only through LoadNextLevel and ReloadCurrentLevel, which both work on
 * GameState.CurrentLevelIndex.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using BorderWars.Upgrades;
using BorderWars.ShipBuilder;
using BorderWars.Menus;
using System.Threading;
using System.Diagnostics;

namespace BorderWars
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class BorderWars : Microsoft.Xna.Framework.Game
    {
        #region Constants
        /// <summary>
        /// Frame-rate figure for the game; the constructor sets TargetElapsedTime directly in ticks
        /// rather than deriving it from this value.
        /// </summary>
        private const int TargetFrameRate = 60;
        /// <summary>
        /// Preferred back-buffer size, applied in the constructor; 720 is also the height that the
        /// title-screen scroll offsets are laid out against.
        /// </summary>
        private const int BackBufferWidth = 1280;
        private const int BackBufferHeight = 720;
        /// <summary>
        /// Button tested by HandleInput and WaitForButtonPress to advance past a finished level or
        /// a stage title.
        /// </summary>
        private const Buttons ContinueButton = Buttons.A;
        #endregion

        #region Fields

        /// <summary>
        /// Created in the constructor; Draw clears the screen through its GraphicsDevice every
        /// frame.
        /// </summary>
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Created in LoadContent before the loader thread starts, because LoadContentThread reads
        /// the viewport through it; Draw returns early while it is still null.
        /// </summary>
        SpriteBatch spriteBatch;
        /// <summary>
        /// gameTitleBackground and menuBackground are loaded synchronously in LoadContent,
        /// background by the loader thread; menuBackground is reused as a tinted panel by the HUD,
        /// the pause overlay and the main menu.
        /// </summary>
        Texture2D background, gameTitleBackground, menuBackground;
        // Loading
        AnimationPlayer loading;
        /// <summary>
        /// Loading indicator drawn in the corner of the title screen until isLoaded becomes true;
        /// LoadContent forces it to three frames.
        /// </summary>
        Animation loadAnimation;
        /// <summary>
        /// Game logo drawn by DrawMainMenuScreen; a local of the same name in the LevelTitle branch
        /// of Draw hides it there.
        /// </summary>
        Texture2D title;
        /// <summary>
        /// Drawn over the loose-leaf background on the LevelTitle screen.
        /// </summary>
        Texture2D levelTitleBackground;
        /// <summary>
        /// Title-scene layers used only by DrawMainMenuScreen; star is the texture behind every
        /// twinkling star sprite.
        /// </summary>
        Texture2D notebook, ship, nightSky, star, logoOverlay;
        /// <summary>
        /// Countdown that cycles from 3 down to 0 and sets how many dots follow "Saving" or
        /// "Loading"; the three storage screens share it and Draw advances it.
        /// </summary>
        float loadTimer = 0f;
        //HUD
        Texture2D hpBackground, hpBar, hudBombs, hudMissiles, hudBoosts;
        // Menus
        StartMenu mainMenu;
        /// <summary>
        /// Built by the loader thread; Update runs it only while the game is paused and no controls
        /// panel or exit confirmation is open.
        /// </summary>
        PauseMenu pauseMenu;
        //Pages
        Credits credits;
        /// <summary>
        /// Upgrade shop shown between levels; Load and Reset restore or clear its purchases when a
        /// game is loaded, started or lost.
        /// </summary>
        UpgradeStore store;
        /// <summary>
        /// Ship editor shown at the start of a new game; Load restores it from the saved player
        /// image.
        /// </summary>
        ShipBuilder.ShipBuilder shipBuilder;

        // Game objects and content.
        Level level;

        // Meta-level game state.
        bool wasContinuePressed;
        /// <summary>
        /// Set to 1 on every frame spent on the Store or MainMenu screen and counted down on
        /// LevelTitle. WaitForButtonPress ignores the continue button until it reaches 0, so a
        /// stage title reached from those screens stays up for at least one second.
        /// </summary>
        float transitionTimer = 0f;
        /// <summary>
        /// Set true by Start in HandleInput, which also quarters the music volume. Each resume path
        /// clears it and multiplies the volume by 4 to undo that.
        /// </summary>
        bool paused;
        /// <summary>
        /// Written once, by the loader thread, as its final step; the main thread reads it to leave
        /// GameLoading and to decide whether the title screen shows the menu or the loading
        /// animation.
        /// </summary>
        bool isLoaded = false;

        /// <summary>
        /// Seconds the title scene has been drawn. It only ever grows, so the logo fade (first 6 s)
        /// and the upward scroll (9 s to 15 s) play once, and the scene stays scrolled up
        /// afterwards.
        /// </summary>
        float menuAnimationTimer = 0f;
        /// <summary>
        /// Created lazily on the first DrawMainMenuScreen call, because the star texture has to be
        /// loaded first.
        /// </summary>
        AnimationPlayer[] starSprites;
        /// <summary>
        /// Lets other objects read and change the pause flag; PauseMenu receives this game instance
        /// in its constructor.
        /// </summary>
        public bool Paused
        {
            get { return paused; }
            set { paused = value; }
        }
        /// <summary>
        /// Status of the storage step that the current storage screen is running. Update keeps
        /// calling the StorageHelper step while the value is non-negative, acts on Success, and
        /// treats negative values as failures that wait for A (retry) or B (give up). Draw picks
        /// its message from the same value.
        /// </summary>
        StorageHelper.StorageResult result = StorageHelper.StorageResult.InProgress;

        /// <summary>
        /// Read-only view of isLoaded for other classes.
        /// </summary>
        public bool IsLoaded
        {
            get { return isLoaded; }
        }
        /// <summary>
        /// Seconds the GameExit screen stays up before Exit is called.
        /// </summary>
        float exitTimer = 5f;

        /// <summary>
        /// Message shown on the death dialog and the LevelLoading screen. Draw re-rolls it on every
        /// frame while the player is alive, and DrawHud overwrites it when time runs out.
        /// </summary>
        string deathString = "You're dead. That's bad.";
        /// <summary>
        /// Full-screen overlay whose alpha DrawHud raises by 3 per drawn frame after a death or a
        /// finished level. Going from 0 to 255 takes 85 frames, about 1.4 s at 60 fps. Transparent
        /// has zero colour channels, so once alpha reaches 255 the value equals Color.Black, which
        /// is the value the fade branches test for.
        /// </summary>
        Color fadeColor = Color.Transparent;
        #endregion

        #region Initialization

        /// <summary>
        /// Sets up the graphics manager, content root and gamer services before XNA calls
        /// Initialize and LoadContent.
        /// </summary>
        public BorderWars()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = BackBufferWidth;
            graphics.PreferredBackBufferHeight = BackBufferHeight;
            // Every Content.Load path in this class, and the level path built in LoadNextLevel, is
            // relative to this folder.
            Content.RootDirectory = "Content";

            // Create the service that will handle the Game Guide ( accessible with the Guide Button )
            Components.Add(new GamerServicesComponent(this));

            // One tick is 100 ns, so 166666 ticks is about 16.67 ms, which is roughly 60 updates
            // per second.
            TargetElapsedTime = TimeSpan.FromTicks(166666);
        }
        /// <summary>
        /// Runs on the worker thread that LoadContent starts, while the main thread keeps drawing
        /// the animated title. It needs spriteBatch to exist already. It fills GameState, picks a
        /// controller and builds every screen object. isLoaded is set only at the end, so Update
        /// leaves GameLoading, and the title scene shows the menu, only after all the assignments
        /// above have run.
        /// </summary>
        public void LoadContentThread()
        {
            // Many layouts in Draw, DrawHud and DrawPauseOverlay position themselves from this
            // copy of the title-safe rectangle.
            GameState.TitleSafeArea = spriteBatch.GraphicsDevice.Viewport.TitleSafeArea;
            GameState.Viewport = spriteBatch.GraphicsDevice.Viewport;
            GraphicsHelper.LoadContent();
            mainMenu = new StartMenu();
            // Starting position only; while the menu is visible, DrawMainMenuScreen recomputes it
            // on every frame to follow the scroll.
            mainMenu.Position = new Vector2(GameState.TitleSafeArea.Center.X + GameState.TitleSafeArea.Width / 5f, GameState.TitleSafeArea.Center.Y - GameState.TitleSafeArea.Height / 9f);
            // GameState.Content is also assigned in LoadContent and again after a successful load
            // in Update.
            GameState.Content = Content;
            {
                //find controller
                if (GamePad.GetState(PlayerIndex.One).IsConnected)
                {
                    // The first connected pad, checked in order One to Four, becomes the active
                    // one. Update freezes the level and ignores the pause controls whenever that
                    // pad reports disconnected.
                    GameState.ActiveController = PlayerIndex.One;
                }
                else if (GamePad.GetState(PlayerIndex.Two).IsConnected)
                {
                    GameState.ActiveController = PlayerIndex.Two;
                }
                else if (GamePad.GetState(PlayerIndex.Three).IsConnected)
                {
                    GameState.ActiveController = PlayerIndex.Three;
                }
                else if (GamePad.GetState(PlayerIndex.Four).IsConnected)
                {
                    GameState.ActiveController = PlayerIndex.Four;
                }
                else
                {
                    // With no pad connected, One is chosen by default, so play cannot proceed
                    // until a pad connects as player one.
                    GameState.ActiveController = PlayerIndex.One;
                }

                //Credits
                credits = new Credits();

                // Full-screen backdrop for the LevelTitle screen; GameExit uses
                // GraphicsHelper.LooseLeaf instead.
                background = Content.Load<Texture2D>("Backgrounds/looseLeaf");
                levelTitleBackground = Content.Load<Texture2D>("Backgrounds/levelTitleBackground");

                // Initialize runs before Reset, and both run before the ship builder and store are
                // constructed below.
                GameState.Initialize();
                GameState.Reset(spriteBatch);
                SoundHelper.LoadContent();

                // Initialize the screen
                ProjectileStates.Initialize();
                VisualEffects.Initialize();
                // The ship builder is given the shared SpriteBatch here; Draw later passes the
                // same batch to its Draw.
                shipBuilder = new ShipBuilder.ShipBuilder(spriteBatch);
                store = new UpgradeStore();
                //Load HUD
                hpBackground = Content.Load<Texture2D>("Sprites/HUD/hpBackground");
                // HUD textures used by DrawHud; hpBackground also fixes the full width of both the
                // player and boss health bars.
                hpBar = Content.Load<Texture2D>("Sprites/HUD/hpBar");
                hudBombs = Content.Load<Texture2D>("Sprites/HUD/HUDbombs");
                hudMissiles = Content.Load<Texture2D>("Sprites/HUD/HUDmissiles");
                hudBoosts = Content.Load<Texture2D>("Sprites/HUD/HUDboosts");

                // Places the pause menu on the left, 32 px below centre, inside the dark panel
                // that DrawPauseOverlay draws at Left + 50 and 10 px above centre.
                pauseMenu = new PauseMenu(this, new Vector2(GameState.TitleSafeArea.Left + 100, GameState.TitleSafeArea.Center.Y + 32));

                // Last statement of the thread, so the flag is raised only after everything above
                // has run.
                isLoaded = true;
            }
        }
        /// <summary>
        /// Loads only what the title scene needs, so the first frames can draw at once, then hands
        /// the remaining loading to a background thread. spriteBatch is created before the thread
        /// starts because LoadContentThread reads the viewport through it.
        /// </summary>
        protected override void LoadContent()
        {
            GameState.Content = Content;
            title = Content.Load<Texture2D>("Title/title");
            gameTitleBackground = Content.Load<Texture2D>("Backgrounds/gameTitleBackground");
            menuBackground = Content.Load<Texture2D>("Backgrounds/menuBackground");
            // The loading animation's frame count is set to 3 after construction.
            loadAnimation = new Animation(Content.Load<Texture2D>("Title/loading"), 1f, true);
            loadAnimation.FrameCount = 3;
            // Started here so the title scene can draw the indicator from the first frame.
            loading.PlayAnimation(loadAnimation);

            notebook = Content.Load<Texture2D>("Title/notebook");
            ship = Content.Load<Texture2D>("Title/title_ship");
            nightSky = Content.Load<Texture2D>("Title/night_sky");
            star = Content.Load<Texture2D>("Title/star");
            logoOverlay = Content.Load<Texture2D>("Title/logo");

            // Menu music is loaded here, on the main thread, before the other sounds that
            // SoundHelper.LoadContent loads on the worker thread.
            SoundHelper.MenuBackground = GameState.Content.Load<Song>("Sounds/Menu_BG");

            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Set the screen.
            GameState.CurrentScreen = GameState.Screens.GameLoading;
            // The thread is neither kept nor joined; Update learns that it has finished only by
            // polling isLoaded while on the GameLoading screen.
            ThreadStart start = delegate
            {
                this.LoadContentThread();
            };
            Thread thread = new Thread(start);

            // From here on the main thread returns to the game loop, and Draw shows the title
            // scene while loading continues.
            thread.Start();
        }

        #endregion

        #region Update
        /// <summary>
        /// Refreshes input and storage helpers, then runs only the branch for the current screen.
        /// Branches assign InputHelper callbacks again on every frame they run, so which action a
        /// button triggers depends on the screen whose branch ran last. Screen changes made here
        /// take effect in the Draw call for the same frame.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            InputHelper.Update(gameTime);
            StorageHelper.Update();

            // Game screen: the level runs only when it is unpaused, the Guide is hidden and the
            // active pad is connected. The second branch handles the paused dialogs under the same
            // Guide and pad conditions.
            if (GameState.CurrentScreen == GameState.Screens.Game)
            {
                // Update the level unless the game is paused or there is an open dialog.
                if (!paused && !Guide.IsVisible && GamePad.GetState(GameState.ActiveController).IsConnected)
                {
                    // HandleInput goes first so the Start callback and continue handling are in
                    // place before the level advances this frame.
                    HandleInput();
                    level.Update(gameTime, paused);
                }
                else if(!Guide.IsVisible && GamePad.GetState(GameState.ActiveController).IsConnected)
                {
                    // Paused input is resolved in this order: controls panel, exit-game
                    // confirmation, exit-to-menu confirmation, then the pause menu itself. Only
                    // the first open dialog gets the A and B callbacks.
                    if (level.ShowControls)
                        InputHelper.OnBButtonPressed = delegate
                        {
                            level.ShowControls = false;
                        };
                    else if (level.ConfirmExitGame)
                    {
                        InputHelper.OnAButtonPressed = delegate
                        {
                            level.ConfirmExitGame = false;
                            paused = false;
                            InputHelper.Reset();
                            // Leaving the pause by quitting still restores the volume that
                            // HandleInput quartered when pausing.
                            MediaPlayer.Volume *= 4f;

                            // GameExit shows a farewell screen and closes the game once exitTimer
                            // runs out.
                            GameState.CurrentScreen = GameState.Screens.GameExit;
                        };
                        InputHelper.OnBButtonPressed = delegate
                        {
                            level.ConfirmExitGame = false;
                        };
                    }
                    else if(level.ConfirmExitToMenu)
                    {
                        InputHelper.OnAButtonPressed = delegate
                        {
                            level.ConfirmExitToMenu = false;
                            paused = false;
                            InputHelper.Reset();
                            MediaPlayer.Volume *= 4f;

                            // Returns to the menu without saving; GameState is not reset here, and
                            // NewGame or LoadGame reset or replace it later.
                            GameState.CurrentScreen = GameState.Screens.MainMenu;
                        };
                        InputHelper.OnBButtonPressed = delegate
                        {
                            level.ConfirmExitToMenu = false;
                        };
                    }
                    else
                    { 
                        // Start or B resumes play. Both clear the pause, reset input and multiply
                        // the volume by 4 to restore it.
                        InputHelper.OnStartButtonPressed = delegate
                        {
                            paused = false;
                            InputHelper.Reset();
                            MediaPlayer.Volume *= 4f;
                        };

                        InputHelper.OnBButtonPressed = delegate
                        {
                            paused = false;
                            InputHelper.Reset();
                            MediaPlayer.Volume *= 4f;
                        };
                        // The pause menu is updated only when none of the dialogs above is open.
                        pauseMenu.Update(gameTime);
                    }
                }
            }
            else if (GameState.CurrentScreen == GameState.Screens.Store)
            {
                // Held at 1 so the LevelTitle countdown starts fresh when the store moves on to
                // it.
                transitionTimer = 1f;
                store.Update(gameTime);
            }
            else if(GameState.CurrentScreen == GameState.Screens.MainMenu)
            {
                mainMenu.Update(gameTime);
                // Same reset as the store, covering a path from the menu to a stage title.
                transitionTimer = 1f;
            }
            else if(GameState.CurrentScreen == GameState.Screens.Options)
            {

            }
            else if (GameState.CurrentScreen == GameState.Screens.ShipBuilder)
            {
                // The ship builder runs its own input and screen changes; nothing else updates
                // here.
                shipBuilder.Update(gameTime);
            }
            else if (GameState.CurrentScreen == GameState.Screens.LevelTitle)
            {
                // Counts down the delay that WaitForButtonPress checks before accepting the
                // continue button.
                transitionTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                WaitForButtonPress();
            }
            else if (GameState.CurrentScreen == GameState.Screens.GameLoading)
            {
                // Polls the flag that the loader thread sets as its last step.
                if (isLoaded)
                    GameState.CurrentScreen = GameState.Screens.MainMenu;
            }
            else if (GameState.CurrentScreen == GameState.Screens.LevelLoading)
            {
                // The A-release handler that starts play is registered only after the level
                // reports it is loaded.
                if (level.IsLoaded)
                    InputHelper.OnAButtonUp = delegate
                    {
                        GameState.CurrentScreen = GameState.Screens.Game;
                    };
            }
            else if (GameState.CurrentScreen == GameState.Screens.GameOver)
            {
                // A tries to load the saved game, B goes to the menu, matching the Load and Main
                // Menu choices on the game-over dialog.
                InputHelper.OnAButtonPressed = delegate
                {
                    GameState.CurrentScreen = GameState.Screens.LoadGame;
                };
                InputHelper.OnBButtonPressed = delegate
                {
                    GameState.CurrentScreen = GameState.Screens.MainMenu;
                };
            }
            else if (GameState.CurrentScreen == GameState.Screens.NewGame)
            {
                // Storage-device selection for a new game is retried each frame while the status
                // is non-negative.
                if (result >= 0)
                {
                    result = StorageHelper.SelectStorageDevice();
                }
                // On success, game state, ship builder and store are cleared, the status is reset
                // for the next storage screen, and LoadNextLevel advances from whatever index
                // GameState.Reset left before the ship builder opens.
                if (result == StorageHelper.StorageResult.Success)
                {
                    GameState.Reset(spriteBatch);
                    shipBuilder.Reset();
                    store.Reset();
                    result = StorageHelper.StorageResult.InProgress;
                    LoadNextLevel();
                    GameState.CurrentScreen = GameState.Screens.ShipBuilder;
                }
                else if (result < 0)
                {
                    // A retries device selection. B ("Don't Save" in the dialog) runs the same
                    // new-game setup as success without a storage device.
                    InputHelper.OnAButtonPressed = delegate
                    {
                        result = StorageHelper.StorageResult.InProgress;
                    };
                    InputHelper.OnBButtonPressed = delegate
                    {
                        GameState.Reset(spriteBatch);
                        shipBuilder.Reset();
                        store.Reset();
                        result = StorageHelper.StorageResult.InProgress;
                        LoadNextLevel();
                        GameState.CurrentScreen = GameState.Screens.ShipBuilder;
                    };
                }
            }
            else if (GameState.CurrentScreen == GameState.Screens.SaveGame)
            {
                // Saving is retried each frame while the status is non-negative; on success the
                // next stage title is shown.
                if (result >= 0)
                {
                    result = StorageHelper.SaveGameState();
                }
                if (result == StorageHelper.StorageResult.Success)
                {
                    GameState.CurrentScreen = GameState.Screens.LevelTitle;
                }
                else if (result < 0)
                {
                    InputHelper.OnAButtonPressed = delegate
                    {
                        result = StorageHelper.StorageResult.InProgress;
                    };
                    InputHelper.OnBButtonPressed = delegate
                    {
                        result = StorageHelper.StorageResult.InProgress;
                        // Index values up to 16, the last level, continue to the next stage title.
                        // Any higher index goes to the credits, matching the end-of-game path in
                        // HandleInput.
                        if (GameState.CurrentLevelIndex <= 16)
                            GameState.CurrentScreen = GameState.Screens.LevelTitle;
                        else
                            GameState.CurrentScreen = GameState.Screens.Credits;
                    };
                }
            }
            else if (GameState.CurrentScreen == GameState.Screens.SaveCompletion)
            {
                if (result >= 0)
                {
                    // Writes the completion record after the final level, then shows the credits.
                    result = StorageHelper.SaveCompletionState();
                }
                if (result == StorageHelper.StorageResult.Success)
                {
                    GameState.CurrentScreen = GameState.Screens.Credits;
                }
                else if (result < 0)
                {
                    InputHelper.OnAButtonPressed = delegate
                    {
                        result = StorageHelper.StorageResult.InProgress;
                    };
                    InputHelper.OnBButtonPressed = delegate
                    {
                        // Giving up on the completion save still goes on to the credits.
                        result = StorageHelper.StorageResult.InProgress;
                        GameState.CurrentScreen = GameState.Screens.Credits;
                    };
                }
            }
            else if (GameState.CurrentScreen == GameState.Screens.LoadGame)
            {
                // A successful load restores store purchases (the second argument is true when the
                // saved index is past the first level) and the ship image. ReloadCurrentLevel then
                // rebuilds the level at the saved index before the stage title is shown.
                if (result >= 0)
                {
                    result = StorageHelper.LoadGameState();
                }
                if (result == StorageHelper.StorageResult.Success)
                {
                    // Content is assigned again after loading, before the store and ship builder
                    // reload their assets.
                    GameState.Content = Content;
                    store.Load(GameState.UpgradesPurchased, GameState.CurrentLevelIndex > 0);
                    shipBuilder.Load(GameState.PlayerImage);
                    // ReloadCurrentLevel decrements and then LoadNextLevel increments, so the
                    // level built is the one at the loaded index.
                    ReloadCurrentLevel();
                    GameState.CurrentScreen = GameState.Screens.LevelTitle;
                }
                else if (result < 0)
                {
                    InputHelper.OnAButtonPressed = delegate
                    {
                        result = StorageHelper.StorageResult.InProgress;
                    };
                    InputHelper.OnBButtonPressed = delegate
                    {
                        result = StorageHelper.StorageResult.InProgress;
                        // Giving up on loading falls back to the new-game storage flow.
                        GameState.CurrentScreen = GameState.Screens.NewGame;
                    };
                }
            }
            else if (GameState.CurrentScreen == GameState.Screens.LoadCompletion)
            {
                if (result >= 0)
                {
                    // Completion-state loading returns to the main menu whether it succeeds or is
                    // cancelled with B.
                    result = StorageHelper.LoadCompletionState();
                }
                if (result == StorageHelper.StorageResult.Success)
                {
                    GameState.CurrentScreen = GameState.Screens.MainMenu;
                }
                else if (result < 0)
                {
                    InputHelper.OnAButtonPressed = delegate
                    {
                        result = StorageHelper.StorageResult.InProgress;
                    };
                    InputHelper.OnBButtonPressed = delegate
                    {
                        result = StorageHelper.StorageResult.InProgress;
                        GameState.CurrentScreen = GameState.Screens.MainMenu;
                    };
                }
            }
            else if(GameState.CurrentScreen == GameState.Screens.Credits)
            {
                // The credits screen updates itself, including any move away from this screen.
                credits.Update(gameTime);
            }
            else if (GameState.CurrentScreen == GameState.Screens.GameExit)
            {
                // Counts down in game time from 5 s; Exit runs on the first frame where the timer
                // reaches zero or below.
                exitTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (exitTimer <= 0)
                {
                    this.Exit();
                }
            }
            // Runs the registered components, including the GamerServicesComponent that Guide
            // depends on.
            base.Update(gameTime);
        }
        /// <summary>
        /// Runs only on unpaused Game frames. It arms Start to pause, and detects a fresh press of
        /// the continue button by comparing with last frame's wasContinuePressed. The press does
        /// something only once level.TimeRemaining is exactly zero: finish the game, go to the
        /// store with the next level loaded, or retry the current level.
        /// </summary>
        private void HandleInput()
        {
            GamePadState gamePadState = GamePad.GetState(GameState.ActiveController);

            InputHelper.OnStartButtonPressed = delegate
            {
                paused = true;
                // Quartered here and multiplied by 4 by every resume or quit path in Update, which
                // brings the volume back to its earlier level.
                MediaPlayer.Volume *= .25f;
                InputHelper.Reset();
            };

            // Has the player has pressed another button to start a new level.
            bool continuePressed = gamePadState.IsButtonDown(ContinueButton);

            // Perform the appropriate action to advance the game and to get the player back to playing.
            if (!wasContinuePressed)
            {
                if (continuePressed)
                {
                    if (level.TimeRemaining == TimeSpan.Zero)
                    {
                        // Index 16 is treated as the last level. Raising it to 17 makes the
                        // SaveGame fallback route to the credits. ArcadeAvailable is set after
                        // DrawHud has already shown the unlock message.
                        if (GameState.CurrentLevelIndex == 16 && level.ReachedExit)
                        {
                            GameState.CurrentLevelIndex++;
                            GameState.ArcadeAvailable = true;
                            GameState.CurrentScreen = GameState.Screens.SaveCompletion;
                        }
                        else if (level.ReachedExit)
                        {
                            // The next level is built before the store opens, so the store HUD and
                            // the following stage title use the new level.
                            LoadNextLevel();
                            GameState.CurrentScreen = GameState.Screens.Store;
                        }
                        else
                        {
                            // Time ran out without reaching the exit: the same level is rebuilt
                            // and the death-message screen waits for it to load.
                            ReloadCurrentLevel();
                            GameState.CurrentScreen = GameState.Screens.LevelLoading;
                        }
                    }
                }

            }
            // Stored every call so a held button counts only once, on the frame it goes down.
            wasContinuePressed = continuePressed;
        }
        /// <summary>
        /// Advances from the stage title on a fresh press of Space or the continue button, but only
        /// after transitionTimer has run out and the level has finished loading. Otherwise the
        /// screen stays on LevelTitle.
        /// </summary>
        private void WaitForButtonPress()
        {
            KeyboardState keyboardState = Keyboard.GetState();
            GamePadState gamePadState = GamePad.GetState(GameState.ActiveController);

            // The keyboard Space key is accepted here only; HandleInput reads the pad alone.
            bool continuePressed = keyboardState.IsKeyDown(Keys.Space) || gamePadState.IsButtonDown(ContinueButton);
            if (transitionTimer <= 0)
            {
                if (!wasContinuePressed)
                {
                    if (continuePressed)
                    {
                        if (level.IsLoaded)
                            GameState.CurrentScreen = GameState.Screens.Game;
                        else
                            GameState.CurrentScreen = GameState.Screens.LevelTitle;
                    }
                }
            }
            // Updated even while the delay is running, so a button held through the whole delay
            // must be released and pressed again.
            wasContinuePressed = continuePressed;
        }
        /// <summary>
        /// Increments CurrentLevelIndex and builds "Levels/NN.txt" under the title's Content
        /// folder, padding indices below 10 (7 gives "07", 12 gives "12"). If that file is missing,
        /// the screen is set to Credits and the index to -1, so the loop tries "00" next. With
        /// files 00 to 16, index 16 becomes 17, 17.txt is missing, and level 00 is loaded while the
        /// credits show.
        /// </summary>
        private void LoadNextLevel()
        {
            string levelPath;
            while (true)
            {
                // Move to the next level.
                GameState.CurrentLevelIndex++;

                // Attempt to find the next level.
                string num = (GameState.CurrentLevelIndex < 10) ? ("0" + GameState.CurrentLevelIndex) : ("" + GameState.CurrentLevelIndex);
                // String.Format gets no arguments here, so the concatenated text passes through
                // unchanged.
                levelPath = String.Format("Levels/" + num + ".txt");
                levelPath = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelPath);
                if (File.Exists(levelPath))
                    break;

                // Reaching this check at index 0 means even "00" is missing, so no level exists
                // and looping further could never end.
                if (GameState.CurrentLevelIndex == 0)
                    throw new Exception("No levels found.");

                // If there isn't one, start over at level 0.
                GameState.CurrentScreen = GameState.Screens.Credits;
                // -1 is chosen so the increment at the top of the loop lands on 0.
                GameState.CurrentLevelIndex = -1;
            }

            // The previous level is disposed before the replacement is constructed.
            if (level != null)
                level.Dispose();

            // GameState.CurrentLevel is kept equal to this field for code that reaches the level
            // through GameState.
            level = new Level(Services, levelPath);
            GameState.CurrentLevel = level;
        }
        /// <summary>
        /// Decrementing first makes LoadNextLevel rebuild the level at the current index. If that
        /// file is missing, the wrap-around to level 00 and the credits applies.
        /// </summary>
        private void ReloadCurrentLevel()
        {
            --GameState.CurrentLevelIndex;
            LoadNextLevel();
        }

        #endregion

        #region Draw
        /// <summary>
        /// Clears to WhiteSmoke, then draws only the current screen. Most branches open and close
        /// their own SpriteBatch. The Game branch lets the level draw first and then opens a batch
        /// for overlays, and the title branches let DrawMainMenuScreen manage its own batch.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Clear Screen
            graphics.GraphicsDevice.Clear(Color.WhiteSmoke);
            
            if (spriteBatch == null)
                return;
            if (GameState.CurrentScreen == GameState.Screens.Game)
            {
                // Start the game off with a new death string, if necessary.
                if (level.Player.IsAlive)
                {
                    string deathString;
                    do
                    {
                        deathString = getRandomDeathString();
                    }
                    while (deathString.Equals(this.deathString));
                    this.deathString = deathString;
                    // The fade is cleared only while the level is still running, so a fade that is
                    // under way after a finish or time-out is not undone.
                    if (!level.ReachedExit && level.TimeRemaining != TimeSpan.Zero)
                        fadeColor = Color.Transparent;
                }
                // The level draws with its own batch before the overlay batch below opens.
                level.Draw(gameTime, spriteBatch);

                // Draw the overlay screens.
                spriteBatch.Begin();
                // The pause overlay goes down first, so the HUD stays visible on top of the grey
                // veil.
                if (paused)
                    DrawPauseOverlay(spriteBatch);

                // Draw the HUD.
                DrawHud(gameTime);

                spriteBatch.End();
            }

            else if (GameState.CurrentScreen == GameState.Screens.Store)
            {
                spriteBatch.Begin();

                store.Draw(gameTime, spriteBatch);
                // The store also shows the HUD. By now LoadNextLevel has already replaced the
                // level it reads the timer and boss values from.
                DrawHud(gameTime);

                spriteBatch.End();
            }

            else if (GameState.CurrentScreen == GameState.Screens.GameLoading)
            {
                // Any exception thrown while drawing the title scene during loading is caught and
                // discarded, leaving that frame partly drawn.
                try
                {
                    DrawMainMenuScreen(spriteBatch, gameTime);
                }
                catch (Exception)
                {

                }
            }
            else if (GameState.CurrentScreen == GameState.Screens.ShipBuilder)
            {
                spriteBatch.Begin();

                shipBuilder.Draw(gameTime, spriteBatch);

                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.MainMenu)
            {
                DrawMainMenuScreen(spriteBatch, gameTime);
            }
            else if (GameState.CurrentScreen == GameState.Screens.LevelTitle)
            {
                spriteBatch.Begin();

                // Two full-viewport layers: the loose-leaf page, then the stage-title artwork.
                spriteBatch.Draw(background, new Rectangle(0, 0, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), Color.White);
                spriteBatch.Draw(levelTitleBackground, new Rectangle(0, 0, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), Color.White);
                GraphicsHelper.DrawString(spriteBatch, "Stage", new Vector2(GameState.TitleSafeArea.Left + GameState.TitleSafeArea.Width / 8f, GameState.TitleSafeArea.Center.Y - 3 * GraphicsHelper.MeasureString("", 2f).Height / 5f - GraphicsHelper.MeasureString("", 0.5f).Height), Color.Black, 0.5f);
                // Levels are grouped four per stage: indices 0 to 3 show stage 1, index 5 shows
                // stage 2, and index 16 shows stage 5.
                GraphicsHelper.DrawString(spriteBatch, ((int)(GameState.CurrentLevelIndex / 4) + 1).ToString() , new Vector2(GameState.TitleSafeArea.Left + GameState.TitleSafeArea.Width / 6f, GameState.TitleSafeArea.Center.Y - GraphicsHelper.MeasureString("", 2f).Height / 3f), Color.Black, 2f);

                // The level's own title and subtitle fill the right half of the title-safe area.
                TextureString title = level.DisplayTitle;
                GraphicsHelper.DrawTextureString(spriteBatch, title, new Rectangle(GameState.TitleSafeArea.Center.X, (int)(GameState.TitleSafeArea.Center.Y - GraphicsHelper.MeasureString("", .75f).Height / 2f), spriteBatch.GraphicsDevice.Viewport.Width - GameState.TitleSafeArea.Center.X, 2 * GraphicsHelper.MeasureString("", .5f).Height), Color.Black, .75f, true);

                GraphicsHelper.DrawTextureString(spriteBatch, level.DisplaySubtitle, new Rectangle((int)(GameState.TitleSafeArea.Center.X + GameState.TitleSafeArea.Width / 8f), GameState.TitleSafeArea.Center.Y + 150, (int)(GameState.TitleSafeArea.Right - GameState.TitleSafeArea.Center.X - GameState.TitleSafeArea.Width / 8f), 2 * GraphicsHelper.MeasureString("", .5f).Height), Color.Black, .5f, true, GraphicsHelper.Justification.Center);

                // The continue prompt appears only when the level is loaded, which is also the
                // only case where WaitForButtonPress moves on.
                if (level.IsLoaded)
                {
                    GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString("Continue"), new Vector2(GameState.TitleSafeArea.Left + 180, GameState.TitleSafeArea.Bottom - 100), Color.Black, .6f, true);
                    spriteBatch.Draw(GraphicsHelper.AButton, new Vector2(GameState.TitleSafeArea.Left + 100, GameState.TitleSafeArea.Bottom - 100), Color.White);
                }
                else
                {
                    GraphicsHelper.Loading.Draw(gameTime, spriteBatch, new Vector2(GameState.TitleSafeArea.Left + 260, GameState.TitleSafeArea.Bottom - 70), SpriteEffects.None, Color.Black, 0.0f, 1.3f);
                }

                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.LevelLoading)
            {
                spriteBatch.Begin();

                // Shows the death message chosen while the player was alive; the final argument
                // passes the level's loaded state to the dialog.
                spriteBatch.GraphicsDevice.Clear(Color.Black);
                GraphicsHelper.DrawInfoDialogue(gameTime, spriteBatch, GraphicsHelper.GetTextureString(deathString), "Try Again", 0.4f, level.IsLoaded);

                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.GameOver)
            {
                spriteBatch.Begin();

                spriteBatch.GraphicsDevice.Clear(Color.Black);
                // The button labels match the A and B callbacks set in the GameOver branch of
                // Update.
                GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("Game over, man! Game over!"), "Load", "Main Menu", .4f);


                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.SaveGame || GameState.CurrentScreen == GameState.Screens.SaveCompletion)
            {
                spriteBatch.Begin();

                spriteBatch.GraphicsDevice.Clear(Color.Black);

                // Dots are added while i > (int)loadTimer, counting i down from 3. A timer of 3
                // gives no dots, 2.5 gives one, 1.2 gives two and 0.4 gives three. At zero or
                // below it resets to 3, so the pattern repeats about every 3 s of drawn time.
                if (result == StorageHelper.StorageResult.InProgress)
                {
                    string loadString = "Saving";
                    for (int i = 3; i > (int)loadTimer; i--)
                    {
                        loadString += ".";
                    }
                    loadTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (loadTimer <= 0)
                    {
                        loadTimer = 3f;
                    }
                    GraphicsHelper.DrawString(spriteBatch, loadString, new Vector2(GameState.TitleSafeArea.Center.X, GameState.TitleSafeArea.Bottom - GraphicsHelper.MeasureString("", .5f).Height), Color.LightCyan, 0.5f, true);

                }
                else if (result == StorageHelper.StorageResult.DeviceNotFound)
                {
                    // Failure dialogs map Reselect to A (retry) and "Don't Save" to B, matching
                    // the callbacks in the SaveGame and SaveCompletion branches of Update.
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("The selected storage device was not found."), "Reselect", "Don't Save", 0.4f);
                }
                else if (result == StorageHelper.StorageResult.InsufficientSpace)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("The selected storage device has insufficient space to save."), "Reselect", "Don't Save", 0.4f);
                }
                else if (result == StorageHelper.StorageResult.UnknownFailure)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("There was a problem encountered during save."), "Reselect", "Don't Save", 0.4f);
                }

                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.LoadGame)
            {
                spriteBatch.Begin();

                spriteBatch.GraphicsDevice.Clear(Color.Black);

                // Same dot animation as saving. Here B means "New Game", which Update turns into
                // the NewGame storage flow.
                if (result == StorageHelper.StorageResult.InProgress)
                {
                    string loadString = "Loading";
                    for (int i = 3; i > (int)loadTimer; i--)
                    {
                        loadString += ".";
                    }
                    loadTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (loadTimer <= 0)
                    {
                        loadTimer = 3f;
                    }
                    GraphicsHelper.DrawString(spriteBatch, loadString, new Vector2(GameState.TitleSafeArea.Center.X, GameState.TitleSafeArea.Bottom - GraphicsHelper.MeasureString("", .5f).Height), Color.LightCyan, 0.5f, true);
                }
                else if (result == StorageHelper.StorageResult.DeviceNotFound)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("The selected storage device was not found."), "Reselect", "New Game", 0.4f);
                }
                else if (result == StorageHelper.StorageResult.FileNotFound)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("There is no save file on this device."), "Reselect", "New Game", 0.4f);
                }
                else if (result == StorageHelper.StorageResult.UnknownFailure)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("There was a problem encountered during loading."), "Reselect", "New Game", 0.4f);
                }

                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.LoadCompletion)
            {
                spriteBatch.Begin();

                spriteBatch.GraphicsDevice.Clear(Color.Black);

                // The completion-record load uses Cancel for B, which returns to the main menu.
                if (result == StorageHelper.StorageResult.InProgress)
                {
                    string loadString = "Loading";
                    for (int i = 3; i > (int)loadTimer; i--)
                    {
                        loadString += ".";
                    }
                    loadTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (loadTimer <= 0)
                    {
                        loadTimer = 3f;
                    }
                    GraphicsHelper.DrawString(spriteBatch, loadString, new Vector2(GameState.TitleSafeArea.Center.X, GameState.TitleSafeArea.Bottom - GraphicsHelper.MeasureString("", .5f).Height), Color.LightCyan, 0.5f, true);
                }
                else if (result == StorageHelper.StorageResult.DeviceNotFound)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("The selected storage device was not found."), "Reselect", "Cancel", 0.4f);
                }
                else if (result == StorageHelper.StorageResult.FileNotFound)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("There is no completion record on this device."), "Reselect", "Cancel", 0.4f);
                }
                else if (result == StorageHelper.StorageResult.UnknownFailure)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("There was a problem encountered during loading."), "Reselect", "Cancel", 0.4f);
                }

                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.NewGame)
            {
                spriteBatch.Begin();

                spriteBatch.GraphicsDevice.Clear(Color.Black);

                // There is no progress text on this screen; only the two failure cases draw a
                // dialog, where B starts the game without storage.
                if (result == StorageHelper.StorageResult.DeviceNotFound)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("The selected storage device was not found."), "Reselect", "Don't Save", 0.4f);
                }
                else if (result == StorageHelper.StorageResult.UnknownFailure)
                {
                    GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("There was a problem encountered during loading."), "Reselect", "Don't Save", 0.4f);
                }

                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.Credits)
            {
                spriteBatch.Begin();
                // Credits draw inside a batch opened here; Credits.Draw gets only the batch.
                credits.Draw(spriteBatch);
                spriteBatch.End();
            }
            else if (GameState.CurrentScreen == GameState.Screens.GameExit)
            {
                spriteBatch.Begin();
                // Full-screen page with a centred farewell line, shown for the exitTimer seconds
                // before Exit.
                spriteBatch.Draw(GraphicsHelper.LooseLeaf, new Rectangle(spriteBatch.GraphicsDevice.Viewport.X, spriteBatch.GraphicsDevice.Viewport.Y, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), Color.White);
                GraphicsHelper.DrawString(spriteBatch, "Thanks for playing!", new Vector2(GameState.TitleSafeArea.Center.X - GraphicsHelper.MeasureString("Thanks for playing!", 0.5f).Width / 2f, GameState.TitleSafeArea.Center.Y - 150), Color.DarkBlue, 0.5f, true);
                // In trial mode an extra purchase prompt is drawn below the farewell line.
                if (Guide.IsTrialMode)
                {
                    GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString("Visit the XBL Games Marketplace to purchase the full version!"), new Rectangle(GameState.TitleSafeArea.Center.X - 400, GameState.TitleSafeArea.Center.Y, 800, 200), Color.DarkBlue, 0.5f, true, GraphicsHelper.Justification.Center);
                }
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Next(6) returns 0 to 5, so each of the six messages is equally likely; the default label
        /// shares the last message.
        /// </summary>
        private string getRandomDeathString()
        {
            int i = GameState.Random.Next(6);
            switch (i)
            {
                case 0:
                    return "Oof. Try harder.";
                case 1:
                    return "You're dead. That's bad.";
                case 2:
                    return "Maybe next time don't suck so much.";
                case 3:
                    return "Try AVOIDING the lasers. I highly recommend it.";
                case 4:
                    return "When in doubt, aim for the red spots. And play better.";
                case 5:
                default:
                    return "What you were doing would be the opposite of succeeding.";
            }
        }

        /// <summary>
        /// Draws the animated title scene used by both GameLoading and MainMenu. For the first 6 s
        /// a logo overlay fades out over a night sky. From 9 s to 15 s the whole scene scrolls up
        /// 1400 px, bringing the notebook, ship, title and menu, all placed 1400 px lower, into
        /// view. Until loading finishes a loading animation takes the menu's place.
        /// </summary>
        private void DrawMainMenuScreen(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (starSprites == null)
            {
                starSprites = new AnimationPlayer[9];
                // The fixed seed gives the stars the same starting frames on every run; each
                // starts on a random frame from 0 to 14, so they twinkle out of step.
                Random rnd = new Random(70786);
                for (int i = 0; i < starSprites.Length; i++)
                {
                    starSprites[i] = new AnimationPlayer();
                    starSprites[i].PlayAnimation(new Animation(star, .1f, true));
                    starSprites[i].FrameIndex = rnd.Next(0, 15);
                }
            }
            spriteBatch.Begin();

            spriteBatch.GraphicsDevice.Clear(Color.LightSkyBlue);
            float upTranslation = 0f;
            // Zero until 9 s, then SmoothStep from 0 to 1400 over six seconds. At 12 s the amount
            // is (12 − 9) / 6 = 0.5, giving 700 px. SmoothStep clamps the amount, so after 15 s
            // the offset stays at 1400.
            if (menuAnimationTimer > 9f)
                upTranslation = MathHelper.SmoothStep(0f, 1400f, (menuAnimationTimer - 9f) / 6f);
            // The sky moves up by the scroll offset, so at full scroll it has moved 1400 px above
            // its start.
            spriteBatch.Draw(nightSky, new Vector2(0, -upTranslation), null, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0.0f);
            //Set up the starfield
            starSprites[0].Draw(gameTime, spriteBatch, new Vector2(200, 170 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);
            // Stars sit at fixed coordinates minus the scroll offset. Those with y of 780 or more
            // start below the 720-pixel-high back buffer and pass through view as the scene
            // scrolls.
            starSprites[1].Draw(gameTime, spriteBatch, new Vector2(1100, 400 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);
            starSprites[2].Draw(gameTime, spriteBatch, new Vector2(500, 200 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);
            starSprites[3].Draw(gameTime, spriteBatch, new Vector2(440, 250 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);
            starSprites[4].Draw(gameTime, spriteBatch, new Vector2(900, 500 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);
            starSprites[5].Draw(gameTime, spriteBatch, new Vector2(800, 300 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);
            starSprites[6].Draw(gameTime, spriteBatch, new Vector2(300, 980 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);
            starSprites[7].Draw(gameTime, spriteBatch, new Vector2(1000, 920 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);
            starSprites[8].Draw(gameTime, spriteBatch, new Vector2(860, 780 - (int)upTranslation), SpriteEffects.None, Color.White, 0f, 1f);

            // Advanced once per drawn frame; the scene is animated from Draw, not from Update.
            menuAnimationTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Starts at y 1336, below the screen, and ends at 1336 − 1400 = −64. Being 64 px
            // taller than the viewport, it then covers the whole screen at half strength.
            spriteBatch.Draw(gameTitleBackground, new Rectangle(0, 1336 - (int)upTranslation, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height + 64), Color.White * .5f);

            // Notebook, ship, title and menu share the +1400 offset, so they land at their resting
            // places exactly when the scroll completes.
            spriteBatch.Draw(notebook, new Rectangle(spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Left - (int)spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Width / 4, spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Center.Y + 1400 - (int)upTranslation, (int)(2 * notebook.Width / 3f), (int)(2 * notebook.Height / 3f)), Color.White);

            spriteBatch.Draw(ship, new Vector2(spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.X, spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Y + 1400 - upTranslation), Color.White);
            spriteBatch.Draw(title, new Vector2(GameState.TitleSafeArea.Center.X * 1.5f - 192, spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Top - (int)upTranslation + 1400), Color.White);
            if (isLoaded)
            {
                // Recomputed every frame so the menu follows the scroll. The dark panel drawn next
                // sits 60 px left of and 50 px above the menu's position.
                mainMenu.Position = new Vector2(spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Center.X + spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Width / 5f, spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Center.Y + 1400 - upTranslation);
                spriteBatch.Draw(menuBackground, new Rectangle((int)mainMenu.Position.X - 60, (int)mainMenu.Position.Y - 50, (int)(2 * spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Width / 5f), (int)(3 * (spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Height / 5f))), new Color(0f, 0f, 0f, 0.5f));
                mainMenu.Draw(gameTime, spriteBatch);
            }
            else
            {
                // Restarting the same animation every frame keeps the indicator playing until the
                // loader thread finishes.
                loading.PlayAnimation(loadAnimation);
                loading.Draw(gameTime, spriteBatch, new Vector2(spriteBatch.GraphicsDevice.Viewport.TitleSafeArea.Right - 200, GameState.TitleSafeArea.Bottom - 75 + 1400 - upTranslation), SpriteEffects.None, Color.LightCyan, 0f, 1f);
            }
            if (menuAnimationTimer <= 6f)
            {
                // The fade factor is (6 − t) / 3: 2 at the start, 1 at 3 s, 0.5 at 4.5 s and 0 at
                // 6 s, after which the overlay is no longer drawn.
                spriteBatch.Draw(logoOverlay, new Rectangle(0, 0, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), Color.White * ((6 - menuAnimationTimer)/3f));
            }
            spriteBatch.End();
        }
        /// <summary>
        /// Draws the HUD inside a batch that the caller has already opened, for both the Game and
        /// Store screens. It also runs end-of-level logic: on a finish or a death it raises the
        /// fade each frame, swaps the music, and once the fade is black it rebuilds the level and
        /// changes screen. On a time-out it applies lethal damage. The pace of these steps follows
        /// drawn frames.
        /// </summary>
        private void DrawHud(GameTime gameTime)
        {
            Rectangle hudTitleSafeArea = base.GraphicsDevice.Viewport.TitleSafeArea;
            Vector2 hudLocation = new Vector2(hudTitleSafeArea.X, hudTitleSafeArea.Y);
            Vector2 center = new Vector2(hudTitleSafeArea.X + hudTitleSafeArea.Width / 2.0f, hudTitleSafeArea.Y + hudTitleSafeArea.Height / 2.0f);
            
            // A dark blue band over the top 30% of the screen, extended 10% past each side so its
            // edges are off screen.
            spriteBatch.Draw(menuBackground, new Rectangle((int)(-(spriteBatch.GraphicsDevice.Viewport.Width * .1f)), 0, (int)(spriteBatch.GraphicsDevice.Viewport.Width * 1.2f), (int)(spriteBatch.GraphicsDevice.Viewport.Height * .3f)), new Color(0, 0, 139) * .75f);
            // Shifts from red at zero HP to lime at full: 50 of 100 HP gives the colour halfway
            // between them.
            Color color = Color.Lerp(Color.Red, Color.Lime, (float)GameState.PlayerHP / GameState.MaxHP);

            GraphicsHelper.DrawString(spriteBatch, GameState.PlayerHP.ToString(), new Vector2(GameState.TitleSafeArea.Location.X, GameState.TitleSafeArea.Location.Y), color, .7f, true);
            // The bar starts after the width of "XXX" at the HP number's scale, which leaves room
            // for a three-digit value.
            spriteBatch.Draw(hpBackground, new Rectangle(GameState.TitleSafeArea.X + (int)(GraphicsHelper.MeasureString("XXX", .7f).Width), GameState.TitleSafeArea.Y + 15, hpBackground.Width, hpBackground.Height), Color.LightCyan);

            // The destination and source rectangles are both scaled by the HP fraction, so the bar
            // is cropped rather than squashed. With a 200 px background and 3/4 HP, the left 150
            // px of the bar texture is drawn.
            spriteBatch.Draw(hpBar, new Rectangle(GameState.TitleSafeArea.X + (int)(GraphicsHelper.MeasureString("XXX", .7f).Width), GameState.TitleSafeArea.Y + 15, (int)(hpBackground.Width * ((float)GameState.PlayerHP / GameState.MaxHP)), hpBackground.Height),
                new Rectangle(0, 0, (int)(hpBackground.Width * ((float)GameState.PlayerHP / GameState.MaxHP)), hpBackground.Height), color);

            GraphicsHelper.DrawString(spriteBatch, "Lives: " + GameState.Lives.ToString(), new Vector2(GameState.TitleSafeArea.X, GameState.TitleSafeArea.Y + GraphicsHelper.MeasureString("", .7f).Height*1.1f), Color.LightCyan, 0.2f, true);
            GraphicsHelper.DrawString(spriteBatch, "Points: " + GameState.Points.ToString(), new Vector2(GameState.TitleSafeArea.X + GraphicsHelper.MeasureString("XXX", .7f).Width*1.25f, GameState.TitleSafeArea.Y + hpBar.Height+20), Color.LightCyan, 0.3f, true);

            // Minutes and Seconds are the TimeSpan components, formatted to two digits: 95 s shows
            // as "01:35".
            String remainingTime = "Time: " + level.TimeRemaining.Minutes.ToString("00") + ":" + level.TimeRemaining.Seconds.ToString("00");

            // At 30 s or less, before the exit is reached, the timer turns orange on odd whole
            // seconds: 25.4 s is orange and 24.8 s is cyan, so it flashes once per second.
            Color timeColor = (level.TimeRemaining <= WarningTime && !level.ReachedExit && (int)level.TimeRemaining.TotalSeconds % 2 != 0) ? Color.Orange : Color.LightCyan;
            GraphicsHelper.DrawString(spriteBatch, remainingTime, new Vector2(GameState.TitleSafeArea.X + GraphicsHelper.MeasureString("XXX", .7f).Width*3.3f, GameState.TitleSafeArea.Y + hpBar.Height + 20), timeColor, 0.3f, true);

            // The selected special weapon gets an orange icon and a cyan count, and the others are
            // grey. Each icon starts 1.5 of the previous icon's width after it, beginning 1.4
            // HP-bar widths from the left edge.
            Color primaryColor = ((GameState.CurrentSpecialWeapon == (int)GameState.SpecialWeaponTypes.Missile)?Color.Orange : Color.DarkGray);
            Color numberColor = ((GameState.CurrentSpecialWeapon == (int)GameState.SpecialWeaponTypes.Missile) ? Color.LightCyan : Color.DarkGray);

            float hudOffset = GameState.TitleSafeArea.Left + hpBar.Width*1.4f;

            spriteBatch.Draw(hudMissiles, new Vector2(hudOffset, GameState.TitleSafeArea.Y), primaryColor);
            GraphicsHelper.DrawString(spriteBatch, GameState.Missiles.ToString(), new Vector2((float)hudOffset + 1 * hudMissiles.Width / 3f, GameState.TitleSafeArea.Y), numberColor, 0.8f);

            hudOffset += (float)(1.5 * hudMissiles.Width);
            primaryColor = ((GameState.CurrentSpecialWeapon == (int)GameState.SpecialWeaponTypes.Bomb) ? Color.Orange : Color.DarkGray);
            numberColor = ((GameState.CurrentSpecialWeapon == (int)GameState.SpecialWeaponTypes.Bomb) ? Color.LightCyan : Color.DarkGray);

            spriteBatch.Draw(hudBombs, new Vector2(hudOffset, GameState.TitleSafeArea.Y), primaryColor);
            GraphicsHelper.DrawString(spriteBatch, GameState.Bombs.ToString(), new Vector2(hudOffset + 1 * hudBombs.Width / 3f, GameState.TitleSafeArea.Y), numberColor, 0.8f);

            hudOffset += (float)(1.5 * hudBombs.Width);
            primaryColor = ((GameState.CurrentSpecialWeapon == (int)GameState.SpecialWeaponTypes.Boost) ? Color.Orange : Color.DarkGray);
            numberColor = ((GameState.CurrentSpecialWeapon == (int)GameState.SpecialWeaponTypes.Boost) ? Color.LightCyan : Color.DarkGray);

            spriteBatch.Draw(hudBoosts, new Vector2(hudOffset, GameState.TitleSafeArea.Y), primaryColor);
            GraphicsHelper.DrawString(spriteBatch, GameState.Boosts.ToString(), new Vector2(hudOffset + 1 * hudBoosts.Width / 3f, GameState.TitleSafeArea.Y), numberColor, 0.8f);


            // The boss bar uses the same cropping as the HP bar, placed 1.1 bar widths in from the
            // right edge, with a colour that runs from red to orange as the boss loses health.
            if (level != null && level.Player != null && level.ShowBossMeter)
            {
                
                Color bossHpColor = Color.Lerp(Color.Red, Color.Orange, (float)level.BossHP / level.MaxBossHP);
                GraphicsHelper.DrawString(spriteBatch, "Boss HP", new Vector2(GameState.TitleSafeArea.Center.X - 200, GameState.TitleSafeArea.Y + 85), Color.LightCyan, 0.3f, true);
                spriteBatch.Draw(hpBackground, new Rectangle((int)(GameState.TitleSafeArea.Right - hpBackground.Width * 1.1f), GameState.TitleSafeArea.Y + 85, hpBackground.Width, hpBackground.Height), Color.DarkMagenta);
                spriteBatch.Draw(hpBar, new Rectangle((int)(GameState.TitleSafeArea.Right - hpBackground.Width * 1.1f), GameState.TitleSafeArea.Y + 85, (int)(hpBackground.Width * ((float)level.BossHP / level.MaxBossHP)), hpBackground.Height),
                new Rectangle(0, 0, (int)(hpBackground.Width * ((float)level.BossHP / level.MaxBossHP)), hpBackground.Height), bossHpColor);
               
            }

            // A NullReferenceException anywhere in the end-of-level logic below is caught and the
            // rest of it is skipped for that frame.
            try
            {
                if (level.ReachedExit)
                {
                    if (fadeColor != Color.Black)
                    {
                        // Alpha rises by 3 per frame and is clamped to 255 before the byte cast,
                        // so it stops at fully opaque.
                        fadeColor.A = (byte)MathHelper.Clamp(fadeColor.A + 3, 0, 255);
                    }
                    spriteBatch.Draw(GraphicsHelper.Primitive, new Rectangle(0, 0, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), fadeColor);

                    // Index 16 is the last level. If arcade mode was not already available, an
                    // unlock line is shown at the centre and the completion line moves up to 100
                    // px below the top. Otherwise the completion line itself is centred.
                    if (GameState.CurrentLevelIndex == 16)
                    {
                        int bottom = GameState.TitleSafeArea.Center.Y - (int)(GraphicsHelper.MeasureString("", 1f).Height / 2f);
                        if (!GameState.ArcadeAvailable)
                        {

                            bottom = GameState.TitleSafeArea.Top + 100;
                            GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString("Arcade Mode Unlocked!"), new Rectangle(GameState.TitleSafeArea.Left, GameState.TitleSafeArea.Center.Y - (int)(GraphicsHelper.MeasureString("", .6f).Height / 2f), GameState.TitleSafeArea.Width, GraphicsHelper.MeasureString("", 1f).Height), Color.LightCyan, 0.6f, true, GraphicsHelper.Justification.Center);
                        }
                        GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString("Game Complete!"), new Rectangle(GameState.TitleSafeArea.Left, bottom, GameState.TitleSafeArea.Width, GraphicsHelper.MeasureString("", 1f).Height), Color.LightCyan, 1f, true, GraphicsHelper.Justification.Center);
                    }
                    else
                    {
                        GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString("Stage Complete!"), new Rectangle(GameState.TitleSafeArea.Left, GameState.TitleSafeArea.Center.Y - (int)(GraphicsHelper.MeasureString("", 1f).Height*.5f), GameState.TitleSafeArea.Width, GraphicsHelper.MeasureString("", 1f).Height), Color.LightCyan, 1f, true, GraphicsHelper.Justification.Center);
                    }

                    // Prompts for the continue button, which HandleInput acts on once the timer is
                    // zero.
                    spriteBatch.Draw(GraphicsHelper.AButton, new Vector2(GameState.TitleSafeArea.Center.X - GraphicsHelper.AButton.Width / 2f, GameState.TitleSafeArea.Center.Y + 100 + 1.2f * GraphicsHelper.MeasureString("", .6f).Height), Color.White);
                    GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString("Continue"), new Rectangle(GameState.TitleSafeArea.Left, GameState.TitleSafeArea.Center.Y + 100, GameState.TitleSafeArea.Width, GraphicsHelper.MeasureString("", .6f).Height), Color.White, .6f, true, GraphicsHelper.Justification.Center);
                }
                else if (!level.Player.IsAlive)
                {

                    // A death with lives left: the death song starts only on the first fade frame,
                    // while the colour is still fully transparent. When the fade reaches black,
                    // the level is rebuilt, a tenth of the points is removed, and LevelLoading
                    // shows the death message.
                    if (GameState.Lives > 0)
                    {
                        if (fadeColor == Color.Transparent)
                        {
                            MediaPlayer.Stop();
                            MediaPlayer.IsRepeating = false;
                            MediaPlayer.Play(SoundHelper.DeathSong);
                        }
                        if (fadeColor != Color.Black)
                        {
                            fadeColor.A = (byte)MathHelper.Clamp(fadeColor.A + 3, 0, 255);
                        }
                        else
                        {
                            ReloadCurrentLevel();
                            // The deduction is truncated to an int: 255 points lose 25, leaving
                            // 230.
                            GameState.Points -= (int)(GameState.Points * .1);
                            GameState.CurrentScreen = GameState.Screens.LevelLoading;
                        }
                        spriteBatch.Draw(GraphicsHelper.Primitive, new Rectangle(0, 0, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), fadeColor);

                        GraphicsHelper.DrawInfoDialogue(gameTime, spriteBatch, GraphicsHelper.GetTextureString(deathString), "Try Again", 0.4f, false);

                    }
                    else
                    {
                        // No lives left: on the first fade frame the game-over song plays. At
                        // black the level is rebuilt, lives are set back to 5, the store is
                        // reloaded from the saved purchase list with false as its second argument,
                        // and the GameOver screen opens.
                        if (fadeColor == Color.Transparent)
                        {
                            MediaPlayer.Stop();
                            MediaPlayer.IsRepeating = false;
                            MediaPlayer.Play(SoundHelper.GameOverSong);
                        }
                        if (fadeColor != Color.Black)
                        {
                            fadeColor.A = (byte)MathHelper.Clamp(fadeColor.A + 3, 0, 255);
                        }
                        else
                        {
                            ReloadCurrentLevel();
                            GameState.Lives = 5;
                            store.Load(GameState.UpgradesPurchased, false);
                            GameState.CurrentScreen = GameState.Screens.GameOver;
                        }
                        spriteBatch.Draw(GraphicsHelper.Primitive, new Rectangle(0, 0, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), fadeColor);

                        GraphicsHelper.DrawInfoDialogue(gameTime, spriteBatch, GraphicsHelper.GetTextureString("Game over, man! Game over!"), "Return to Menu", 0.4f, false);
                    }

                }
                else if (level.TimeRemaining == TimeSpan.Zero)
                {
                    // Once time hits zero without a finish, the message changes and damage equal
                    // to MaxHP is applied. When the player is no longer alive, the death branch
                    // above handles the fade and retry with this message.
                    deathString = "Time's up. You're dead. Fly faster!";
                    level.Player.InflictAttackDamage(GameState.MaxHP);
                }

            }
            catch (NullReferenceException)
            {

            }
        }

        /// <summary>
        /// Drawn inside the Game screen's overlay batch while paused. It lays down a grey veil and
        /// a panel starting at 28% of the height, the pause menu on the left, the player's stats
        /// and ship image on the right, and on top of those any open exit confirmation or the
        /// controls panel.
        /// </summary>
        private void DrawPauseOverlay(SpriteBatch spriteBatch)
        {
            int top = (int)(spriteBatch.GraphicsDevice.Viewport.Height * .28f);

            spriteBatch.Draw(GraphicsHelper.Primitive, new Rectangle(0, 0, spriteBatch.GraphicsDevice.Viewport.Width, spriteBatch.GraphicsDevice.Viewport.Height), new Color(192, 192, 192) * .75f);
            spriteBatch.Draw(GraphicsHelper.Dialogue, new Rectangle(GameState.TitleSafeArea.Left, top, GameState.TitleSafeArea.Width, (int)(GameState.TitleSafeArea.Bottom - spriteBatch.GraphicsDevice.Viewport.Height * .3f)), new Color(192, 192, 192, 255));

            GraphicsHelper.DrawString(spriteBatch, "Game Paused", new Vector2(GameState.TitleSafeArea.Center.X - GraphicsHelper.MeasureString("Game Paused", .6f).Width / 2, top + 50), Color.DarkBlue, .55f, true);

            GraphicsHelper.DrawString(spriteBatch, "Options", new Vector2(GameState.TitleSafeArea.Left + 90, GameState.TitleSafeArea.Center.Y - GraphicsHelper.MeasureString("", .45f).Height), Color.DarkBlue, .45f);

            spriteBatch.Draw(menuBackground, new Rectangle(GameState.TitleSafeArea.Left + 50, GameState.TitleSafeArea.Center.Y - 10, 350, 255), new Color(0,0,0,128));
            pauseMenu.Draw(spriteBatch);

            // Each stat line moves yPosition down one text height inside its own call; the extra
            // half-height steps put gaps between the speed, weapon and defence groups.
            int yPosition = top + 90, height = (int)(GraphicsHelper.MeasureString("", .25f).Height*1.2f);

            GraphicsHelper.DrawString(spriteBatch, "Max Speed: " + GameState.MaxSpeed.ToString(), new Vector2(GameState.TitleSafeArea.Left + 400, yPosition += height), Color.Black, 0.25f, true);
            yPosition += height / 2;
            GraphicsHelper.DrawString(spriteBatch, "Attack Bonus: +" + GameState.AttackPower.ToString(), new Vector2(GameState.TitleSafeArea.Left + 400, yPosition += height), Color.Black, 0.25f, true);
            GraphicsHelper.DrawString(spriteBatch, "Number of Guns: " + GameState.NumberOfGuns.ToString(), new Vector2(GameState.TitleSafeArea.Left + 400, yPosition += height), Color.Black, 0.25f, true);
            GraphicsHelper.DrawString(spriteBatch, "Gun Recharge: " + GameState.FiringDelay.ToString(), new Vector2(GameState.TitleSafeArea.Left + 400, yPosition += height), Color.Black, 0.25f, true);

            // The beam recharge line, and the X-button row in the controls panel, appear only when
            // beam weapons are owned.
            if (GameState.HasBeamWeapons)
                GraphicsHelper.DrawString(spriteBatch, "Beam Recharge: " + GameState.BeamFiringDelay.ToString() + " s", new Vector2(GameState.TitleSafeArea.Left + 400, yPosition += height), Color.Black, 0.25f, true);

            yPosition += height / 2;
            GraphicsHelper.DrawString(spriteBatch, "Shields: " + GameState.Shields.ToString() + " hp", new Vector2(GameState.TitleSafeArea.Left + 400, yPosition += height), Color.Black, 0.25f, true);
            GraphicsHelper.DrawString(spriteBatch, "Defense Bonus: +" + GameState.AttackDefense.ToString(), new Vector2(GameState.TitleSafeArea.Left + 400, yPosition += height), Color.Black, 0.25f, true);
            GraphicsHelper.DrawString(spriteBatch, "Collision Def.: +" + GameState.CollisionDefense.ToString(), new Vector2(GameState.TitleSafeArea.Left + 400, yPosition += height), Color.Black, 0.25f, true);

            yPosition += height;
            // A square frame whose side is 0.8 times the space from 100 px below the panel top to
            // the safe bottom. The player image inside it is inset 15 px on each side, so it is 30
            // px smaller.
            spriteBatch.Draw(GraphicsHelper.Border, new Rectangle(GameState.TitleSafeArea.Right - (GameState.TitleSafeArea.Bottom - (top + 100)), top + 115, (int)(.8f * ((GameState.TitleSafeArea.Bottom - (top + 100)))), (int)(.8f * ((GameState.TitleSafeArea.Bottom - (top + 100))))), Color.Black);
            spriteBatch.Draw(GameState.PlayerImage, new Rectangle(GameState.TitleSafeArea.Right - (GameState.TitleSafeArea.Bottom - (top + 100)) + 15, top + 130, (int)(.8f * ((GameState.TitleSafeArea.Bottom - (top + 100)))) - 30, (int)(.8f * ((GameState.TitleSafeArea.Bottom - (top + 100)))) - 30), Color.White);

            // Only one dialog is drawn: exit-to-menu takes precedence here, then exit-game, then
            // the controls panel.
            if (level.ConfirmExitToMenu)
            {
                GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("Are you sure you want to quit to the main menu? You'll lose any progress since your last save."), "Exit", "Cancel", .25f);
            }
            else if(level.ConfirmExitGame)
            {
                GraphicsHelper.DrawYesNoDialogue(spriteBatch, GraphicsHelper.GetTextureString("Are you sure you want to exit the game? You'll lose any progress since your last save."), "Exit", "Cancel", .25f);
            }
            else if (level.ShowControls)
            {
                // The panel is 40 px taller when the beam row is present. Rows begin 40 px below
                // START_Y and each later row is 34 px lower.
                spriteBatch.Draw(GraphicsHelper.Dialogue, new Rectangle(GameState.TitleSafeArea.Center.X - 300, GameState.TitleSafeArea.Center.Y - 100, 600, GameState.HasBeamWeapons?340:300), Color.White);
                GraphicsHelper.DrawString(spriteBatch, "Controls", new Vector2(GameState.TitleSafeArea.Center.X - GraphicsHelper.MeasureString("Controls", .45f).Width / 2, GameState.TitleSafeArea.Center.Y - 70), Color.DarkBlue, 0.45f, true);
                int START_X = GameState.TitleSafeArea.Center.X - 250;
                int START_Y = GameState.TitleSafeArea.Center.Y - 50;

                spriteBatch.Draw(GraphicsHelper.AButton, new Rectangle(START_X, START_Y += 40, 32, 32), Color.White);
                GraphicsHelper.DrawString(spriteBatch, "Fire Main", new Vector2(START_X + 40, START_Y), Color.Black, 0.25f, true);

                spriteBatch.Draw(GraphicsHelper.RBButton, new Rectangle(START_X, START_Y += 34, 32, 32), Color.White);
                GraphicsHelper.DrawString(spriteBatch, "Switch Special", new Vector2(START_X + 40, START_Y), Color.Black, 0.25f, true);

                spriteBatch.Draw(GraphicsHelper.BButton, new Rectangle(START_X, START_Y += 34, 32, 32), Color.White);
                GraphicsHelper.DrawString(spriteBatch, "Fire Special", new Vector2(START_X + 40, START_Y), Color.Black, 0.25f, true);

                if (GameState.HasBeamWeapons)
                {
                    spriteBatch.Draw(GraphicsHelper.XButton, new Rectangle(START_X, START_Y += 34, 32, 32), Color.White);
                    GraphicsHelper.DrawString(spriteBatch, "Fire Beam", new Vector2(START_X + 40, START_Y), Color.Black, 0.25f, true);
                }

                spriteBatch.Draw(GraphicsHelper.Joystick, new Rectangle(START_X, START_Y += 34, 32, 32), Color.White);
                GraphicsHelper.DrawString(spriteBatch, "Move", new Vector2(START_X + 40, START_Y), Color.Black, 0.25f, true);

                spriteBatch.Draw(GraphicsHelper.YButton, new Rectangle(START_X, START_Y += 34, 32, 32), Color.White);
                GraphicsHelper.DrawString(spriteBatch, "Take Notes (Point Boost)", new Vector2(START_X + 40, START_Y), Color.Black, 0.25f, true);
            }
        }
        #endregion

        /// <summary>
        /// Threshold below which DrawHud flashes the timer orange, until the exit is reached.
        /// </summary>
        private static readonly TimeSpan WarningTime = TimeSpan.FromSeconds(30);
    }
}
