using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BorderWars.Tests
{
    /// <summary>
    /// Plays the one game of the test run as its player does: frames at the game's own pace, and
    /// keys pressed on the keyboard (SDL key events), which the controller stand-in turns into the
    /// game pad that the game reads. Call only on GameThread.
    /// </summary>
    public static class Play
    {
        delegate int PushEvent(byte[] sdlEvent);

        static BorderWars game;
        static PushEvent pushEvent;
        static Action runLoop, runThreadWork;

        /// <summary>
        /// The game, started and at its main menu the first time.
        /// </summary>
        public static BorderWars Game
        {
            get
            {
                if (game == null)
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BorderWarsTests" + Environment.ProcessId));
                    game = new BorderWars();
                    IntPtr sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
                    pushEvent = Marshal.GetDelegateForFunctionPointer<PushEvent>(NativeLibrary.GetExport(sdl, "SDL_PushEvent"));
                    game.RunOneFrame();
                    object platform = typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
                    runLoop = (Action)Delegate.CreateDelegate(typeof(Action), platform, platform.GetType().GetMethod("SdlRunLoop", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
                    runThreadWork = (Action)Delegate.CreateDelegate(typeof(Action), typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));
                    Until(() => GameState.CurrentScreen == GameState.Screens.MainMenu, 3000);
                }
                return game;
            }
        }

        /// <summary>
        /// One frame as Game.Run has it: SDL's events (the keyboard, the controller) and the work
        /// that other threads left for this one, then the game's update and draw.
        /// </summary>
        public static void Frame()
        {
            runLoop();
            runThreadWork();
            Game.RunOneFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>
        /// Runs frames until the condition holds; false if it did not within the given frames.
        /// </summary>
        public static bool Until(Func<bool> condition, int frames = 600)
        {
            for (int i = 0; i < frames; i++)
            {
                if (condition())
                    return true;
                Frame();
            }
            return condition();
        }

        /// <summary>
        /// A private field of the game's own objects, read or written for a test's look inside.
        /// </summary>
        public static T Get<T>(object owner, string field)
        {
            return (T)FieldOf(owner, field).GetValue(owner);
        }

        public static void Set(object owner, string field, object value)
        {
            FieldOf(owner, field).SetValue(owner, value);
        }

        static FieldInfo FieldOf(object owner, string field)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                    return info;
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        /// <summary>
        /// Back to the main menu, with no handler of another screen left bound.
        /// </summary>
        public static void ToMainMenu()
        {
            Game.Paused = false;
            GameState.CurrentScreen = GameState.Screens.MainMenu;
            InputHelper.Reset();
            Frames(2);
        }

        /// <summary>
        /// Moves the main menu's highlight to an entry (0 New Game, 1 Continue, 2 Arcade Mode,
        /// 3 Credits, 4 Exit) with the stick, and selects it with A.
        /// </summary>
        public static void Choose(int entry)
        {
            ToMainMenu();
            object menu = Get<object>(Game, "mainMenu");
            for (int i = 0; i < 10 && Get<int>(menu, "index") != entry; i++)
                Press(Keys.Down);
            Press(Keys.Space);
        }

        /// <summary>
        /// New Game from the main menu, through the storage device select, to the ship builder.
        /// </summary>
        public static void NewGame()
        {
            Choose(0);
            Until(() => GameState.CurrentScreen == GameState.Screens.ShipBuilder);
        }

        public static void Hold(Keys key)
        {
            Key(key, true);
        }

        public static void Release(Keys key)
        {
            Key(key, false);
        }

        /// <summary>
        /// Presses and releases a key, each held for a few frames as a player's finger would.
        /// </summary>
        public static void Press(Keys key)
        {
            Hold(key);
            Frames(4);
            Release(key);
            Frames(4);
        }

        static void Key(Keys key, bool down)
        {
            Game.ToString();
            byte[] sdlEvent = new byte[56];
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(sdlEvent, 0);
            sdlEvent[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(KeyCode(key)).CopyTo(sdlEvent, 20);
            pushEvent(sdlEvent);
        }

        /// <summary>
        /// SDL's key code of a key: its character, or the scancode with bit 30 set.
        /// </summary>
        static int KeyCode(Keys key)
        {
            switch (key)
            {
                case Keys.Right: return 0x4000004F;
                case Keys.Left: return 0x40000050;
                case Keys.Down: return 0x40000051;
                case Keys.Up: return 0x40000052;
                case Keys.Enter: return 13;
                case Keys.Back: return 8;
                case Keys.Tab: return 9;
                case Keys.Space: return 32;
                default: return char.ToLowerInvariant((char)key);
            }
        }
    }
}
