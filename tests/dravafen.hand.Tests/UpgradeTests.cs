/*
 * Flashes upgrade packages through the connector while connected to the simulated hand. Hex builds
 * Intel HEX text, Package zips it with an index into a temp file, and Upgrade starts
 * BeginUpgradeFirmware and collects every UpgradeMessage until UpgradeFinished. A successful
 * upgrade finishes with an empty message and leaves each CPU's image at the start of its Flash
 * area. Failures show up in the finished text or as an error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using dravafen.hand.interfaces.eventargs;
using Xunit;

namespace dravafen.hand.Tests
{
    // BeginUpgradeFirmware through the connector, avrdude and the simulated hand's bootloaders.
    [Collection("Device")]
    public class UpgradeTests
    {
        /// <summary>
        /// Known patterns to compare against flash. i × 7 wraps past 255, so byte 37 is 3; the
        /// driver image counts down from 255 to 236.
        /// </summary>
        private static readonly byte[] MainFirmware = Enumerable.Range(0, 48).Select(i => (byte)(i * 7)).ToArray();
        private static readonly byte[] DriverFirmware = Enumerable.Range(0, 20).Select(i => (byte)(255 - i)).ToArray();

        // Intel HEX: data records of 16 bytes, then the end record
        private static string Hex(byte[] data, bool badChecksum = false)
        {
            var lines = new List<string>();
            // Each record holds up to 16 bytes. The 48-byte image gives three full records at
            // addresses 0, 16 and 32; the 20-byte image gives one of 16 bytes and one of 4 bytes
            // at address 16.
            for (int address = 0; address < data.Length; address += 16)
            {
                // The record starts with its length, the address high and low bytes, and record
                // type 0 for data, followed by the data bytes.
                byte[] record = new[] { (byte)Math.Min(16, data.Length - address), (byte)(address >> 8), (byte)address, (byte)0 }
                    .Concat(data.Skip(address).Take(16)).ToArray();
                // The checksum is the two's complement of the record's byte sum. badChecksum adds
                // 1, so every record fails its check.
                byte checksum = (byte)(-record.Sum(b => b) + (badChecksum ? 1 : 0));
                lines.Add(":" + Convert.ToHexString(record) + checksum.ToString("X2"));
            }
            lines.Add(":00000001FF");
            return string.Join("\n", lines) + "\n";
        }

        private static string Package(params (string Name, string Text)[] entries)
        {
            // A unique temp path is used because BeginUpgradeFirmware takes a file path, not a
            // stream.
            string path = Path.Combine(Path.GetTempPath(), "upgrade-" + Guid.NewGuid() + ".upg");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var (name, text) in entries)
                {
                    using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                    writer.Write(text);
                }
            }
            return path;
        }

        private static async Task<(List<string> Messages, string Finished)> Upgrade(Session session, string package)
        {
            var hand = session.Hand;
            var messages = new List<string>();
            // The handler and the final copy lock the same list, so messages raised on another
            // thread are not lost or read mid-change.
            hand.UpgradeMessage += (s, e) => { lock (messages) messages.Add(e.Value); };
            var starting = Events.Next<NullEventArgs>(h => hand.UpgradeStarting += h, h => hand.UpgradeStarting -= h);
            // The whole flash gets 60 seconds before the wait gives up.
            var finished = Events.Next<StringEventArgs>(h => hand.UpgradeFinished += h, h => hand.UpgradeFinished -= h, timeout: TimeSpan.FromSeconds(60));

            hand.BeginUpgradeFirmware(package);

            await starting;
            string result = (await finished).Value;
            lock (messages)
                return (messages.ToList(), result);
        }

        [Fact]
        public async Task EachCpuOfThePackageIsFlashed()
        {
            await using var session = await Session.Connected();
            string package = Package(("index.txt", "0 main.hex\n1 driver1.hex\n"), ("main.hex", Hex(MainFirmware)), ("driver1.hex", Hex(DriverFirmware)));

            var (messages, finished) = await Upgrade(session, package);

            Assert.True(string.IsNullOrEmpty(finished), finished);
            Assert.Contains(messages, m => m.StartsWith("Updating CPU 0"));
            Assert.Contains(messages, m => m.StartsWith("Updating CPU 1"));
            Assert.Contains("Firmware Upgrade Process Complete", messages);
            // Only the first bytes of each Flash area are compared with the image written there.
            Assert.Equal(MainFirmware, session.Linked.Flash[0].Take(MainFirmware.Length));
            Assert.Equal(DriverFirmware, session.Linked.Flash[1].Take(DriverFirmware.Length));
        }

        [Fact]
        public async Task ACorruptHexFileStopsTheUpgrade()
        {
            await using var session = await Session.Connected();
            string package = Package(("index.txt", "0 main.hex\n"), ("main.hex", Hex(MainFirmware, badChecksum: true)));

            var (_, finished) = await Upgrade(session, package);

            Assert.Contains("Error 11 Detected", finished);
        }

        [Fact]
        public async Task AnUnreadablePackageRaisesError1()
        {
            await using var session = await Session.Connected();
            var error = Events.Next<IntEventArgs>(h => session.Hand.ErrorRaised += h, h => session.Hand.ErrorRaised -= h);

            // A package file that does not exist must raise error 1.
            session.Hand.BeginUpgradeFirmware(Path.Combine(Path.GetTempPath(), "no-such-package.upg"));

            Assert.Equal(1, (await error).Value);
        }
    }
}
