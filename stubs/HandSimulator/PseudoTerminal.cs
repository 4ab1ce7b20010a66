// Part of the HandSimulator stand-in (devices): a pseudo-terminal whose slave path System.IO.Ports opens
// as the dongle's serial port, while the simulator reads and writes its master side.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace HandSimulator
{
    internal sealed class PseudoTerminal : IDisposable
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800, F_SETFL = 4, TCSANOW = 0;
        private const short POLLIN = 1;

        private readonly int master;
        private readonly int slave;

        public PseudoTerminal()
        {
            master = Check(posix_openpt(O_RDWR | O_NOCTTY));
            Check(grantpt(master));
            Check(unlockpt(master));
            Check(fcntl(master, F_SETFL, O_NONBLOCK));
            SlavePath = Marshal.PtrToStringAnsi(ptsname(master));
            // held open so that the master outlives the serial port's closes; raw, so that nothing is echoed
            slave = Check(open(SlavePath, O_RDWR | O_NOCTTY));
            var termios = new byte[256];
            Check(tcgetattr(slave, termios));
            cfmakeraw(termios);
            Check(tcsetattr(slave, TCSANOW, termios));
        }

        public string SlavePath { get; }

        // waits up to timeoutMs for bytes written to the slave; returns none when there are none
        public byte[] Read(int timeoutMs)
        {
            var fds = new[] { new PollFd { fd = master, events = POLLIN } };
            if (poll(fds, 1, timeoutMs) <= 0 || (fds[0].revents & POLLIN) == 0)
                return Array.Empty<byte>();
            var buffer = new byte[4096];
            long count = (long)read(master, buffer, (IntPtr)buffer.Length);
            return count > 0 ? buffer.AsSpan(0, (int)count).ToArray() : Array.Empty<byte>();
        }

        // bytes that the slave's reader leaves unread past the terminal's buffer are dropped
        public void Write(byte[] bytes)
        {
            write(master, bytes, (IntPtr)bytes.Length);
        }

        public void Dispose()
        {
            close(slave);
            close(master);
        }

        private static int Check(int result)
        {
            if (result < 0)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return result;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int fcntl(int fd, int command, int argument);
        [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int poll([In, Out] PollFd[] fds, uint count, int timeout);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
    }
}
