/*
 * Polled storage routines that save and load a completion flag, the game state and the player's
 * ship image on a storage device the user chooses. Each operation is called every frame until it
 * returns something other than InProgress. The first call checks sign-in and opens the device
 * selector, later calls wait for it, and then named containers are opened and files read or
 * written. The device, the selector's async result and the progress flags are static and shared.
 * The two saves share inSave and the two loads share inLoad, so an operation must finish before
 * another that uses its flag starts.
 */
using System;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;

namespace BorderWars
{
    class StorageHelper
    {
        #region Storage Result
        /// <summary>
        /// Negative values are failures, zero is success, and InProgress means call again next
        /// frame.
        /// </summary>
        public enum StorageResult { UnknownFailure = -4, InsufficientSpace = -3, 
            DeviceNotFound = -2, FileNotFound = -1, Success = 0, InProgress = 1};
        #endregion

        #region Members
        /// <summary>
        /// Each flag shows that its operation is past the start phase and waiting on the selector
        /// or the device. It is cleared whenever the operation returns a final result.
        /// </summary>
        static bool inLoad = false;
        static bool inSave = false;
        static bool inSelect = false;
        /// <summary>
        /// Async handle from BeginShowStorageDeviceSelector, shared by every operation. It is read
        /// only while device is still null.
        /// </summary>
        static IAsyncResult result;
        /// <summary>
        /// Kept after it is chosen, so later saves and loads skip the selector until Update, a
        /// cancel or a failure clears it.
        /// </summary>
        static StorageDevice device = null;
        /// <summary>
        /// Set to true only by a successful SaveGameState.
        /// </summary>
        static bool hasSaveFile = false;
        #endregion

        #region Properties

        public static bool HasSaveFile 
        { 
            get { return hasSaveFile; } 
        }

        public static bool HasStorageDevice
        {
            get { return !(device == null); }
        }
        #endregion
        #region Functions
        /// <summary>
        /// Called once per update to check if device is available (or was removed).
        /// </summary>
        public static void Update()
        {
            // A device that reports it is disconnected is forgotten, so the next operation opens
            // the selector again.
            if (device != null && !device.IsConnected)
            {
                device = null;
            }
        }

        /// <summary>
        /// Selects a storage device if one is available.
        /// </summary>
        /// <returns></returns>
        public static StorageResult SelectStorageDevice()
        {
            // If no gamer is signed in on the active controller and the Guide is not showing, the
            // sign-in pane opens and InProgress is returned. Every later call does the same until
            // someone signs in.
            if (!Guide.IsVisible && Gamer.SignedInGamers[GameState.ActiveController] == null)
            {
                Guide.ShowSignIn(1, false);
                return StorageResult.InProgress;
            }
            else
            {
                // Start phase: mark the operation as started, and open the selector only if no
                // connected device is held. If the Guide is already up, the flag is cleared so the
                // next call starts again. Either way this call ends at the final InProgress.
                if (!inSelect)
                {
                    // Begin the process of selecting a storage device if required
                    inSelect = true;
                    if (!Guide.IsVisible)
                    {
                        if (device == null || !device.IsConnected)
                        {
                            result = Guide.BeginShowStorageDeviceSelector(GameState.ActiveController, null, null);
                        }
                    }
                    else
                        inSelect = false;
                }
                else if (inSelect)
                {
                    // Check or EndShowSelector for results
                    if (device == null && !result.IsCompleted)
                    {
                        // The selector is still open for the user.
                        return StorageResult.InProgress;
                    }
                    if (device == null)
                    {
                        // A null result here means the user cancelled, which leads to
                        // DeviceNotFound below.
                        device = Guide.EndShowStorageDeviceSelector(result);
                    }

                    // A device kept from an earlier operation comes straight here on the second
                    // call.
                    if (device != null && device.IsConnected) // user selected device
                    {
                        // The flag is cleared before reading, so a read error still ends the
                        // operation.
                        inSelect = false;
                        StorageContainer container = null;
                        try
                        {
                            // Load Game State
                            container = device.OpenContainer("Completion Record");
                            // Here the completion record is optional. A missing file or any
                            // exception leaves ArcadeAvailable as it was and still returns
                            // Success, with the device kept.
                            String filename = Path.Combine(container.Path, "BorderWarsCompletion.dat");
                            if (File.Exists(filename))
                            {
                                using FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                                // The file holds a single bool written as XML.
                                XmlSerializer serializer = new XmlSerializer(typeof(bool));
                                bool arcadeAvailable = (bool)serializer.Deserialize(stream);
                                GameState.ArcadeAvailable = arcadeAvailable;
                                stream.Close();
                                container.Dispose();
                            }
                            else
                            {
                                container.Dispose();
                            }


                        }
                        catch (Exception e)
                        {
                            if (container != null)
                            {
                                container.Dispose();
                            }
                        }
                        return StorageResult.Success;
                    }
                    else // user cancelled
                    {
                        // A cancel forgets the device so that the next try asks again.
                        device = null;
                        inSelect = false;
                        return StorageResult.DeviceNotFound;
                    }

                }
            }

            return StorageResult.InProgress;
        }

