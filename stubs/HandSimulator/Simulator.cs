// Stand-in for devices: the BlueGiga BLE dongle, the hands behind it and their CPUs' bootloaders.
// The dongle is a pseudo-terminal registered in the WMI repository (stubs/System.Management) as a
// Win32_SerialPort. In command mode it answers at, ath, ats (then reports each hand, repeated) and
// atd <MAC> (then a transparent link to that hand); #R 0x0E drops the link, #l 1 tests it. Behind the
// link a hand answers the shared library; #R (cpu + 10) turns the link into that CPU's STK500v1
// bootloader, the subset avrdude -c arduino -p atmega328p uses, until it leaves programming mode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;

namespace HandSimulator
{
    public class Simulator : IDisposable
    {
        private enum Mode { Command, Scanning, Linked, Bootloader }

        private const byte InSync = 0x14, Ok = 0x10, EndOfCommand = 0x20;

        private readonly object gate = new object();
        private readonly PseudoTerminal terminal = new PseudoTerminal();
        private readonly List<byte> input = new List<byte>();
        private readonly string wmiInstance;
        private readonly Thread reader;
        private readonly Timer ticker;
        private volatile bool stopped;
        private Mode mode = Mode.Command;
        private int ticks;
        private int cpu;
        private int address;

        public Simulator(params SimulatedHand[] hands)
        {
            Hands = hands.Length > 0
                ? hands
                : new[] { new SimulatedHand("00:07:80:A1:00:01", true), new SimulatedHand("00:07:80:A1:00:02", false) };

            string folder = Path.Combine(ManagementObjectSearcher.RepositoryPath, "Win32_SerialPort");
            Directory.CreateDirectory(folder);
            wmiInstance = Path.Combine(folder, "HandSimulator" + Path.GetFileName(PortName));
            File.WriteAllLines(wmiInstance, new[]
            {
                "DeviceID=" + PortName,
                "Caption=Bluegiga Bluetooth Low Energy (" + PortName + ")",
                "Availability=3"
            });

            reader = new Thread(ReadLoop) { IsBackground = true, Name = "HandSimulator" };
            reader.Start();
            ticker = new Timer(_ => Tick(), null, 100, 100);
        }

        public IReadOnlyList<SimulatedHand> Hands { get; }

        public string PortName => terminal.SlavePath;

        public SimulatedHand LinkedHand { get; private set; }

        // the dongle reports that the link to the hand was lost
        public void DropLink()
        {
            lock (gate)
            {
                if (LinkedHand == null)
                    return;
                LinkedHand.Polling = false;
                LinkedHand = null;
                mode = Mode.Command;
                Send(SimulatedHand.Packet('R', 0x01));
            }
        }

        public void Alarm(bool raised)
        {
            lock (gate)
            {
                if (mode == Mode.Linked)
                    Send(SimulatedHand.Packet('A', 0, (byte)(raised ? 1 : 0)));
            }
        }

        // bytes the dongle passes on as they are
        public void Send(byte[] bytes)
        {
            terminal.Write(bytes);
        }

        public void Dispose()
        {
            stopped = true;
            ticker.Dispose();
            reader.Join();
            terminal.Dispose();
            File.Delete(wmiInstance);
        }

        private void ReadLoop()
        {
            while (!stopped)
            {
                byte[] bytes = terminal.Read(100);
                if (bytes.Length == 0)
                    continue;
                lock (gate)
                {
                    input.AddRange(bytes);
                    Process();
                }
            }
        }

        // while scanning, each hand is reported again; while linked and live, the hand sends its sensors and battery
        private void Tick()
        {
            lock (gate)
            {
                ticks++;
                if (mode == Mode.Scanning && ticks % 3 == 0)
                {
                    foreach (SimulatedHand hand in Hands)
                    {
                        byte[] mac = hand.MacAddress.Split(':').Select(b => Convert.ToByte(b, 16)).Reverse().ToArray();
                        Send(SimulatedHand.Packet('l', 2, mac.Concat(new[] { (byte)(hand.LeftHand ? 1 : 0), (byte)hand.BluetoothMajor, (byte)hand.BluetoothMinor }).ToArray()));
                    }
                }
                if (mode == Mode.Linked && LinkedHand.Polling)
                {
                    Send(LinkedHand.SensorSample());
                    if (ticks % 10 == 0)
                        Send(LinkedHand.BatterySample());
                }
            }
        }

        private void Send(string line)
        {
            Send(Encoding.ASCII.GetBytes(line + "\r\n"));
        }

        private void Process()
        {
            int before;
            do
            {
                before = input.Count;
                switch (mode)
                {
                    case Mode.Command:
                    case Mode.Scanning:
                        ProcessCommand();
                        break;
                    case Mode.Linked:
                        ProcessLinked();
                        break;
                    case Mode.Bootloader:
                        ProcessBootloader();
                        break;
                }
            }
            while (input.Count > 0 && input.Count != before);
        }

