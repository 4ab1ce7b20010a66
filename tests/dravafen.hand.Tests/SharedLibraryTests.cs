using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.sharedlibraryconnector;
using Newtonsoft.Json.Linq;
using Xunit;

namespace dravafen.hand.Tests
{
    // The shared library through the connector as the program creates it, with no hand connected.
    public class SharedLibraryTests : IAsyncLifetime
    {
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

            Assert.Equal(Enumerable.Range(1, 23), grips.Select(g => g.id));
            Assert.Equal(Enumerable.Range(19, 5), grips.Where(g => g.isCustomGrip).Select(g => g.id));
        }

        [Fact]
        public async Task SettingsAreReadBackAsSet()
        {
            connector.setCloseGain(2);
            connector.setOpenSmoothing(1.5);
            connector.setSwapChannelAB(true);

            Assert.Equal(2, await connector.getCloseGain());
            Assert.IsType<int>(await connector.getCloseGain());
            Assert.Equal(1.5, await connector.getOpenSmoothing());
            Assert.Equal(true, await connector.getSwapChannelAB());
        }

        [Fact]
        public async Task EditingACustomGripRenamesIt()
        {
            var started = Events.Next<IntEventArgs>(h => connector.EditingGripStarted += h, h => connector.EditingGripStarted -= h);
            connector.BeginEditGrip(20);
            Assert.Equal(20, (await started).Value);

            var renamed = Events.Next<IntStringEventArgs>(h => connector.EditedCustomGripName += h, h => connector.EditedCustomGripName -= h);
            connector.setCustomGripName(20, "Mug");
            connector.setCustomIndexOpenPosition(42);
            connector.setCustomAntiSlipEnabled(true);
            Assert.Equal("Mug", (await renamed).Value);

            Assert.Equal("Mug", (await connector.GetAvailableGrips()).Grips.Single(g => g.id == 20).customGripName);
            dynamic grip = await connector.getCustomGripWithId(20);
            Assert.Equal(42, grip.indexOpenPosition);
            Assert.True(grip.antiSlipEnabled);
            Assert.Equal("Mug", grip.customName);
        }

        [Fact]
        public async Task ABackupIsExportedAndRestored()
        {
            byte[] exported = await connector.ExportConfiguration();
            var backup = JObject.Parse(Encoding.UTF8.GetString(exported));
            Assert.Equal(24, ((JArray)backup["grips"]).Count);

            backup["settings"]["HoldOpenPeriod"] = 1234;
            backup["buttons"][1][4] = 21;
            backup["grips"][22]["customName"] = "Pen";
            var restored = Events.Next<NullEventArgs>(h => connector.RestoreComplete += h, h => connector.RestoreComplete -= h);
            connector.ImportConfiguration(Encoding.UTF8.GetBytes(backup.ToString()));
            await restored;

            Assert.Equal(1234, await connector.getHoldOpenPeriod());
            Assert.Equal(21, ((object[])await connector.GetGripsForButton(2))[4]);
            Assert.Equal("Pen", (await connector.GetAvailableGrips()).Grips.Single(g => g.id == 22).customGripName);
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
        public async Task TheFiveGamesAreListed()
        {
            dynamic games = await connector.GetAllGames();

            Assert.Equal(new[] { "Hold", "Long Hold", "Double Pulse", "Co-contraction", "Long Co-contraction" },
                ((object[])games).Select(g => (string)((dynamic)g).name));
            Assert.Equal(3, games[0].scores.open.maxScore);
        }

        [Fact]
        public async Task ALibraryErrorFaultsTheCall()
        {
            await Assert.ThrowsAnyAsync<Exception>(() => connector.GetGripsForButton(3));
        }
    }
}
