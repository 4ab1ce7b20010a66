using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.interfaces.interfacemodels;
using dravafen.hand.sharedlibraryconnector;
using HandSimulator;

namespace dravafen.hand.Tests
{
    // The connector as the program creates it, with HandSimulator as the dongle and the hands, connected to
    // a hand the way MainWindow connects: scan, then CleanDisconnectForShutdown and ConnectToHand.
    public sealed class Session : IAsyncDisposable
    {
        [ModuleInitializer]
        internal static void UseOwnWmiRepository()
        {
            // Runs once when the test assembly loads, before any session is made. The process id
            // keeps test runs that happen at the same time apart.
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", Path.Combine(Path.GetTempPath(), "jalmevan-tests-" + Environment.ProcessId));
        }

        public Simulator Simulator { get; } = new Simulator();
        public ISharedLibraryInterface Hand { get; } = new EdgeSharedLibraryConnector();
        public SimulatedHand Linked => Simulator.Hands[0];

        private Session()
        {
        }

        // Init() loads the library as Edge does, at once when the engine is free, else after what is waiting;
        // until then the connector answers with its stand-in grips
        public static async Task Started(ISharedLibraryInterface hand)
        {
            hand.Init();
            DateTime end = DateTime.Now + Events.Timeout;
            // The connector returns this very object until the library is loaded. Comparing
            // references means loaded grips with equal content still end the wait. It polls every
            // 20 ms until Events.Timeout.
            while (ReferenceEquals(await hand.GetAvailableGrips(), sharedlibraryconnector.dummy.Grips.AvailableGrips))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("the shared library did not load");
                await Task.Delay(20);
            }
        }

        // a session that fails to start or connect leaves no dongle behind for the next one
        public static async Task<Session> Start(Action<SimulatedHand> prepare = null, bool connect = false)
        {
            var session = new Session();
            try
            {
                await Started(session.Hand);
                // The hand is prepared after the library is up but before any scan, so the
                // connector first sees it already prepared.
                prepare?.Invoke(session.Linked);
                if (connect)
                    await session.Connect();
                return session;
            }
            catch
            {
                await session.DisposeAsync();
                throw;
            }
        }

        public static Task<Session> Connected(Action<SimulatedHand> prepare = null)
        {
            return Start(prepare, connect: true);
        }

        public async Task<ScanResult> Scan(SimulatedHand hand)
        {
            // This subscribes before the scan begins, so a hand reported at once is not missed.
            // The MAC filter ignores any other simulated hand.
            var found = Events.Next<ObjectEventArgs>(h => Hand.NotifyOfHandHandFoundWhileScanning += h, h => Hand.NotifyOfHandHandFoundWhileScanning -= h,
                e => ((ScanResult)e.Value).GetMacAddress().ToString(":") == hand.MacAddress);
            if (!Hand.ScanForAvailableHands())
                throw new InvalidOperationException("no dongle");
            return (ScanResult)(await found).Value;
        }

        public async Task Connect()
        {
            ScanResult found = await Scan(Linked);
            // All three waits subscribe before ConnectToHand, because any of these events may fire
            // before it returns.
            var connected = Events.Next<NullEventArgs>(h => Hand.ConnectedToHand += h, h => Hand.ConnectedToHand -= h);
            var polling = Events.Next<NullEventArgs>(h => Hand.PollingStarted += h, h => Hand.PollingStarted -= h);
            var inSync = Events.Next<NullEventArgs>(h => Hand.ConfigInSync += h, h => Hand.ConfigInSync -= h);
            Hand.CleanDisconnectForShutdown();
            await Hand.ConnectToHand(found.GetMacAddress().ToString(":"));
            await Task.WhenAll(connected, polling, inSync);
        }

        public async Task Reconnect()
        {
            // This subscribes before CleanDisconnect, which may raise the event before returning.
            var disconnected = Events.Next<IntEventArgs>(h => Hand.DisconnectedFromHand += h, h => Hand.DisconnectedFromHand -= h);
            Hand.CleanDisconnect();
            await disconnected;
            await Connect();
        }

        // the link is dropped before the dongle goes: a port left open on a gone dongle blocks its writer,
        // and each port left open keeps a reading thread busy
        public async ValueTask DisposeAsync()
        {
            try
            {
                // It waits only when a link exists; otherwise no event would come and the wait
                // would run to its timeout.
                if (Hand.IsConnectedToHand())
                {
                    var disconnected = Events.Next<IntEventArgs>(h => Hand.DisconnectedFromHand += h, h => Hand.DisconnectedFromHand -= h);
                    Hand.CleanDisconnect();
                    await disconnected;
                }
            }
            finally
            {
                Simulator.Dispose();
                // as in the program when the dongle is gone: a scan that finds none closes the port it held
                Hand.ScanForAvailableHands();
            }
        }
    }
}