        /// <summary>
        /// Writes GameState.ArcadeAvailable to the completion record, polled in the same two phases
        /// as SelectStorageDevice.
        /// </summary>
        public static StorageResult SaveCompletionState()
        {
            if (!Guide.IsVisible && Gamer.SignedInGamers[GameState.ActiveController] == null)
            {
                Guide.ShowSignIn(1, false);
                return StorageResult.InProgress;
            }
            else
            {
                if (!inSave)
                {
                    // Begin the process of selecting a storage device if required
                    inSave = true;
                    if (!Guide.IsVisible)
                    {
                        if (device == null || !device.IsConnected)
                        {
                            result = Guide.BeginShowStorageDeviceSelector(GameState.ActiveController, null, null);
                        }
                    }
                    else
                        inSave = false;
                }
                else if (inSave)
                {
                    // Check or EndShowSelector for results
                    if (device == null && !result.IsCompleted)
                    {
                        return StorageResult.InProgress;
                    }
                    if (device == null)
                    {
                        device = Guide.EndShowStorageDeviceSelector(result);
                    }

                    if (device != null && device.IsConnected) // user selected device
                    {
                        StorageContainer container = null;
                        try
                        {
                            // FileMode.Create truncates any earlier record, so the old value is
                            // replaced and not added to.
                            container = device.OpenContainer("Completion Record");

                            String filename = Path.Combine(container.Path, "BorderWarsCompletion.dat");
                            using FileStream stream = File.Open(filename, FileMode.Create, FileAccess.ReadWrite);
                            XmlSerializer serializer = new XmlSerializer(typeof(bool));
                            serializer.Serialize(stream, GameState.ArcadeAvailable);
                            stream.Close();
                            container.Dispose();

                            inSave = false;
                            return StorageResult.Success;

                        }
                        catch (Exception e)
                        {
                            // On any failure the device is dropped too, so a retry goes back
                            // through the selector.
                            if (container != null)
                            {
                                container.Dispose();
                            }
                            inSave = false;
                            device = null;
                            return StorageResult.UnknownFailure;
                        }
                    }
                    else // user cancelled
                    {
                        device = null;
                        inSave = false;
                        return StorageResult.DeviceNotFound;
                    }

                }
            }

            return StorageResult.InProgress;
        }

