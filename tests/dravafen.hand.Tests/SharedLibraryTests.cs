/*
 * Runs library calls that need no hand through a freshly created connector. InitializeAsync waits
 * until the shared library has loaded, and the tests then check the grips, auto-save, event
 * callbacks, a hand-only command and the game list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.sharedlibraryconnector;
using Xunit;

namespace dravafen.hand.Tests
{
    // The shared library through the connector as the program creates it, with no hand connected.
    public class SharedLibraryTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own connector.
        /// </summary>
        private readonly ISharedLibraryInterface connector = new EdgeSharedLibraryConnector();

        public Task InitializeAsync()
        {
            return Session.Started(connector);
        }

        public Task DisposeAsync()
        {
            return Task.CompletedTask;
        }

        [Fact]
        public async Task InitLoadsTheLibraryWithItsGrips()
        {
            var grips = (await connector.GetAvailableGrips()).Grips;

            // Grips are numbered 1 to 23, and the custom ones are the last five, 19 to 23.
            Assert.Equal(Enumerable.Range(1, 23), grips.Select(g => g.id));
            Assert.Equal(Enumerable.Range(19, 5), grips.Where(g => g.isCustomGrip).Select(g => g.id));
        }

        [Fact]
        public async Task AutoSaveIsSwitchedOffAndOn()
        {
            var disabled = Events.Next<NullEventArgs>(h => connector.AutoSaveDisabled += h, h => connector.AutoSaveDisabled -= h);
            connector.SetAutoSaveEnabled(false);
            await disabled;
            Assert.False(await connector.IsAutoSaveEnabled());

            var enabled = Events.Next<NullEventArgs>(h => connector.AutoSaveEnabled += h, h => connector.AutoSaveEnabled -= h);
            connector.SetAutoSaveEnabled(true);
            await enabled;
            Assert.True(await connector.IsAutoSaveEnabled());
        }

        [Fact]
        public async Task TheLibrarysEventCallbacksComplete()
        {
            // A LibEventHandler built directly on the connector receives the library's callbacks.
            // Each callback returns a Task<object> that must complete, and DiagnosticsEnded must
            // also raise the connector's event.
            var events = new LibEventHandler((EdgeSharedLibraryConnector)connector);
            var ended = Events.Next<ObjectEventArgs>(h => connector.DiagnosticsEnded += h, h => connector.DiagnosticsEnded -= h);

            await (Task<object>)events.DiagnosticsEnded(new { summary = new object[0] });
            await ended;
            await (Task<object>)events.ConfigInSync(null);
        }

        [Fact]
        public async Task ACommandForAHandFailsWithoutOne()
        {
            // No hand is connected, so this command must fail rather than complete.
            await Assert.ThrowsAnyAsync<Exception>(() => ((EdgeSharedLibraryConnector)connector).MirrorSlotTransfer(2));
        }

        [Fact]
        public async Task TheFiveGamesAreListed()
        {
            dynamic games = await connector.GetAllGames();

            Assert.Equal(new[] { "Hold", "Long Hold", "Double Pulse", "Co-contraction", "Long Co-contraction" },
                ((object[])games).Select(g => (string)((dynamic)g).name));
            // The first game, Hold, has an open-sensor maximum score of 3.
            Assert.Equal(3, games[0].scores.open.maxScore);
        }
    }
}
