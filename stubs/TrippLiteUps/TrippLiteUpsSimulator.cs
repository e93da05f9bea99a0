/*
 * Stand-in for a Tripp Lite UPS at the far end of its serial cable, for the tests of the Tripp Lite
 * UPS devices. It opens a pseudo-terminal pair and answers, on the master side, the status polls
 * that the devices send to the slave side (PortName), from the power source set in OnBattery.
 * CS1 polls are ':' followed by a command letter and end with a carriage return; the status
 * command 'S' is answered with eight bytes, byte 4 non-zero on battery. CS2 polls are '~', a
 * two-digit address, 'P', a three-digit length and a command of that length; the status command
 * "STB" is answered with '~', the address, 'D', the three-digit payload length and the payload,
 * whose byte 4 is '3' on battery and '0' on AC. Other commands get no answer. Mono's SerialPort
 * opens the slave side only where the modem-line stand-in (stubs/PtyModemLines) is preloaded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Ellalin.Metrology.Hardware.Ups
{
    public sealed class TrippLiteUpsSimulator : IDisposable
    {
        private const int OpenReadWriteNoControllingTerminal = 0x0002 | 0x0100;
        private const short PollIn = 0x0001;

        private readonly int masterFd;
        private readonly Thread answeringThread;
        private readonly List<byte> received = new List<byte>();
        private volatile bool stopping;

        public TrippLiteUpsSimulator()
        {
            masterFd = posix_openpt(OpenReadWriteNoControllingTerminal);
            if (masterFd < 0 || grantpt(masterFd) != 0 || unlockpt(masterFd) != 0)
            {
                throw new InvalidOperationException("No pseudo-terminal: error " + Marshal.GetLastWin32Error());
            }
            PortName = Marshal.PtrToStringAnsi(ptsname(masterFd));
            answeringThread = new Thread(Answer) { IsBackground = true, Name = "TrippLiteUpsSimulator" };
            answeringThread.Start();
        }

        /// <summary>
        /// Gets the path of the slave side, the port the UPS device opens.
        /// </summary>
        public string PortName { get; private set; }

        /// <summary>
        /// Gets or sets whether the UPS runs on its battery; false means on AC.
        /// </summary>
        public bool OnBattery { get; set; }

        public void Dispose()
        {
            stopping = true;
            answeringThread.Join();
            close(masterFd);
        }

        private void Answer()
        {
            byte[] buffer = new byte[256];
            PollFd pollFd = new PollFd { Fd = masterFd, Events = PollIn };
            while (!stopping)
            {
                int count = 0;
                if (poll(ref pollFd, 1, 50) > 0 && (pollFd.Revents & PollIn) != 0)
                {
                    count = read(masterFd, buffer, (IntPtr)buffer.Length);
                }
                if (count <= 0)
                {
                    // Nothing to read, or the slave side is not open.
                    Thread.Sleep(20);
                    continue;
                }
                for (int i = 0; i < count; i++)
                {
                    received.Add(buffer[i]);
                }
                byte[] reply;
                while ((reply = TakeRequest()) != null)
                {
                    if (reply.Length > 0)
                    {
                        write(masterFd, reply, (IntPtr)reply.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first whole request off the received bytes and returns its answer (empty when
        /// it has none), or null while no whole request has arrived.
        /// </summary>
        private byte[] TakeRequest()
        {
            int start = received.FindIndex(b => b == (byte)':' || b == (byte)'~');
            if (start < 0)
            {
                received.Clear();
                return null;
            }
            received.RemoveRange(0, start);

            if (received[0] == (byte)':')
            {
                int end = received.IndexOf(0x0d);
                if (end < 0)
                {
                    return null;
                }
                bool status = end >= 1 && received[1] == (byte)'S';
                received.RemoveRange(0, end + 1);
                return status
                    ? new byte[] { 0x3a, 0x01, 0x00, 0x00, (byte)(OnBattery ? 0x01 : 0x00), 0x00, 0x00, 0x0d }
                    : new byte[0];
            }

            if (received.Count < 7)
            {
                return null;
            }
            int length;
            if (!int.TryParse(Encoding.ASCII.GetString(received.GetRange(4, 3).ToArray()), out length))
            {
                // Not a request: drop its start byte and look for the next one.
                received.RemoveAt(0);
                return new byte[0];
            }
            if (received.Count < 7 + length)
            {
                return null;
            }
            string address = Encoding.ASCII.GetString(received.GetRange(1, 2).ToArray());
            bool poll = received[3] == (byte)'P';
            string command = Encoding.ASCII.GetString(received.GetRange(7, length).ToArray());
            received.RemoveRange(0, 7 + length);
            if (!poll || command != "STB")
            {
                return new byte[0];
            }
            string payload = "0;0;" + (OnBattery ? "3" : "0") + ";0;0;0";
            return Encoding.ASCII.GetBytes("~" + address + "D" + payload.Length.ToString("000") + payload);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int poll(ref PollFd fds, uint count, int timeout);

        [DllImport("libc", SetLastError = true)]
        private static extern int read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern int write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern int close(int fd);
    }
}
