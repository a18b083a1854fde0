// Stand-in for the Windows named mutex (see the class comment below).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace LeafClient
{
    /// <summary>
    /// Stands in for the Windows named mutex (a kernel object every process sees) that
    /// LeafClientApp.Main opens as its single-instance check: Mono's named mutexes are seen only
    /// inside one process. Being in the namespace LeafClient, this type is the one Main's `Mutex`
    /// names. The name is a lock file in the temporary folder, locked (flock) from the first open
    /// until Close or the end of the process; a later open finds it locked (createdNew false). A
    /// lock file this user may not open (made by another user, as the Leaf service would make it)
    /// throws, as opening the service's mutex does.
    /// </summary>
    internal sealed class Mutex
    {
        private const int O_RDWR = 2;
        private const int O_CREAT = 0x40;
        private const int LOCK_EX = 2;
        private const int LOCK_NB = 4;

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags, int mode);

        [DllImport("libc")]
        private static extern int flock(int fd, int operation);

        [DllImport("libc")]
        private static extern int close(int fd);

        private readonly int fd;

        public Mutex(bool initiallyOwned, string name, out bool createdNew)
        {
            string path = Path.Combine(Path.GetTempPath(), name.Replace('\\', '_'));
            fd = open(path, O_RDWR | O_CREAT, Convert.ToInt32("666", 8));
            if (fd < 0)
                throw new UnauthorizedAccessException(string.Format("{0}: error {1}", path, Marshal.GetLastWin32Error()));
            createdNew = flock(fd, LOCK_EX | LOCK_NB) == 0;
        }

        public void Close()
        {
            close(fd);
        }
    }
}
