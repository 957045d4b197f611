// Stand-in for XNA Game Studio 3.1 storage (Microsoft.Xna.Framework.Storage), written for this project.
// The storage device is a folder of this machine: the environment variable XNA_STORAGE names it, by default
// ~/.xna360/storage; a container is a folder in it named after the title.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        readonly string m_szRoot;

        internal StorageDevice()
        {
            m_szRoot = Environment.GetEnvironmentVariable("XNA_STORAGE");
            if (string.IsNullOrEmpty(m_szRoot))
                m_szRoot = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".xna360", "storage");
        }

        public long TotalSpace { get { return Drive().TotalSize; } }
        public long FreeSpace { get { return Drive().AvailableFreeSpace; } }

        DriveInfo Drive()
        {
            Directory.CreateDirectory(m_szRoot);
            return new DriveInfo(System.IO.Path.GetFullPath(m_szRoot));
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string szPath = System.IO.Path.Combine(m_szRoot, titleName);
            Directory.CreateDirectory(szPath);
            return new StorageContainer(szPath);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string szPath) { Path = szPath; }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