        /// <summary>
        /// Saves the ship image and the game state to two separate containers, the image first. A
        /// failure in either returns UnknownFailure, and an image that was already written stays on
        /// the device.
        /// </summary>
        public static StorageResult SaveGameState()
        {
            if (!Guide.IsVisible && Gamer.SignedInGamers[GameState.ActiveController] == null)
            {
                Guide.ShowSignIn(1, false);
                return StorageResult.InProgress;
            }
            else
            {
                if (!inSave)
                {
                    // Begin the process of selecting a storage device if required
                    inSave = true;
                    if (!Guide.IsVisible)
                    {
                        if (device == null || !device.IsConnected)
                        {
                            result = Guide.BeginShowStorageDeviceSelector(GameState.ActiveController, null, null);
                        }
                    }
                    else
                        inSave = false;
                }
                else if (inSave)
                {
                    // Check or EndShowSelector for results
                    if (device == null && !result.IsCompleted)
                    {
                        return StorageResult.InProgress;
                    }
                    if (device == null)
                    {
                        device = Guide.EndShowStorageDeviceSelector(result);
                    }

                    if (device != null && device.IsConnected) // user selected device
                    {
                        StorageContainer container = null;
                        try
                        {
                            container = device.OpenContainer("Saved Ship");
                            String filename = Path.Combine(container.Path, "BorderWarsShip.dat");
                            // Save PlayerImage
                            using FileStream stream = File.Open(filename, FileMode.Create, FileAccess.ReadWrite);
                            // The image is stored as raw RGBA bytes, 4 per pixel, in GetData order
                            // with no header, so a 512×512 image takes 1,048,576 bytes.
                            // LoadGameState reads back exactly 512×512 pixels, so the image must
                            // be that size to load again.
                            Color[] colors = new Color[GameState.PlayerImage.Height * GameState.PlayerImage.Width];
                            GameState.PlayerImage.GetData<Color>(colors);
                            for (int i = 0; i < colors.Length; i++)
                            {
                                stream.Write(new byte[] { colors[i].R, colors[i].G, colors[i].B, colors[i].A }, 0, 4);
                            }
                            stream.Close();

                            container.Dispose();

                            container = device.OpenContainer("Saved Game");

                            filename = Path.Combine(container.Path, "BorderWarsGame.dat");
                            // Save Game State
                            using FileStream stream2 = File.Open(filename, FileMode.Create, FileAccess.ReadWrite);
                            // The upgrade types are given as extra known types so that the
                            // concrete upgrade classes inside the game state can be written.
                            // LoadGameState builds its serializer with the same list.
                            XmlSerializer serializer2 = new XmlSerializer(typeof(GameState), Upgrades.Upgrade.GetUpgradeTypes().ToArray());
                            GameState state = GameState.GetInstance();
                            serializer2.Serialize(stream2, state);
                            stream2.Close();
                            container.Dispose();

                            inSave = false;
                            // Reached only after both files have been written.
                            hasSaveFile = true;
                            return StorageResult.Success;

                        }
                        catch (Exception e)
                        {
                            if (container != null)
                            {
                                container.Dispose();
                            }
                            inSave = false;
                            device = null;
                            return StorageResult.UnknownFailure;
                        }
                    }
                    else // user cancelled
                    {
                        device = null;
                        inSave = false;
                        return StorageResult.DeviceNotFound;
                    }

                }
            }

            return StorageResult.InProgress;
        }

        /// <summary>
        /// Reads the completion record. Unlike SelectStorageDevice, a missing file here returns
        /// FileNotFound and drops the device.
        /// </summary>
        public static StorageResult LoadCompletionState()
        {
            if (!Guide.IsVisible && Gamer.SignedInGamers[GameState.ActiveController] == null)
            {
                Guide.ShowSignIn(1, false);
                return StorageResult.InProgress;
            }
            else
            {
                if (!inLoad)
                {
                    // Begin the process of selecting a storage device if required
                    inLoad = true;
                    if (!Guide.IsVisible)
                    {
                        if (device == null || !device.IsConnected)
                        {
                            result = Guide.BeginShowStorageDeviceSelector(GameState.ActiveController, null, null);
                        }
                    }
                    else
                        inLoad = false;
                }
                else if (inLoad)
                {
                    // Check or EndShowSelector for results
                    if (device == null && !result.IsCompleted)
                    {
                        return StorageResult.InProgress;
                    }
                    if (device == null)
                    {
                        device = Guide.EndShowStorageDeviceSelector(result);
                    }

                    if (device != null && device.IsConnected) // user selected device
                    {
                        StorageContainer container = null;
                        try
                        {
                            // Load Game State
                            container = device.OpenContainer("Completion Record");
                            String filename = Path.Combine(container.Path, "BorderWarsCompletion.dat");
                            if (File.Exists(filename))
                            {
                                using FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                                XmlSerializer serializer = new XmlSerializer(typeof(bool));
                                bool arcadeAvailable = (bool)serializer.Deserialize(stream);
                                GameState.ArcadeAvailable = arcadeAvailable;
                                stream.Close();
                                container.Dispose();
                            }
                            else
                            {
                                // Without a record the operation ends and the device is forgotten.
                                inLoad = false;
                                device = null;
                                container.Dispose();
                                return StorageResult.FileNotFound;
                            }


                        }
                        catch (Exception e)
                        {
                            inLoad = false;
                            device = null;
                            if (container != null)
                            {
                                container.Dispose();
                            }
                            return StorageResult.UnknownFailure;
                        }
                        container = null;
                        
                    }
                    else // user cancelled
                    {
                        device = null;
                        inLoad = false;
                        return StorageResult.DeviceNotFound;
                    }

                    // Reached only after the record has been read and applied.
                    inLoad = false;
                    return StorageResult.Success;
                }
            }

            return StorageResult.InProgress;
        }