        private void ProcessCommand()
        {
            if (input[0] == '#')
            {
                byte[] packet = TakePacket();
                if (packet != null && packet[1] == 'R' && packet[2] == 0x0E)
                    Send(SimulatedHand.Packet('R', 0x0E));
                else if (packet != null && packet[1] == 'l')
                    Send(SimulatedHand.Packet('l', 1));
                return;
            }
            if (!char.IsLetter((char)input[0]))
            {
                input.RemoveAt(0);
                return;
            }
            int end = input.IndexOf((byte)'\r');
            if (end < 0)
                return;
            string line = Encoding.ASCII.GetString(input.GetRange(0, end).ToArray()).Trim();
            input.RemoveRange(0, end + 1);
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0].ToLowerInvariant())
            {
                case "at":
                case "ath":
                    mode = Mode.Command;
                    Send(words[0]);
                    break;
                case "ats":
                    mode = Mode.Scanning;
                    Send(words[0]);
                    break;
                case "atd":
                    SimulatedHand hand = Hands.FirstOrDefault(h => words.Length > 1 && string.Equals(h.MacAddress, words[1], StringComparison.OrdinalIgnoreCase));
                    if (hand == null)
                        break;
                    LinkedHand = hand;
                    mode = Mode.Linked;
                    Send("CALL " + hand.MacAddress + " 00");
                    break;
            }
        }

        private void ProcessLinked()
        {
            int start = input.IndexOf((byte)'#');
            if (start != 0)
            {
                input.RemoveRange(0, start < 0 ? input.Count : start);
                return;
            }
            byte[] packet = TakePacket();
            if (packet == null)
                return;
            char type = (char)packet[1];
            int parameter = packet[2];
            if (type == 'R' && parameter == 0x0E)
            {
                LinkedHand.Polling = false;
                LinkedHand = null;
                mode = Mode.Command;
                Send(SimulatedHand.Packet('R', 0x0E));
            }
            else if (type == 'R' && parameter >= 10 && parameter <= 13)
            {
                LinkedHand.Polling = false;
                cpu = parameter - 10;
                mode = Mode.Bootloader;
                Send(SimulatedHand.Packet('R', parameter));
            }
            else if (type == 'l')
            {
                Send(SimulatedHand.Packet('l', 1));
            }
            else
            {
                foreach (byte[] reply in LinkedHand.Handle(type, parameter, packet.Skip(4).Take(packet.Length - 5).ToArray()))
                    Send(reply);
            }
        }

        // a whole packet with a good checksum, or null while it is incomplete; bad bytes are dropped
        private byte[] TakePacket()
        {
            if (input.Count < 4)
                return null;
            int length = input[3];
            if (length < 5)
            {
                input.RemoveAt(0);
                return null;
            }
            if (input.Count < length)
                return null;
            byte[] packet = input.GetRange(0, length).ToArray();
            if ((byte)packet.Take(length - 1).Sum(b => b) != packet[length - 1])
            {
                input.RemoveAt(0);
                return null;
            }
            input.RemoveRange(0, length);
            return packet;
        }

        private void ProcessBootloader()
        {
            int length = input[0] switch
            {
                0x30 or 0x50 or 0x51 or 0x75 => 2,
                0x41 => 3,
                0x55 => 4,
                0x74 => 5,
                0x56 => 6,
                0x42 => 22,
                0x45 => input.Count > 1 ? input[1] + 2 : int.MaxValue,
                0x64 => input.Count > 2 ? ((input[1] << 8) | input[2]) + 5 : int.MaxValue,
                _ => 0
            };
            if (length == 0)
            {
                input.RemoveAt(0);
                return;
            }
            if (input.Count < length)
                return;
            byte[] command = input.GetRange(0, length).ToArray();
            input.RemoveRange(0, length);
            if (command[length - 1] != EndOfCommand)
            {
                Send(new byte[] { 0x15 });
                return;
            }
            byte[] flash = LinkedHand.Flash[cpu];
            var reply = new List<byte> { InSync };
            switch (command[0])
            {
                case 0x41:
                    reply.Add(0x04);
                    break;
                case 0x75:
                    reply.AddRange(new byte[] { 0x1E, 0x95, 0x0F });
                    break;
                case 0x55:
                    address = (command[1] | (command[2] << 8)) * 2;
                    break;
                case 0x64:
                    int size = (command[1] << 8) | command[2];
                    Array.Copy(command, 4, flash, address, Math.Min(size, flash.Length - address));
                    break;
                case 0x74:
                    int count = (command[1] << 8) | command[2];
                    reply.AddRange(Enumerable.Range(address, count).Select(a => a < flash.Length ? flash[a] : (byte)0xFF));
                    break;
                case 0x56:
                    reply.Add(0x00);
                    break;
                case 0x51:
                    mode = Mode.Linked;
                    break;
            }
            reply.Add(Ok);
            Send(reply.ToArray());
        }
    }
}
