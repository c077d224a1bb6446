/*
 * Drives the title-screen menu for up to four gamepads at once. Update first calls GetInput, which
 * turns each pad's stick, D-pad and A button into per-pad move flags or an immediate selection.
 * Update then applies and clears those flags, so the shared index wraps through the option list.
 * Pressing A on any pad makes that pad the active controller and runs the option's action unless
 * it is locked. DrawMenu shows a five-row window around the selected option, wrapping past both
 * ends of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BorderWars.Menus
{
    class StartMenu
    {
        /// <summary>
        /// Seconds a held direction waits between repeated moves.
        /// </summary>
        const float maxInputDelay = 0.3f;

        private List<MenuOption> menuOptions;
        private Vector2 position;
        private int index;
        /// <summary>
        /// Per-pad arrays indexed by PlayerIndex value 0 to 3. They hold move flags set in GetInput
        /// and consumed in Update, an A-held latch, and repeat timers.
        /// </summary>
        private bool[] movingDown;
        private bool[] movingUp;
        private bool[] playerPressed;
        private float[] upDelay;
        private float[] downDelay;

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public StartMenu()
        {
            movingUp = new bool[4];
            movingDown = new bool[4];
            playerPressed = new bool[4];
            upDelay = new float[4];
            downDelay = new float[4];
            LoadContent();
        }

        public void LoadContent()
        {
            // List order is the on-screen order and the meaning of index; the wrapping in DrawMenu
            // needs at least two options.
            menuOptions = new List<MenuOption>();
            menuOptions.Add(new NewgameMenuOption());
            menuOptions.Add(new ContinueMenuOption());
            menuOptions.Add(new ArcadeMenuOption());
            menuOptions.Add(new CreditsMenuOption());
            menuOptions.Add(new MainexitgameMenuOption());
        }

        public void Update(GameTime gameTime)
        {
            GetInput(gameTime);

            for (int i = 0; i < 4; i++)
            {
                // Example with five options: index 4 moving down becomes 5 and wraps to 0, and
                // index 0 moving up wraps to 4. Each pad that moved this frame steps once, so two
                // pads pushing down together move two places.
                if (movingDown[i])
                {
                    index++;
                    if (index == menuOptions.Count) index = 0;
                    SoundHelper.MenuMove.Play();
                    movingDown[i] = false;
                }
                else if (movingUp[i])
                {
                    index--;
                    if (index == -1) index = menuOptions.Count - 1;
                    SoundHelper.MenuMove.Play();
                    movingUp[i] = false;
                }
            }
        }

        private void GetInput(GameTime gameTime)
        {
            GamePadState[] padState = new GamePadState[4];
            padState[0] = GamePad.GetState(PlayerIndex.One);
            padState[1] = GamePad.GetState(PlayerIndex.Two);
            padState[2] = GamePad.GetState(PlayerIndex.Three);
            padState[3] = GamePad.GetState(PlayerIndex.Four);

            for (int i = 0; i < 4; i++)
            {
                if (padState[i].ThumbSticks.Left.Y > .5f || padState[i].IsButtonDown(Buttons.DPadUp))
                {
                    // Auto-repeat: a zero timer means a new push, so the menu moves once and
                    // timing starts. While the direction is held, frames add up until the timer
                    // reaches maxInputDelay and drops to zero, and the next frame moves again.
                    // That is roughly one move per third of a second.
                    if (upDelay[i] == 0)
                    {
                        movingUp[i] = true;
                        upDelay[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    else
                    {
                        movingUp[i] = false;
                        upDelay[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (upDelay[i] >= maxInputDelay)
                            upDelay[i] = 0;
                    }
                }
                else if (padState[i].ThumbSticks.Left.Y < .5f || padState[i].IsButtonUp(Buttons.DPadUp))
                {
                    movingUp[i] = false;
                    upDelay[i] = 0;
                }
                // Same repeat logic for down, with the stick threshold at -0.5.
                if (padState[i].ThumbSticks.Left.Y < -.5f || padState[i].IsButtonDown(Buttons.DPadDown))
                {
                    if (downDelay[i] == 0)
                    {
                        movingDown[i] = true;
                        downDelay[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    else
                    {
                        movingDown[i] = false;
                        downDelay[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if (downDelay[i] >= maxInputDelay)
                            downDelay[i] = 0;
                    }
                }
                else if (padState[i].ThumbSticks.Left.Y > -.5f || padState[i].IsButtonUp(Buttons.DPadDown))
                {
                    movingDown[i] = false;
                    downDelay[i] = 0;
                }


                // playerPressed latches per pad so holding A selects once; it clears only after A
                // is released.
                if (padState[i].IsButtonDown(Buttons.A) && !playerPressed[i])
                {
                    playerPressed[i] = true;
                    // Later InputHelper polling follows whichever pad confirmed here.
                    GameState.ActiveController = (PlayerIndex) i;

                    // Arcade needs GameState.ArcadeAvailable and Continue is refused in trial
                    // mode. Any other option plays the select sound and runs DoAction, whose
                    // result is ignored.
                    if (!(menuOptions[index] is ArcadeMenuOption) || (GameState.ArcadeAvailable))
                    {
                        if (!Guide.IsTrialMode || (!(menuOptions[index] is ContinueMenuOption)))
                        {
                            SoundHelper.MenuSelect.Play();
                            menuOptions[index].DoAction();
                        }
                        else SoundHelper.MenuFail.Play(); 
                    }
                    else if (!StorageHelper.HasStorageDevice && menuOptions[index] is ArcadeMenuOption)
                    {
                        // Locked Arcade with no storage device: besides the fail sound, this
                        // switches to the LoadCompletion screen.
                        SoundHelper.MenuFail.Play();
                        GameState.CurrentScreen = GameState.Screens.LoadCompletion;
                    }
                    else
                    {
                        // Locked Arcade while a storage device exists only plays the fail sound.
                        SoundHelper.MenuFail.Play();
                    }
                }
                else if (padState[i].IsButtonUp(Buttons.A) && playerPressed[i])
                {
                    playerPressed[i] = false;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            DrawMenu(spriteBatch);
        }

        private void DrawMenu(SpriteBatch spriteBatch)
        {
            float xPosition = position.X;
            float yPosition = position.Y;

            // Math.Min and Math.Max just yield index-2 and index+2, so five rows are drawn from
            // Position downward with the selected option third.
            for (int i = Math.Min(index - 2, index + 2); i <= Math.Max(index - 2, index + 2); i++) //the index is always inside the range, draw options around it
            {
                float textScale;
                // Distance 0, 1 and 2 from the selection gives scale 0.5, 0.42 and 0.34 and green
                // 0.8, 0.55 and 0.3, so outer rows are smaller and bluer. The selected row's
                // colour is replaced below.
                textScale = .5f - Math.Abs(index - i)*.08f;
                Color color = new Color(0, .8f - (float) (Math.Abs(index - i))/4f, 1);

                MenuOption menuItem;
                // Maps out-of-range rows to wrapped options: with five options and index 0, rows
                // -2 and -1 show options 3 and 4. Only a reach of two is handled, matching the
                // loop bounds.
                if (i == -2) menuItem = menuOptions[menuOptions.Count - 2];
                else if (i == -1) menuItem = menuOptions[menuOptions.Count - 1];
                else if (i == menuOptions.Count) menuItem = menuOptions[0];
                else if (i == menuOptions.Count + 1) menuItem = menuOptions[1];
                else menuItem = menuOptions[i];


                if (i == index)
                {
                    // A locked selection is drawn gray with a lock icon and a dialogue box to its
                    // left holding a red notice.
                    if (menuItem is ArcadeMenuOption && !GameState.ArcadeAvailable)
                    {
                        color = Color.Gray;
                        spriteBatch.Draw(GraphicsHelper.Lock, new Rectangle((int)xPosition - 50, (int)yPosition, 40, 40), Color.White);
                        spriteBatch.Draw(GraphicsHelper.Dialogue, new Rectangle((int)xPosition - 340, (int)yPosition - 30, 295, 130), Color.White);
                        GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString("Unlocked On Completion"), new Rectangle((int)xPosition - 400, (int)yPosition, 300, 100), Color.DarkRed, 0.3f, true, GraphicsHelper.Justification.Right);
                    }
                    else if (menuItem is ContinueMenuOption && Guide.IsTrialMode)
                    {
                        color = Color.Gray;
                        spriteBatch.Draw(GraphicsHelper.Lock, new Rectangle((int)xPosition - 50, (int)yPosition, 40, 40), Color.White);
                        spriteBatch.Draw(GraphicsHelper.Dialogue, new Rectangle((int)xPosition - 435, (int)yPosition - 30, 370, 100), Color.White);
                        GraphicsHelper.DrawTextureString(spriteBatch, GraphicsHelper.GetTextureString("Full Version Only"), new Rectangle((int)xPosition - 400, (int)yPosition, 300, 100), Color.DarkRed, 0.3f, true, GraphicsHelper.Justification.Right);
                    }
                    else
                    {
                        color = new Color(0f, 1f, 1f);
                    }


                    // Row height is measured from Name while the text drawn is DisplayName; each
                    // row is spaced 1.2 times that height.
                    float currentHeight = GraphicsHelper.MeasureString(menuItem.Name, textScale).Height;

                    GraphicsHelper.DrawTextureString(spriteBatch, menuItem.DisplayName, new Vector2(xPosition, yPosition), color, textScale, true);
                    yPosition += 1.2f * currentHeight;
                }
                else
                {
                    GraphicsHelper.DrawTextureString(spriteBatch, menuItem.DisplayName, new Vector2(xPosition, yPosition), color, textScale, true);
                    yPosition += 1.2f * GraphicsHelper.MeasureString(menuItem.Name, textScale).Height;
                }
            }
        }
    }
}
