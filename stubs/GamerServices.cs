// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox 360 system services (sign-in, the
// Guide overlay, trial mode and the storage device selector) that MonoGame does not have. Only the
// members the game calls. There is no system overlay here, one local profile counts as signed in,
// the one storage device of this machine is chosen at once, and trial mode answers unpaid.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The system's part of each frame; on this machine it also drives the controller stand-in.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        Controller controller;

        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Attaches the controller stand-in to the SDL that the Game constructor started.
        /// </summary>
        public override void Initialize()
        {
            controller = new Controller();
            base.Initialize();
        }

        /// <summary>
        /// Sets the controller from the keyboard, for the game to read next frame.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            controller.Update();
            base.Update(gameTime);
        }
    }

    public static class Guide
    {
        static bool isTrialMode = true;

        /// <summary>
        /// No system overlay is ever shown over the game here.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// No purchase can be made on this machine: the game is the trial. Only a test's own call may
        /// set it otherwise.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            set { isTrialMode = value; }
        }

        /// <summary>
        /// The local profile is always signed in, so there is nothing to show.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            IAsyncResult result = new DeviceSelection(new StorageDevice(), state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((DeviceSelection)result).Device;
        }

        class DeviceSelection : IAsyncResult
        {
            public readonly StorageDevice Device;
            readonly object state;

            public DeviceSelection(StorageDevice device, object state)
            {
                Device = device;
                this.state = state;
            }

            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    /// <summary>
    /// A local profile, always signed in.
    /// </summary>
    public class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamerCollection
    {
        readonly Gamer localProfile = new Gamer();

        public Gamer this[PlayerIndex index]
        {
            get { return localProfile; }
        }
    }
}
