/*
 * Runs a pause menu of four options that the player steps through with the left stick, the D-pad,
 * or the arrow and W/S keys, wrapping at both ends. GetInput turns held input into single steps
 * with a repeat delay, and rebinds the InputHelper trigger and A-button callbacks to jump to the
 * last or first option or to run the selected one. Update applies a pending step and plays the
 * move sound. DrawMenu shows a five-row window centred on the selection; rows wrap so that
 * neighbours of the first and last options come from the other end, and text gets smaller and
 * fainter away from the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BorderWars.Menus
{
    class PauseMenu
    {
        List<MenuOption> menuOptions;
        Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Seconds a held direction must accumulate before it steps again. The first frame of a
        /// press steps at once.
        /// </summary>
        private float maxInputDelay = 0.3f;
        bool paused;
        /// <summary>
        /// Selected option. Update's wrap-around keeps it within 0 to Count - 1, and the trigger
        /// callbacks set it directly.
        /// </summary>
        int index;
        bool movingDown;
        bool movingUp;
        /// <summary>
        /// Time a direction has been held since its last step. Zero means the next held frame
        /// steps.
        /// </summary>
        float upDelay, downDelay;

        public PauseMenu(BorderWars game, Vector2 position)
        {
            this.position = position;
            this.LoadContent(game);
        }

        public void LoadContent(BorderWars game)
        {
            // Options are shown and selected in list order. DrawMenu's wrap cases index Count - 2
            // and 1, so the list needs at least two entries.
            menuOptions = new List<MenuOption>();
            menuOptions.Add(new ViewcontrolsMenuOption());
            menuOptions.Add(new QuittomenuMenuOption());
            menuOptions.Add(new ExitgameMenuOption());
            menuOptions.Add(new ReturntogameMenuOption(game));
        }

        public void Update(GameTime gameTime)
        {   
            this.GetInput(gameTime);
            if (movingDown)
            {
                index += 1;
                // Stepping past the last option wraps to the first: with four options, 3 becomes
                // 0.
                if (index == menuOptions.Count)
                    index = 0;
                SoundHelper.MenuMove.Play();
                movingDown = false;
            }
            else if(movingUp)
            {
                index -= 1;
                // Stepping above the first option wraps to the last: with four options, 0 becomes
                // 3.
                if (index == -1)
                    index = menuOptions.Count - 1;
                SoundHelper.MenuMove.Play();
                movingUp = false;
            }
            
            
        }

        void GetInput(GameTime gameTime)
        {
            GamePadState newGamepadState = GamePad.GetState(GameState.ActiveController);
            KeyboardState kbState = Keyboard.GetState();

            // Up counts when the stick Y is above 0.5, or when D-pad up, the Up key or W is down.
            if (newGamepadState.ThumbSticks.Left.Y > 0.5f || newGamepadState.IsButtonDown(Buttons.DPadUp) || kbState.IsKeyDown(Keys.Up) || kbState.IsKeyDown(Keys.W))
            {
                // A zero delay marks a fresh press, so the menu steps now and starts timing. While
                // up stays held, time accumulates until it reaches 0.3, then resets to zero so the
                // next frame steps again. At 60 frames per second that is roughly one step every
                // 19 frames.
                if (upDelay == 0f)
                {
                    movingUp = true;
                    upDelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    movingUp = false;
                    upDelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (upDelay >= maxInputDelay)
                        upDelay = 0f;
                }
            }
            else if (newGamepadState.ThumbSticks.Left.Y < 0.5f || newGamepadState.IsButtonUp(Buttons.DPadUp) || kbState.IsKeyUp(Keys.Up) || kbState.IsKeyUp(Keys.W))
            {
                movingUp = false;
                upDelay = 0f;
            }

            // Down mirrors up, with a stick threshold of -0.5 and the Down and S keys.
            if (newGamepadState.ThumbSticks.Left.Y < -0.5f || newGamepadState.IsButtonDown(Buttons.DPadDown) || kbState.IsKeyDown(Keys.Down) || kbState.IsKeyDown(Keys.S))
            {
                if (downDelay == 0f)
                {
                    movingDown = true;
                    downDelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    movingDown = false;
                    downDelay += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    if (downDelay >= maxInputDelay)
                        downDelay = 0f;
                }
            }
            else if (newGamepadState.ThumbSticks.Left.Y > -0.5f || newGamepadState.IsButtonUp(Buttons.DPadDown) || kbState.IsKeyUp(Keys.Down) || kbState.IsKeyUp(Keys.S))
            {
                movingDown = false;
                downDelay = 0f;
            }

            // The callbacks are reassigned on every GetInput call and capture this menu's index
            // and options.
            InputHelper.OnRightTriggerPressed = delegate()
            {
                index = menuOptions.Count - 1;
            };

            InputHelper.OnLeftTriggerPressed = delegate()
            {
                index = 0;
            };

            // The index is read when the button fires, not when the callback is assigned, so it
            // runs whichever option is selected at that moment.
            InputHelper.OnAButtonPressed = delegate()
            {
                SoundHelper.MenuSelect.Play();
                menuOptions[index].DoAction();
            };
            
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            DrawMenu(spriteBatch);
        }
         
        private void DrawMenu(SpriteBatch spriteBatch)
        {
            float xPos = this.position.X;
            float yPos = this.position.Y;
            
            Color textColor = Color.Black;
            // i runs from index - 2 to index + 2, clamped to -2 through Count + 1 so the wrap
            // cases below cover every out-of-range value. With four options and index 0, i goes
            // from -2 to 2 and shows options 2, 3, 0, 1, 2. With index 3, i goes from 1 to 5 and
            // shows 1, 2, 3, 0, 1.
            for (int i = (int)MathHelper.Clamp(this.index - 2, -2, this.menuOptions.Count); i <= (int)MathHelper.Clamp(this.index + 2, 0, this.menuOptions.Count + 1); ++i)
            {
                // A distance of 0 gives scale 0.4, distance 1 gives 0.32, and distance 2 gives
                // 0.24.
                float scale = (int)Math.Abs(this.index - i);

                //the lessening of the size increases as the distance from the selected condition increases.
                scale = 0.4f - (scale * 0.08f);

                //the color fades between light cyan to transparent blue when the distance between the nodes and the selected condition increases.
                textColor = Color.Lerp(Color.LightCyan, new Color(0, 0, 255) * 0.25f, Math.Abs(this.index - i) / 2.0f);

                MenuOption currentValue;
                if (i == -2)
                    currentValue = this.menuOptions[this.menuOptions.Count - 2]; //this selects the second to last condition.
                else if (i == -1)
                    currentValue = this.menuOptions[this.menuOptions.Count - 1]; //the last value goes one above the last node. this selects the last condition.
                else if (i == this.menuOptions.Count)
                    currentValue = this.menuOptions[0]; //the condition node goes below the last node, so it displays the first condition.
                else if (i == this.menuOptions.Count + 1)
                    currentValue = this.menuOptions[1]; //the second condition node goes below the last node, so it displays the second condition.
                else
                    currentValue = this.menuOptions[i];
                
                // The selected row ignores the faded colour computed above.
                if (i == this.index)
                {
                    //make selected condition bright cyan.
                    textColor = new Color(0f, 1f, 1f);
                    float extraHeight = (GraphicsHelper.MeasureString(currentValue.Name, scale)).Height;
                    GraphicsHelper.DrawTextureString(spriteBatch, currentValue.DisplayName, new Vector2(xPos, yPos), textColor, scale, true);
                    // Each row moves Y down by 1.2 times its measured height, so smaller rows sit
                    // closer together.
                    yPos += 1.2f * extraHeight;
                }
                else
                {
                    GraphicsHelper.DrawTextureString(spriteBatch, currentValue.DisplayName, new Vector2(xPos, yPos), textColor, scale, true);
                    yPos += 1.2f * (GraphicsHelper.MeasureString(currentValue.Name, scale)).Height;
                }
            }
        }

        
    }
}
