// Stand-in for the console's storage device (Microsoft.Xna.Framework.Storage), which MonoGame
// lacks: a folder of this machine, the user's data folder unless ZOMBIEHUNTER_STORAGE names
// another.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        private readonly string root;

        internal StorageDevice()
        {
            root = Environment.GetEnvironmentVariable("ZOMBIEHUNTER_STORAGE");
            if (string.IsNullOrEmpty(root))
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        }

        public bool IsConnected
        {
            get { return Directory.Exists(root); }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(root, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
