// Part of the HandSimulator stand-in (devices): one prosthetic hand behind the dongle's link. It keeps its
// configuration image and its information, and answers the shared library's requests as the protocol at the
// top of jslib/main.js says. Plain: no timing model, no failure injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace HandSimulator
{
    public class SimulatedHand
    {
        public const int ConfigurationSize = 512;
        private const int BlockSize = 32;
        private const int PowerCycleCounter = 27;

        public SimulatedHand(string macAddress, bool leftHand)
        {
            MacAddress = macAddress.ToUpperInvariant();
            LeftHand = leftHand;
        }

        public string MacAddress { get; }
        public bool LeftHand { get; }
        public int BluetoothMajor { get; set; } = 1;
        public int BluetoothMinor { get; set; } = 2;

        public byte[] Configuration { get; } = new byte[ConfigurationSize];

        // by the index of INFORMATION in jslib/main.js
        public string[] Information { get; } =
        {
            "12.1", "3.2", "1 2A 3", "0 1F 2 33", "2.7", "2.7", "2.7", "2.7", "0", "125:42:10", "36.5", "41",
            "2026-11-02 Motor 2 stall", "", "", "", "", "", "1",
            "1520", "1488", "1402", "1380", "2210", "640", "0", "0", "57"
        };

        public int OpenSensor { get; set; }
        public int CloseSensor { get; set; }
        public int BatteryLevel { get; set; } = 80;
        public bool MotorTestPasses { get; set; } = true;

        public bool Polling { get; set; }
        public int CurrentGrip { get; private set; }
        public int CurrentButton { get; private set; } = 1;
        public int CurrentIndex { get; private set; } = 1;
        public int PreviewPosition { get; private set; }

        // each CPU's flash, written by its bootloader
        public byte[][] Flash { get; } = Enumerable.Range(0, 4).Select(_ => Enumerable.Repeat((byte)0xFF, 32768).ToArray()).ToArray();

        public override string ToString()
        {
            return string.Format("{0} {1} v{2}.{3}", MacAddress, LeftHand ? "Left" : "Right", BluetoothMajor, BluetoothMinor);
        }

        internal static byte[] Packet(char type, int channel, params byte[] payload)
        {
            var bytes = new List<byte> { (byte)'@', (byte)type, (byte)channel, (byte)(payload.Length + 5) };
            bytes.AddRange(payload);
            bytes.Add((byte)bytes.Sum(b => b));
            return bytes.ToArray();
        }

        internal IEnumerable<byte[]> Handle(char type, int parameter, byte[] payload)
        {
            switch (type)
            {
                case 'C':
                    var block = new byte[BlockSize];
                    if (parameter * BlockSize < ConfigurationSize)
                        Array.Copy(Configuration, parameter * BlockSize, block, 0, BlockSize);
                    yield return Packet(type, parameter, block);
                    break;
                case 'W':
                    int length = Math.Min(payload.Length, ConfigurationSize - parameter * BlockSize);
                    if (length > 0)
                        Array.Copy(payload, 0, Configuration, parameter * BlockSize, length);
                    yield return Packet(type, parameter);
                    break;
                case 'I':
                    string text = parameter < Information.Length ? Information[parameter] : "";
                    yield return Packet(type, parameter, Encoding.UTF8.GetBytes(text));
                    break;
                case 'Z':
                    Information[PowerCycleCounter] = "0";
                    yield return Packet(type, parameter);
                    break;
                case 'P':
                    Polling = parameter == 1;
                    yield return Packet(type, parameter);
                    if (Polling)
                        yield return Packet('B', 0, (byte)BatteryLevel);
                    break;
                case 'K':
                    yield return Packet(type, parameter, (byte)CurrentButton, (byte)CurrentIndex);
                    break;
                case 'V':
                    yield return Packet(type, parameter);
                    if (parameter == 2)
                    {
                        PreviewPosition = payload[0];
                        break;
                    }
                    CurrentGrip = payload[payload.Length - 1];
                    yield return Packet('G', 0, (byte)CurrentGrip);
                    if (parameter == 1)
                    {
                        CurrentButton = payload[0];
                        CurrentIndex = payload[1];
                        yield return Packet('K', 0, (byte)CurrentButton, (byte)CurrentIndex);
                    }
                    break;
                case 'D':
                    string findings = MotorTestPasses
                        ? "Motor 1 OK\nMotor 2 OK\nMotor 3 OK\nMotor 4 OK"
                        : "Motor 1 OK\nMotor 2 stalled\nMotor 3 OK\nMotor 4 OK";
                    yield return Packet(type, parameter, new[] { (byte)(MotorTestPasses ? 0 : 1) }.Concat(Encoding.UTF8.GetBytes(findings)).ToArray());
                    break;
                default:
                    yield return Packet(type, parameter);
                    break;
            }
        }

        internal byte[] SensorSample()
        {
            return Packet('S', 0, (byte)OpenSensor, (byte)CloseSensor);
        }

        internal byte[] BatterySample()
        {
            return Packet('B', 0, (byte)BatteryLevel);
        }
    }
}