        /// <summary>
        /// Loads in three stages on one device: the game state, then the ship image, then the
        /// completion record. A missing game file or ship file returns FileNotFound. The completion
        /// record is optional, and if it is missing or fails the result is still Success.
        /// </summary>
        public static StorageResult LoadGameState()
        {
            if (!Guide.IsVisible && Gamer.SignedInGamers[GameState.ActiveController] == null)
            {
                Guide.ShowSignIn(1, false);
                return StorageResult.InProgress;
            }
            else
            {
                if (!inLoad)
                {
                    // Begin the process of selecting a storage device if required
                    inLoad = true;
                    if (!Guide.IsVisible)
                    {
                        if (device == null || !device.IsConnected)
                        {
                            result = Guide.BeginShowStorageDeviceSelector(GameState.ActiveController, null, null);
                        }
                    }
                    else
                        inLoad = false;
                }
                else if (inLoad)
                {
                    // Check or EndShowSelector for results
                    if (device == null && !result.IsCompleted)
                    {
                        return StorageResult.InProgress;
                    }
                    if (device == null)
                    {
                        device = Guide.EndShowStorageDeviceSelector(result);
                    }

                    if (device != null && device.IsConnected) // user selected device
                    {
                        StorageContainer container = null;
                        try
                        {
                            // Load Game State
                            container = device.OpenContainer("Saved Game");

                            String filename = Path.Combine(container.Path, "BorderWarsGame.dat");
                            if (File.Exists(filename))
                            {
                                using FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                                XmlSerializer serializer = new XmlSerializer(typeof(GameState), Upgrades.Upgrade.GetUpgradeTypes().ToArray());
                                GameState state = (GameState)serializer.Deserialize(stream);
                                // The state is handed to GameState.Load right away, before the
                                // later stages run. If the image stage then fails, the state has
                                // already been applied.
                                GameState.Load(state);
                                stream.Close();
                                container.Dispose();
                            }
                            else
                            {
                                // Without a saved game nothing is loaded and the device is
                                // dropped.
                                inLoad = false;
                                device = null;
                                container.Dispose();
                                return StorageResult.FileNotFound;
                            }
                        }
                        catch (Exception e)
                        {
                            inLoad = false;
                            device = null;
                            if (container != null)
                            {
                                container.Dispose();
                            }
                            return StorageResult.UnknownFailure;
                        }

                        container = null;

                        // Load Player Image
                        try
                        {
                            container = device.OpenContainer("Saved Ship");
                            String filename = Path.Combine(container.Path, "BorderWarsShip.dat");
                            if (File.Exists(filename))
                            {
                                using FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                                // Reads a fixed 512×512 pixels of RGBA bytes in the layout
                                // SaveGameState writes. A shorter file makes ReadExactly throw
                                // EndOfStreamException, which ends in UnknownFailure.
                                Color[] colors = new Color[512*512];
                                for (int i = 0; i < colors.Length; i++)
                                {
                                    byte[] bs = new byte[4];
                                    stream.ReadExactly(bs, 0, 4);
                                    colors[i] = new Color(bs[0],bs[1],bs[2],bs[3]);
                                }
                                GameState.PlayerImage.SetData<Color>(colors);
                                stream.Close();
                                container.Dispose();
                            }
                            else
                            {
                                // A missing ship file returns FileNotFound but, unlike a missing
                                // game file, keeps the device.
                                inLoad = false;
                                container.Dispose();
                                return StorageResult.FileNotFound;
                            }
                        }
                        catch (Exception e)
                        {
                            inLoad = false;
                            device = null;
                            if (container != null)
                            {
                                container.Dispose();
                            }
                            return StorageResult.UnknownFailure;
                        }

                        container = null;

                        // Load Completion State
                        try
                        {
                            // Optional stage: a missing file or an exception only clears inLoad,
                            // and the method goes on to Success.
                            container = device.OpenContainer("Completion Record");
                            String filename = Path.Combine(container.Path, "BorderWarsCompletion.dat");
                            if (File.Exists(filename))
                            {
                                using FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                                XmlSerializer serializer = new XmlSerializer(typeof(bool));
                                bool arcadeAvailable = (bool)serializer.Deserialize(stream);
                                GameState.ArcadeAvailable = arcadeAvailable;
                                stream.Close();
                                container.Dispose();
                            }
                            else
                            {
                                inLoad = false;
                                container.Dispose();
                            }


                        }
                        catch (Exception e)
                        {
                            inLoad = false;
                            if (container != null)
                            {
                                container.Dispose();
                            }
                        }
                        container = null;

                    }
                    else // user cancelled
                    {
                        device = null;
                        inLoad = false;
                        return StorageResult.DeviceNotFound;
                    }

                    inLoad = false;
                    return StorageResult.Success;
                }
            }

            return StorageResult.InProgress;
        }
        #endregion
    }
}
