/*
 * Feeds FirmwareUpgrader malformed upgrade packages and checks the error text that its Finished
 * event reports. Each package is built as an in-memory zip archive, and the error number in the
 * text shows which check refused it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.IO.Ports;
using System.Threading.Tasks;
using dravafen.hand.firmware;
using Xunit;

namespace dravafen.hand.Tests
{
    // FirmwareUpgrader names its temp folder by the second, and the dongle is one: device tests run one at a time.
    [Collection("Device")]
    public class FirmwareUpgraderTests
    {
        /// <summary>
        /// Writes each (Name, Text) pair as a zip entry and starts the upgrader on that stream. It
        /// then blocks for up to ten seconds for the first Finished message and fails the test if
        /// none comes. TrySetResult keeps a second Finished from throwing.
        /// </summary>
        private static string Upgrade(params (string Name, string Text)[] entries)
        {
            var package = new MemoryStream();
            // leaveOpen is true, so the stream stays usable after the archive is disposed, which
            // is when the zip's central directory is written.
            using (var zip = new ZipArchive(package, ZipArchiveMode.Create, true))
            {
                foreach (var (name, text) in entries)
                {
                    using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                    writer.Write(text);
                }
            }
            var upgrader = new FirmwareUpgrader(new SerialPort("unused"), package);
            var finished = new TaskCompletionSource<string>();
            upgrader.Finished += message => finished.TrySetResult(message);
            upgrader.Start();
            Assert.True(finished.Task.Wait(TimeSpan.FromSeconds(10)), "upgrade did not finish");
            return finished.Task.Result;
        }

        [Fact]
        public void PackageWithoutIndexIsRefused()
        {
            string error = Upgrade(("main.hex", ":00000001FF\n"));
            Assert.Contains("Error 4 Detected", error);
            Assert.Contains("missing index", error);
        }

        [Fact]
        public void IndexWithUnknownCpuIsRefused()
        {
            string error = Upgrade(("index.txt", "5 main.hex\n"), ("main.hex", ":00000001FF\n"));
            Assert.Contains("Error 2 Detected", error);
        }

        [Fact]
        public void IndexNamingAMissingHexFileIsRefused()
        {
            string error = Upgrade(("index.txt", "0 main.hex\n1 driver1.hex\n"), ("main.hex", ":00000001FF\n"));
            Assert.Contains("Error 3 Detected", error);
            Assert.Contains("driver1.hex", error);
        }
    }
}
