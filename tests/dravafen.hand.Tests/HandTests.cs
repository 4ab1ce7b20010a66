/*
 * Drives EdgeSharedLibraryConnector against HandSimulator through Session, usually already
 * connected to the first simulated hand. Each test first sets up Events.Next waits for the events
 * it expects, then acts, then awaits them. Settings tests change values and call Reconnect, so a
 * value that passes came back over a fresh connection rather than from what was just set. Some
 * tests read the simulated hand's raw Configuration image, where setting n is a 16-bit value
 * starting at byte 2 × (n − 1). The last two tests turn polling off and push raw bytes through
 * Simulator.Send to test packet handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.sharedlibraryconnector;
using Xunit;

namespace dravafen.hand.Tests
{
    // The jobs that reach the hand, through the connector and HandSimulator.
    [Collection("Device")]
    public class HandTests
    {
        [Fact]
        public async Task ScanningFindsBothHands()
        {
            await using var session = await Session.Start();
            // The simulator's dongle must be seen before any scan can find a hand.
            Assert.True(session.Hand.BlueGigaBlePresent());

            // Each Scan waits only for the found event carrying that hand's MAC, so each result is
            // matched to its hand whatever order they arrive in.
            var left = await session.Scan(session.Simulator.Hands[0]);
            var right = await session.Scan(session.Simulator.Hands[1]);

            // The two simulated hands differ in the last MAC byte and in side.
            Assert.Equal("00:07:80:A1:00:01 Left v1.2", left.ToString());
            Assert.Equal("00:07:80:A1:00:02 Right v1.2", right.ToString());
        }

        [Fact]
        public async Task ADongleWhosePortCannotBeOpenedIsNotScanned()
        {
            ISharedLibraryInterface hand = new EdgeSharedLibraryConnector();
            await Session.Started(hand);
            // Session's module initializer points the WMI repository at a per-process temp folder,
            // so this serial-port entry is seen only by this test run.
            string folder = System.IO.Path.Combine(System.Management.ManagementObjectSearcher.RepositoryPath, "Win32_SerialPort");
            string dongle = System.IO.Path.Combine(folder, "gone");
            System.IO.Directory.CreateDirectory(folder);
            // The caption looks like the dongle's, but the device path names no port, so the
            // connector finds a dongle it cannot open. No Session runs here, so no simulated
            // dongle competes with it.
            System.IO.File.WriteAllLines(dongle, new[] { "DeviceID=/dev/jalmevan-gone", "Caption=Bluegiga Bluetooth Low Energy (gone)" });
            try
            {
                // Subscribed before scanning, because the scan itself raises DongleIssue.
                var issue = Events.Next<NullEventArgs>(h => hand.DongleIssue += h, h => hand.DongleIssue -= h);

                Assert.False(hand.ScanForAvailableHands());
                await issue;
            }
            finally
            {
                // Deleted even when an assertion fails; otherwise every later test in the run
                // would see the unopenable dongle.
                System.IO.File.Delete(dongle);
            }
        }

        [Fact]
        public async Task WithoutADongleThereIsNothingToScan()
        {
            // Without a Session there is no Simulator and nothing answers as a dongle. Started
            // only waits for the library to load.
            ISharedLibraryInterface hand = new EdgeSharedLibraryConnector();
            await Session.Started(hand);

            Assert.False(hand.BlueGigaBlePresent());
            Assert.False(hand.ScanForAvailableHands());
        }

        [Fact]
        public async Task ConnectingReadsTheHandsConfiguration()
        {
            await using var session = await Session.Start();
            // Written into the hand's image before connecting, so a 3 returned later can only have
            // come from reading the hand.
            session.Linked.Configuration[0] = 3;    // DualSensorMode, the first setting of the image
            var raised = new List<string>();
            session.Hand.ConnectingToHand += (s, e) => raised.Add("ConnectingToHand");
            session.Hand.ReadingStarted += (s, e) => raised.Add("ReadingStarted");
            session.Hand.ConnectedToHand += (s, e) => raised.Add("ConnectedToHand");
            // Battery and sensor waits are set before Connect, because the first polled readings
            // can arrive while Connect is still awaiting. 80 is the simulator's battery level.
            var battery = Events.Next<IntEventArgs>(h => session.Hand.BatteryLevelChanged += h, h => session.Hand.BatteryLevelChanged -= h);
            session.Linked.OpenSensor = 120;
            var sensors = Events.Next<ObjectEventArgs>(h => session.Hand.SensorData += h, h => session.Hand.SensorData -= h);

            await session.Connect();

            Assert.Equal(new[] { "ConnectingToHand", "ReadingStarted", "ConnectedToHand" }, raised);
            Assert.True(session.Hand.IsConnectedToHand());
            Assert.Equal(3, await session.Hand.getDualSensorMode());
            Assert.Equal(80, (await battery).Value);
            Assert.Equal(120, (await sensors).Value.openSensorInput);
        }

        [Fact]
        public async Task AssignedGripsAreKeptByTheHand()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;

            // Positions are 1-based here while the returned array is 0-based. Position 5 of button
            // 2 comes back at index 4, and position 1 of button 1 at index 0.
            await hand.AssignGripToButton(2, 5, 21);
            await hand.AssignGripToButton(1, 1, 0);
            // These setters return nothing to await; the Reconnect after them is what shows the
            // values were kept.
            hand.setIdleGripReturnEnabled(true);
            hand.setGlobalIdleReturnGrip(7);
            await session.Reconnect();

            Assert.Equal(21, ((object[])await hand.GetGripsForButton(2))[4]);
            Assert.Equal(0, ((object[])await hand.GetGripsForButton(1))[0]);
            Assert.True(await hand.getIdleGripReturnEnabled());
            Assert.Equal(7, await hand.getGlobalIdleReturnGrip());
        }

        [Fact]
        public async Task PreviewedGripsBecomeTheHandsCurrentGrip()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;
            // Grip 12 on button 2, position 3 is what the button-and-position preview below must
            // select.
            await hand.AssignGripToButton(2, 3, 12);

            var grip = Events.Next<IntEventArgs>(h => hand.CurrentGripDidChange += h, h => hand.CurrentGripDidChange -= h);
            await hand.SendGripPreviewWithGripId(7);
            Assert.Equal(7, (await grip).Value);

            // A fresh wait is needed because the earlier one already completed on grip 7. Both the
            // grip and button waits are in place before the preview that raises them.
            grip = Events.Next<IntEventArgs>(h => hand.CurrentGripDidChange += h, h => hand.CurrentGripDidChange -= h);
            var button = Events.Next<IntEventArgs>(h => hand.CurrentButtonIndexDidChange += h, h => hand.CurrentButtonIndexDidChange -= h);
            await hand.SendGripPreviewWithButtonAndPosition(2, 3);
            Assert.Equal(12, (await grip).Value);
            Assert.Equal((2, 3), ((await button).Value, (await button).Value2));
            dynamic current = await hand.GetCurrentButtonIndex();
            Assert.Equal((2, 3), ((int)current.button, (int)current.index));

            // A position preview changes no grip; it only reaches the simulated hand as
            // PreviewPosition.
            await hand.SendGripPreviewWithPosition(128);
            Assert.Equal(128, session.Linked.PreviewPosition);
        }

        [Fact]
        public async Task SensorSettingsAreKeptByTheHandWhileItStreams()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;
            // The interface setters return nothing to await, while setOpenGain and
            // setOpenSaturationThreshold are awaited through the concrete connector. Both kinds
            // are checked, including a negative gain.
            hand.setOpenSmoothing(2.5);
            hand.setCloseGain(-1);
            hand.setOpenNoiseThreshold(30);
            hand.setCloseSaturationThreshold(220);
            var connector = (EdgeSharedLibraryConnector)hand;
            await connector.setOpenGain(3.0);
            await connector.setOpenSaturationThreshold(210.0);
            session.Linked.CloseSensor = 201;
            // Waiting for a sample with the new close reading means the settings go out while the
            // hand streams, before Reconnect reads them back.
            var sample = Events.Next<ObjectEventArgs>(h => hand.SensorData += h, h => hand.SensorData -= h, e => e.Value.closeSensorInput == 201);

            await sample;
            await session.Reconnect();

            Assert.Equal(2.5, await hand.getOpenSmoothing());
            Assert.Equal(-1, await hand.getCloseGain());
            Assert.Equal(30, await hand.getOpenNoiseThreshold());
            Assert.Equal(220, await hand.getCloseSaturationThreshold());
            Assert.Equal(3, await hand.getOpenGain());
            Assert.Equal(210, await hand.getOpenSaturationThreshold());
            // After reconnecting, an awaited setter overwrites the −1 kept earlier.
            await connector.setCloseGain(-2.0);
            Assert.Equal(-2, await hand.getCloseGain());
        }

        [Fact]
        public async Task AnEditedCustomGripIsKeptByTheHand()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;

            // The thumb and ring setters take no grip id, so they act on the grip opened by
            // BeginEditGrip, which must come first. Grip 19 is one of the custom grips.
            hand.BeginEditGrip(19);
            hand.setCustomGripName(19, "Cup");
            hand.setCustomThumbOpenPosition(17);
            hand.setCustomRingMustHoldToClose(true);
            await session.Reconnect();

            dynamic grip = await hand.getCustomGripWithId(19);
            Assert.Equal("Cup", grip.customName);
            Assert.Equal(17, grip.thumbOpenPosition);
            Assert.True(grip.ringMustHoldToClose);
            // The new name must also show in the available-grips list, not only in the grip's own
            // record.
            Assert.Equal("Cup", (await hand.GetAvailableGrips()).Grips.Single(g => g.id == 19).customGripName);
        }

        [Fact]
        public async Task AdvancedSettingsAreKeptByTheHand()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;

            hand.setSensorCount(1);
            hand.setSwapChannelAB(true);
            hand.setOneSensorRegripTimer(25);
            hand.setHoldOpenPeriod(700);
            hand.setFineControlFlag1(true);
            await session.Reconnect();

            Assert.Equal(1, await hand.getSensorCount());
            Assert.True(await hand.getSwapChannelAB());
            Assert.Equal(25, await hand.getOneSensorRegripTimer());
            Assert.Equal(700, await hand.getHoldOpenPeriod());
            Assert.True(await hand.getFineControlFlag1());
        }

        [Fact]
        public async Task GlobalGripSettingsAreKeptByTheHand()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;

            // Math.Round turns 80 × 2.55 into 204, the whole number the getter returns after the
            // reconnect.
            hand.setMouseClickForce(Math.Round(80 * 2.55, 0));
            hand.setGlobalEcoMode(true);
            hand.setEnableEEPROMCounters(false);
            hand.setGlobalIdleReturnTimer(30);
            // A negative stall current must keep its sign through the round trip.
            hand.setGlobalOpenStallCurrent(-200);
            await session.Reconnect();

            Assert.Equal(204, await hand.getMouseClickForce());
            Assert.True(await hand.getGlobalEcoMode());
            Assert.False(await hand.getEnableEEPROMCounters());
            Assert.Equal(30, await hand.getGlobalIdleReturnTimer());
            Assert.Equal(-200, await hand.getGlobalOpenStallCurrent());
        }

        [Fact]
        public async Task AGameIsJudgedFromTheSensorStream()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;
            // All three game waits are set before StartGame. The end wait gets its own 20-second
            // timeout because the game must run to its end.
            var started = Events.Next<ObjectEventArgs>(h => hand.GameStarted += h, h => hand.GameStarted -= h);
            var judged = Events.Next<ObjectEventArgs>(h => hand.GameData += h, h => hand.GameData -= h,
                e => ((object[])e.Value.checkpoints).Any(c => ((dynamic)c).status == "SUCCEEDED"));
            var ended = Events.Next<ObjectEventArgs>(h => hand.GameEnd += h, h => hand.GameEnd -= h, timeout: TimeSpan.FromSeconds(20));
            // Starts at once and flips OpenSensor between 0 and 230 every 150 ms, giving the
            // pulses the game judges. The using declaration disposes the timer when the test ends.
            using var pulses = new System.Threading.Timer(_ => session.Linked.OpenSensor = session.Linked.OpenSensor == 0 ? 230 : 0, null, 0, 150);

            // Game 2 is Double Pulse in the list GetAllGames returns, and that same entry is read
            // back below.
            hand.StartGame(2, "OPEN");

            Assert.Equal("OPEN", (await started).Value.options.sensor);
            await judged;
            dynamic end = (await ended).Value;
            // The final score of 3 becomes the open sensor's best score. lastPlayed is in Unix
            // milliseconds and must fall within the last minute.
            Assert.Equal(3, end.score);
            dynamic doublePulse = ((object[])await hand.GetAllGames())[2];
            Assert.Equal(3, doublePulse.scores.open.bestScore);
            Assert.True(DateTimeOffset.FromUnixTimeMilliseconds((long)doublePulse.scores.open.lastPlayed) > DateTimeOffset.Now.AddMinutes(-1));
        }

        [Fact]
        public async Task AMissedCheckpointFailsAndAStoppedGameEnds()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;
            // Nothing in this test drives the close sensor, so the first checkpoint of game 0 is
            // expected to fail.
            var failed = Events.Next<ObjectEventArgs>(h => hand.GameData += h, h => hand.GameData -= h,
                e => ((dynamic)((object[])e.Value.checkpoints)[0]).status == "FAILED");
            var ended = Events.Next<ObjectEventArgs>(h => hand.GameEnd += h, h => hand.GameEnd -= h);

            hand.StartGame(0, "CLOSE");
            await failed;
            // Stopping after a failed checkpoint still raises GameEnd, with a score of 0.
            hand.StopGame();

            Assert.Equal(0, (await ended).Value.score);
        }

        [Fact]
        public async Task ARestoredBackupIsWrittenToTheHand()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;
            // The export is UTF-8 JSON. One setting and one grip's name are changed in it before
            // it is imported again.
            var backup = Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(await hand.ExportConfiguration()));
            backup["settings"]["LongHoldOpen"] = 2500;
            backup["grips"][23]["customName"] = "Keys";
            // Both waits are set before the import, which raises the notification and then the
            // completion.
            var notified = Events.Next<NotifyEventArgs>(h => hand.NotifyRaised += h, h => hand.NotifyRaised -= h);
            var restored = Events.Next<NullEventArgs>(h => hand.RestoreComplete += h, h => hand.RestoreComplete -= h);

            await hand.ImportConfiguration(System.Text.Encoding.UTF8.GetBytes(backup.ToString()));

            Assert.Equal("RestoredHeader", (await notified).TitleResource);
            await restored;
            // Checked in the raw image before reconnecting: LongHoldOpen is the 58th 16-bit value,
            // so it starts at byte 2 × 57 = 114.
            Assert.Equal(2500, BitConverter.ToInt16(session.Linked.Configuration, 2 * 57));    // LongHoldOpen, the 58th setting
            await session.Reconnect();
            Assert.Equal(2500, await hand.getLongHoldOpen());
            Assert.Equal("Keys", (await hand.GetAvailableGrips()).Grips.Single(g => g.id == 23).customGripName);
        }

        [Fact]
        public async Task DiagnosticsReportTheHandsTests()
        {
            // The prepare callback runs before connecting, so the simulated hand fails its motor
            // test while the configuration test still passes.
            await using var session = await Session.Connected(h => h.MotorTestPasses = false);
            var hand = session.Hand;
            var started = Events.Next<ObjectEventArgs>(h => hand.DiagnosticsStarted += h, h => hand.DiagnosticsStarted -= h);
            var updated = Events.Next<ObjectEventArgs>(h => hand.DiagnosticsUpdated += h, h => hand.DiagnosticsUpdated -= h);
            var ended = Events.Next<ObjectEventArgs>(h => hand.DiagnosticsEnded += h, h => hand.DiagnosticsEnded -= h);

            hand.BeginDiagnostics();

            // summary[0] is the configuration test and summary[1] the motor test. The failure's
            // reason is listed in information.
            Assert.Equal("Configuration Test", (await started).Value.summary[0].title);
            Assert.Equal("Succeeded", (await updated).Value.summary[0].status);
            dynamic motors = (await ended).Value.summary[1];
            Assert.Equal("Motor Test", motors.title);
            Assert.Equal("Failed", motors.status);
            Assert.Contains("Motor 2 stalled", (object[])motors.information);
        }

        [Fact]
        public async Task DeviceInformationComesFromTheHand()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;

            // These strings come from the simulated hand's information.
            Assert.Equal("12.1", await hand.getFirmwareVersion());
            Assert.Equal("0 1F 2 33", await hand.getSerialCode());
            Assert.Equal("2.7", await hand.getMotorController2Version());
            Assert.Equal("36.5", await hand.getCPUTemperature());
            Assert.Equal("2026-11-02 Motor 2 stall", await hand.getAlarmLog1());
            Assert.Equal("57", await hand.getPowerCycleCounter());

            // resetPowerCycleCounter returns before the hand has acted, so the test polls the
            // simulator until its entry reads "0" before asking the getter.
            hand.resetPowerCycleCounter();
            await Events.Until(() => session.Linked.Information[27] == "0");
            Assert.Equal("0", await hand.getPowerCycleCounter());
        }

        [Fact]
        public async Task AFactoryResetWritesTheDefaultsToTheHand()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;
            var notices = new List<string>();
            hand.NotifyRaised += (s, e) => notices.Add(e.TitleResource);

            await hand.ResetConfiguration();
            Assert.Equal(new[] { "ResettingToDefaultHeader", "FactoryDefaultCompleteHeader" }, notices);
            Assert.Equal(40, BitConverter.ToInt16(session.Linked.Configuration, 2 * 9));    // CloseNoiseThreshold, the 10th setting
            // Reconnecting shows the defaults came back from the hand, including EEPROM counters
            // switched back on.
            await session.Reconnect();

            Assert.Equal(40, await hand.getCloseNoiseThreshold());
            Assert.True(await hand.getEnableEEPROMCounters());
        }

        [Fact]
        public async Task ChangesWaitForASaveWhenAutoSaveIsOff()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;
            // With auto-save off, a setter only marks the configuration out of sync. The hand's
            // image keeps its old byte at 2 × 72 = 144 until WriteToHand.
            hand.SetAutoSaveEnabled(false);
            var outOfSync = Events.Next<NullEventArgs>(h => hand.ConfigOutOfSync += h, h => hand.ConfigOutOfSync -= h);

            hand.setPatternChangeSpeed(99);    // the 73rd setting of the image
            await outOfSync;
            Assert.NotEqual(99, session.Linked.Configuration[2 * 72]);
            var writing = Events.Next<NullEventArgs>(h => hand.WritingStarted += h, h => hand.WritingStarted -= h);
            var inSync = Events.Next<NullEventArgs>(h => hand.ConfigInSync += h, h => hand.ConfigInSync -= h);
            // WriteToHand returns true, and WritingStarted then ConfigInSync follow once the byte
            // has reached the hand.
            Assert.Equal(true, await hand.WriteToHand());
            await writing;
            await inSync;
            Assert.Equal(99, session.Linked.Configuration[2 * 72]);

            // Changing the hand's image directly shows that LoadFromHand reads from the hand
            // rather than returning the 99 written before.
            session.Linked.Configuration[2 * 72] = 42;
            var read = Events.Next<NullEventArgs>(h => hand.ReadingCompletedSuccessfully += h, h => hand.ReadingCompletedSuccessfully -= h);
            Assert.Equal(true, await hand.LoadFromHand());
            await read;
            Assert.Equal(42, await hand.getPatternChangeSpeed());
        }

        [Fact]
        public async Task TheHandsAlarmIsReported()
        {
            await using var session = await Session.Connected();
            var triggered = Events.Next<NullEventArgs>(h => session.Hand.AlarmTriggered += h, h => session.Hand.AlarmTriggered -= h);
            var stopped = Events.Next<NullEventArgs>(h => session.Hand.AlarmStopped += h, h => session.Hand.AlarmStopped -= h);

            session.Simulator.Alarm(true);
            await triggered;
            session.Simulator.Alarm(false);
            await stopped;
        }

        [Fact]
        public async Task DisconnectingDropsTheLink()
        {
            await using var session = await Session.Connected();
            var disconnected = Events.Next<IntEventArgs>(h => session.Hand.DisconnectedFromHand += h, h => session.Hand.DisconnectedFromHand -= h);
            var stopped = Events.Next<NullEventArgs>(h => session.Hand.PollingStopped += h, h => session.Hand.PollingStopped -= h);
            // Subscribed before the eco-mode change, so the late ConfigInSync of its save is
            // caught.
            var lateSync = Events.Next<NullEventArgs>(h => session.Hand.ConfigInSync += h, h => session.Hand.ConfigInSync -= h);
            session.Hand.setGlobalEcoMode(true);

            session.Hand.CleanDisconnect();

            await disconnected;
            await stopped;
            // The simulator, not only the connector, must have let go of the link.
            await Events.Until(() => session.Simulator.LinkedHand == null);
            // the save's ConfigInSync comes a second later (LibEventHandler delays it), after the link is gone
            await lateSync;
            Assert.False(session.Hand.IsConnectedToHand());
            // A scan afterwards must find the same hand again, so the dongle stays usable.
            await session.Scan(session.Linked);
        }

        [Fact]
        public async Task AHandThatNeverAnswersIsDisconnectedAndScanningResumes()
        {
            await using var session = await Session.Start();
            await session.Scan(session.Linked);
            var disconnected = Events.Next<IntEventArgs>(h => session.Hand.DisconnectedFromHand += h, h => session.Hand.DisconnectedFromHand -= h);

            // This MAC belongs to neither simulated hand (theirs end 00:01 and 00:02), so nothing
            // answers it. After CleanDisconnectForShutdown, DisconnectedFromHand must come, and a
            // scan must still find the other hand.
            await session.Hand.ConnectToHand("00:07:80:3C:5D:99");
            session.Hand.CleanDisconnectForShutdown();

            await disconnected;
            Assert.False(session.Hand.IsConnectedToHand());
            await session.Scan(session.Simulator.Hands[1]);
        }

        [Fact]
        public async Task ALostLinkDisconnects()
        {
            await using var session = await Session.Connected();
            var disconnected = Events.Next<IntEventArgs>(h => session.Hand.DisconnectedFromHand += h, h => session.Hand.DisconnectedFromHand -= h);
            var stopped = Events.Next<NullEventArgs>(h => session.Hand.PollingStopped += h, h => session.Hand.PollingStopped -= h);

            // The link is lost on the simulator side only, with no call to the connector, and both
            // events must still come.
            session.Simulator.DropLink();

            await disconnected;
            await stopped;
            Assert.False(session.Hand.IsConnectedToHand());
        }

        [Fact]
        public async Task ErrorsAndNotificationsAreRaised()
        {
            await using var session = await Session.Connected();
            var hand = session.Hand;
            var error = Events.Next<IntEventArgs>(h => hand.ErrorRaised += h, h => hand.ErrorRaised -= h);
            var notified = Events.Next<NotifyEventArgs>(h => hand.NotifyRaised += h, h => hand.NotifyRaised -= h, e => e.TitleResource == "BackupCompleteTitle");
            var dismissed = Events.Next<StringEventArgs>(h => hand.NotificationDismissed += h, h => hand.NotificationDismissed -= h);

            // Text that is not a backup makes ImportConfiguration throw and raises error 3.
            await Assert.ThrowsAnyAsync<Exception>(() => hand.ImportConfiguration(System.Text.Encoding.UTF8.GetBytes("not a backup")));
            hand.RaiseNotification("BackupCompleteTitle", "BackupCompleteMessage", "BackupCompleteButtonText");
            hand.DismissNotification();

            Assert.Equal(3, (await error).Value);
            Assert.Equal("BackupCompleteMessage", (await notified).MessageResource);
            await dismissed;

            // the program shows each code it raises (1 upgrade file, 2 no reply, 3 backup) with its strings
            string strings = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "../../../../../dravafen.hand.ui.win/Properties/Resources.resx"));
            // The resource file is read relative to the test output folder. Codes are padded to
            // four digits, so code 1 needs Error0001Title and Error0001.
            foreach (int code in new[] { 1, 2, 3 })
            {
                Assert.Contains($"<data name=\"Error{code:0000}Title\"", strings);
                Assert.Contains($"<data name=\"Error{code:0000}\"", strings);
            }
        }

        [Fact]
        public async Task APacketWithABadChecksumIsDroppedAndTheNextRead()
        {
            await using var session = await Session.Connected();
            // With polling off, the only battery readings are those sent below; the filter skips
            // the simulator's usual 80.
            session.Linked.Polling = false;
            var battery = Events.Next<IntEventArgs>(h => session.Hand.BatteryLevelChanged += h, h => session.Hand.BatteryLevelChanged -= h, e => e.Value != 80);

            // Two packets arrive in one send. The first fails its checksum and must be dropped
            // without losing the second, whose reading is 66.
            session.Simulator.Send(new byte[] { 0x40, 0x42, 0x00, 0x06, 0x05, 0x00, 0x40, 0x42, 0x00, 0x06, 0x42, 0xCA });

            Assert.Equal(66, (await battery).Value);
        }

        [Fact]
        public async Task APacketSplitAcrossTwoReadsIsJoined()
        {
            await using var session = await Session.Connected();
            session.Linked.Polling = false;
            var grip = Events.Next<IntEventArgs>(h => session.Hand.CurrentGripDidChange += h, h => session.Hand.CurrentGripDidChange -= h);

            // One packet is sent as two parts 100 ms apart, so they reach the connector in
            // separate reads. The connector must hold the first three bytes until the rest arrive.
            session.Simulator.Send(new byte[] { 0x40, 0x47, 0x00 });
            await Task.Delay(100);
            session.Simulator.Send(new byte[] { 0x06, 0x09, 0x96 });

            Assert.Equal(9, (await grip).Value);
        }
    }
}
