// Stand-in for Microsoft.Xna.Framework.Storage, the Xbox 360 storage device, which MonoGame does not
// have. Only the members the game calls: the device is this machine's disk, a container is a folder
// <LocalApplicationData>/BorderWars/<container name>, and the title location is the program's folder.
// A test may switch the device off (Connected) to stand for its removal.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        /// <summary>
        /// This machine's one device stays connected; a test may set this false to stand for its
        /// removal.
        /// </summary>
        public static bool Connected = true;

        public bool IsConnected
        {
            get { return Connected; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BorderWars", titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        readonly string path;

        public StorageContainer(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
        }

        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }

        public void Dispose()
        {
        }
    }
}
