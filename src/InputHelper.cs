/*
 * Turns polled gamepad state into per-button callbacks and drives timed controller rumble. Every
 * Update call polls the pad chosen in GameState.ActiveController and runs the same edge-detection
 * routine for ten buttons. Each button has its own static flags and three public handler slots:
 * Down on press, Up on release, and Pressed on release after an accepted press. Game code assigns
 * handlers directly to those static fields, and Reset clears them all. Vibrate only stores motor
 * strengths and a duration, which Update applies and counts down, so Update must run every frame
 * for both input and rumble to work.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BorderWars
{
    public class InputHelper
    {
        /// <summary>
        /// When true, the next release of A is swallowed without firing Up or Pressed. It is set
        /// when OnAButtonPressed is reassigned, so a press begun under the old handler cannot
        /// trigger the new one.
        /// </summary>
        static bool aButtonReset = false;
        /// <summary>
        /// True from an accepted press until its release; Pressed only fires if this is still set
        /// on release.
        /// </summary>
        static bool aButtonPressing = false;
        /// <summary>
        /// Whether the routine treats A as held. It is also forced true on a handler change so that
        /// the following release reaches the reset branch.
        /// </summary>
        static bool aButtonDown = false;
        /// <summary>
        /// Assigning replaces any existing handler, += combines handlers, and null means nothing is
        /// called.
        /// </summary>
        public static ButtonEventAction OnAButtonDown;
        public static ButtonEventAction OnAButtonUp;
        /// <summary>
        /// The OnAButtonPressed value seen on the previous Update, compared each frame to detect
        /// reassignment.
        /// </summary>
        static ButtonEventAction OnAButtonPressed_previous;
        public static ButtonEventAction OnAButtonPressed;

        /// <summary>
        /// B and every later group repeat the A layout; handleButton receives each group's fields
        /// by reference.
        /// </summary>
        static bool bButtonReset = false;
        static bool bButtonPressing = false;
        static bool bButtonDown = false;
        public static ButtonEventAction OnBButtonDown;
        public static ButtonEventAction OnBButtonUp;
        static ButtonEventAction OnBButtonPressed_previous;
        public static ButtonEventAction OnBButtonPressed;

        static bool yButtonReset = false;
        static bool yButtonPressing = false;
        static bool yButtonDown = false;
        public static ButtonEventAction OnYButtonDown;
        public static ButtonEventAction OnYButtonUp;
        static ButtonEventAction OnYButtonPressed_previous;
        public static ButtonEventAction OnYButtonPressed;

        static bool xButtonReset = false;
        static bool xButtonPressing = false;
        static bool xButtonDown = false;
        public static ButtonEventAction OnXButtonDown;
        public static ButtonEventAction OnXButtonUp;
        static ButtonEventAction OnXButtonPressed_previous;
        public static ButtonEventAction OnXButtonPressed;

        static bool rbButtonReset = false;
        static bool rbButtonPressing = false;
        static bool rbButtonDown = false;
        public static ButtonEventAction OnRBButtonDown;
        public static ButtonEventAction OnRBButtonUp;
        static ButtonEventAction OnRBButtonPressed_previous;
        public static ButtonEventAction OnRBButtonPressed;

        static bool lbButtonReset = false;
        static bool lbButtonPressing = false;
        static bool lbButtonDown = false;
        public static ButtonEventAction OnLBButtonDown;
        public static ButtonEventAction OnLBButtonUp;
        static ButtonEventAction OnLBButtonPressed_previous;
        public static ButtonEventAction OnLBButtonPressed;

        static bool rightTriggerReset = false;
        static bool rightTriggerPressing = false;
        static bool rightTriggerDown = false;
        public static ButtonEventAction OnRightTriggerDown;
        public static ButtonEventAction OnRightTriggerUp;
        static ButtonEventAction OnRightTriggerPressed_previous;
        public static ButtonEventAction OnRightTriggerPressed;

        static bool leftTriggerReset = false;
        static bool leftTriggerPressing = false;
        static bool leftTriggerDown = false;
        public static ButtonEventAction OnLeftTriggerDown;
        public static ButtonEventAction OnLeftTriggerUp;
        static ButtonEventAction OnLeftTriggerPressed_previous;
        public static ButtonEventAction OnLeftTriggerPressed;


        static bool startButtonReset = false;
        static bool startButtonPressing = false;
        static bool startButtonDown = false;
        public static ButtonEventAction OnStartButtonDown;
        public static ButtonEventAction OnStartButtonUp;
        static ButtonEventAction OnStartButtonPressed_previous;
        public static ButtonEventAction OnStartButtonPressed;

        static bool xboxButtonReset = false;
        static bool xboxButtonPressing = false;
        static bool xboxButtonDown = false;
        public static ButtonEventAction OnXboxButtonDown;
        public static ButtonEventAction OnXboxButtonUp;
        static ButtonEventAction OnXboxButtonPressed_previous;
        public static ButtonEventAction OnXboxButtonPressed;


        /// <summary>
        /// Advances one button's state by a frame and fires its handlers. Fields are passed by ref
        /// so one routine can update whichever button's static flags the caller names. The argument
        /// order is Up, Down, Pressed, previous Pressed, pressing, reset, down.
        /// </summary>
        private static void handleButton(Buttons button, ref ButtonEventAction buttonUpAction, ref ButtonEventAction buttonDownAction, ref ButtonEventAction buttonPressedAction, ref ButtonEventAction buttonPressedAction_previous, ref bool buttonPressing, ref bool buttonReset, ref bool buttonDown)
        {
            // Polls whichever pad last became active, for example the pad that confirmed on the
            // start menu, not a fixed player.
            GamePadState gamePadState = GamePad.GetState(GameState.ActiveController);

            //if the action has changed, ignore the press that is still held so the new action is not triggered by it
            if (buttonPressedAction != buttonPressedAction_previous)
            {
                // Example: OnAButtonPressed is replaced while A is held. Down is forced true and
                // reset is set, so the held press fires nothing, and on release the reset branch
                // clears the flag silently. If A is not held, the same call falls into the release
                // branch and clears both flags at once, so nothing is lost.
                buttonPressing = false;
                buttonDown = true;
                buttonReset = true;
                buttonPressedAction_previous = buttonPressedAction;
            }

            if (gamePadState.IsButtonDown(button))
            {
                // Only a fresh press counts: a press held across frames keeps buttonDown true, and
                // a swallowed press keeps reset true.
                if (!buttonDown && !buttonReset)
                {
                    buttonDown = true;
                    buttonPressing = true;
                    if (buttonDownAction != null)
                        buttonDownAction();
                }
            }
            else //button is up
            {
                // Runs once per release because buttonDown is cleared here; a button that stays up
                // does nothing.
                if (buttonDown)
                {
                    buttonDown = false;
                    if (buttonReset)
                        buttonReset = false;
                    else
                    {
                        // Up fires before Pressed on the same frame. Pressed is skipped if
                        // pressing was cleared, for example by Reset while the button was held.
                        if (buttonUpAction != null)
                            buttonUpAction();
                        if (buttonPressing && buttonPressedAction != null)
                            buttonPressedAction();
                        buttonPressing = false;
                    }
                }
            }
        }
        /// <summary>
        /// Rumble request stored by Vibrate: strengths for the left and right motors and the
        /// seconds still to run.
        /// </summary>
        static float left = 0, right = 0, timeRemaining = 0;

        /// <summary>
        /// Call once per frame. The ten buttons are handled in a fixed order, so if one handler
        /// reassigns another button's Pressed handler, buttons later in the order see the change on
        /// this same frame and earlier ones on the next.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            GamePadState gamePadState = GamePad.GetState(GameState.ActiveController);

            //A button
            #region
            handleButton(Buttons.A, ref OnAButtonUp, ref OnAButtonDown, ref OnAButtonPressed, ref OnAButtonPressed_previous, ref aButtonPressing, ref aButtonReset, ref aButtonDown);
            #endregion

            //B button
            #region
            handleButton(Buttons.B, ref OnBButtonUp, ref OnBButtonDown, ref OnBButtonPressed, ref OnBButtonPressed_previous, ref bButtonPressing, ref bButtonReset, ref bButtonDown);
            #endregion

            //Y button
            #region
            handleButton(Buttons.Y, ref OnYButtonUp, ref OnYButtonDown, ref OnYButtonPressed, ref OnYButtonPressed_previous, ref yButtonPressing, ref yButtonReset, ref yButtonDown);
            #endregion

            //X button
            #region
            handleButton(Buttons.X, ref OnXButtonUp, ref OnXButtonDown, ref OnXButtonPressed, ref OnXButtonPressed_previous, ref xButtonPressing, ref xButtonReset, ref xButtonDown);
            #endregion

            //RB button
            #region
            handleButton(Buttons.RightShoulder, ref OnRBButtonUp, ref OnRBButtonDown, ref OnRBButtonPressed, ref OnRBButtonPressed_previous, ref rbButtonPressing, ref rbButtonReset, ref rbButtonDown);
            #endregion

            //LB button
            #region
            handleButton(Buttons.LeftShoulder, ref OnLBButtonUp, ref OnLBButtonDown, ref OnLBButtonPressed, ref OnLBButtonPressed_previous, ref lbButtonPressing, ref lbButtonReset, ref lbButtonDown);
            #endregion

            //Left Trigger
            #region
            handleButton(Buttons.LeftTrigger, ref OnLeftTriggerUp, ref OnLeftTriggerDown, ref OnLeftTriggerPressed, ref OnLeftTriggerPressed_previous, ref leftTriggerPressing, ref leftTriggerReset, ref leftTriggerDown);

            #endregion

            //Right Trigger
            #region
            handleButton(Buttons.RightTrigger, ref OnRightTriggerUp, ref OnRightTriggerDown, ref OnRightTriggerPressed, ref OnRightTriggerPressed_previous, ref rightTriggerPressing, ref rightTriggerReset, ref rightTriggerDown);
            #endregion

            //start button
            #region
            handleButton(Buttons.Start, ref OnStartButtonUp, ref OnStartButtonDown, ref OnStartButtonPressed, ref OnStartButtonPressed_previous, ref startButtonPressing, ref startButtonReset, ref startButtonDown);
            #endregion

            //xbox button
            #region
            handleButton(Buttons.BigButton, ref OnXboxButtonUp, ref OnXboxButtonDown, ref OnXboxButtonPressed, ref OnXboxButtonPressed_previous, ref xboxButtonPressing, ref xboxButtonReset, ref xboxButtonDown);
            #endregion

            // Example: Vibrate(1, 0.5, 0.5) at 60 frames a second keeps the motors running for
            // about 30 frames. After that, the else branch sends zeros every frame until another
            // request arrives.
            if (timeRemaining > 0)
            {
                GamePad.SetVibration(GameState.ActiveController, left, right);
                timeRemaining -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                GamePad.SetVibration(GameState.ActiveController, 0, 0);
            }
        }


        /// <summary>
        /// Replaces any running rumble rather than adding to it; a time of zero or less stops it on
        /// the next Update.
        /// </summary>
        public static void Vibrate(float leftMotor, float rightMotor, float time)
        {
            left = leftMotor;
            right = rightMotor;
            timeRemaining = time;
        }

        /// <summary>
        /// Clears every handler and pressing flag but not the down, reset or previous fields. Each
        /// Pressed handler becomes null, so any button whose previous Pressed was non-null enters
        /// the swallow branch on the next Update. A button held across Reset fires no Pressed on
        /// release.
        /// </summary>
        public static void Reset()
        {
            OnAButtonUp = null;
            OnAButtonPressed = null;
            OnAButtonDown = null;

            OnBButtonUp = null;
            OnBButtonPressed = null;
            OnBButtonDown = null;

            OnYButtonUp = null;
            OnYButtonPressed = null;
            OnYButtonDown = null;

            OnXButtonUp = null;
            OnXButtonPressed = null;
            OnXButtonDown = null;

            OnLBButtonUp = null;
            OnLBButtonPressed = null;
            OnLBButtonDown = null;

            OnRBButtonUp = null;
            OnRBButtonPressed = null;
            OnRBButtonDown = null;

            OnStartButtonUp = null;
            OnStartButtonPressed = null;
            OnStartButtonDown = null;

            OnLeftTriggerUp = null;
            OnLeftTriggerPressed = null;
            OnLeftTriggerDown = null;

            OnRightTriggerUp = null;
            OnRightTriggerPressed = null;
            OnRightTriggerDown = null;

            OnXboxButtonUp = null;
            OnXboxButtonPressed = null;
            OnXboxButtonDown = null;

            aButtonPressing = false;
            bButtonPressing = false;
            yButtonPressing = false;
            xButtonPressing = false;
            lbButtonPressing = false;
            rbButtonPressing = false;
            startButtonPressing = false;
            leftTriggerPressing = false;
            rightTriggerPressing = false;
            xboxButtonPressing = false;
        }
    }
}
