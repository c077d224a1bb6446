// Stand-in for the Xbox 360 controller, which these machines do not have: a virtual SDL game
// controller attached to the SDL library MonoGame loaded, played from the keyboard, so that
// GamePad.GetState(PlayerIndex.One) reports it connected. Arrow keys: left stick (full deflection)
// and D-pad; Space or A: A; B or Backspace: B; X or Right Ctrl: X; Y: Y; Q: LB; E: RB; Z: left
// trigger; C: right trigger; Enter: Start; Tab: Back.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// One virtual controller; Update sets its buttons, stick and triggers from the keyboard.
    /// </summary>
    class Controller
    {
        delegate int AttachVirtual(int type, int axes, int buttons, int hats);
        delegate IntPtr Open(int index);
        delegate int SetButton(IntPtr joystick, int button, byte down);
        delegate int SetAxis(IntPtr joystick, int axis, short value);
        delegate void JoystickUpdate();

        /// <summary>
        /// The keys that press each button, in SDL's button order: A, B, X, Y, Back, Guide, Start,
        /// left stick, right stick, LB, RB, D-pad up, down, left, right.
        /// </summary>
        static readonly Keys[][] buttonKeys =
        {
            new[] { Keys.Space, Keys.A },
            new[] { Keys.B, Keys.Back },
            new[] { Keys.X, Keys.RightControl },
            new[] { Keys.Y },
            new[] { Keys.Tab },
            new Keys[0],
            new[] { Keys.Enter },
            new Keys[0],
            new Keys[0],
            new[] { Keys.Q },
            new[] { Keys.E },
            new[] { Keys.Up },
            new[] { Keys.Down },
            new[] { Keys.Left },
            new[] { Keys.Right },
        };

        readonly IntPtr joystick;
        readonly SetButton setButton;
        readonly SetAxis setAxis;
        readonly JoystickUpdate update;

        /// <summary>
        /// Attaches the controller; SDL must have been started (by the Game constructor).
        /// </summary>
        public Controller()
        {
            IntPtr sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl")
                .GetField("NativeLibrary", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            setButton = Export<SetButton>(sdl, "SDL_JoystickSetVirtualButton");
            setAxis = Export<SetAxis>(sdl, "SDL_JoystickSetVirtualAxis");
            update = Export<JoystickUpdate>(sdl, "SDL_JoystickUpdate");
            int index = Export<AttachVirtual>(sdl, "SDL_JoystickAttachVirtual")(1, 6, buttonKeys.Length, 0);
            joystick = Export<Open>(sdl, "SDL_JoystickOpen")(index);
        }

        static T Export<T>(IntPtr library, string name)
        {
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
        }

        /// <summary>
        /// Sets the buttons and axes from the keys held now.
        /// </summary>
        public void Update()
        {
            KeyboardState keys = Keyboard.GetState();
            for (int button = 0; button < buttonKeys.Length; button++)
            {
                bool down = false;
                foreach (Keys key in buttonKeys[button])
                    down |= keys.IsKeyDown(key);
                setButton(joystick, button, (byte)(down ? 1 : 0));
            }
            setAxis(joystick, 0, Axis(keys, Keys.Left, Keys.Right));
            setAxis(joystick, 1, Axis(keys, Keys.Up, Keys.Down));
            setAxis(joystick, 4, Trigger(keys, Keys.Z));
            setAxis(joystick, 5, Trigger(keys, Keys.C));
            update();
        }

        /// <summary>
        /// A stick axis: full deflection towards the held key (SDL's +Y is down).
        /// </summary>
        static short Axis(KeyboardState keys, Keys negative, Keys positive)
        {
            int value = (keys.IsKeyDown(negative) ? short.MinValue : 0) + (keys.IsKeyDown(positive) ? short.MaxValue : 0);
            return (short)value;
        }

        /// <summary>
        /// A trigger spans the whole axis: released at its minimum, pulled at its maximum.
        /// </summary>
        static short Trigger(KeyboardState keys, Keys key)
        {
            return keys.IsKeyDown(key) ? short.MaxValue : short.MinValue;
        }
    }
}
