/*
 * Drives a serial BLE dongle through a state machine that scans for hands, connects to one by
 * address, frames incoming packets and hands the packets it does not handle itself to a dynamic
 * shared-library instance. Host callbacks (StartScan, StopScan, Disconnect, Write) and events from
 * ISharedLibraryInterface move CurrentConnectionStatus, and each step writes a text command or a
 * hex byte sequence to the dongle. A 10 ms polling timer reads the port into rxBuffer under the
 * SerialRxQueue lock, and ProcessRxBuffer either matches the echo the current state waits for or
 * splits the bytes into checksummed packets. Packets bound for the library go into
 * receivedBufferList under the InterfaceQueue lock, and a 5 ms timer drains that list one packet
 * per tick, so library calls are made outside the serial read path.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Management;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using EdgeJs;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.interfacemodels;
using System.Reflection;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public class LibBleHandler
    {
        /// <summary>
        /// Also the interval of AtTimer: while the scan waits for the dongle's echo, "at" is
        /// re-sent once per second.
        /// </summary>
        private const int SCAN_FOR_HANDS_TIMER_PERIOD = 1000;
        /// <summary>
        /// Marks the first byte of every framed packet; ProcessRxBuffer drops any bytes that come
        /// before it.
        /// </summary>
        private const byte AT_SIGN = 0x40;
        private const string CMD_AT = "at";
        private const string CMD_ATS = "ats";
        private const string CMD_ATH = "ath";
        private const string CMD_ATD = "atd";
        /// <summary>
        /// Hex text that StringToByteArray turns into raw bytes, sent to ask the hand to drop the
        /// link, both before a scan and inside CleanDisconnect2.
        /// </summary>
        private const string HAND_TO_DISCONNECT = "23520E05880A";
        /// <summary>
        /// Hex text for the link test that is sent, and re-sent by ConnectionRetryTimer, while the
        /// state is CONN_WaitingTestResponse.
        /// </summary>
        private const string REQUEST_LINK_TEST = "236C0105950A";

        /// <summary>
        /// Declaration order matters: IsHandAvailable compares with &gt;= Connected, so Connected,
        /// Syncing and Synced must stay after every scan and connect state.
        /// </summary>
        private enum ConnectionStatus
        {
            Disconnected = 0,
            SCAN_WaitingDiscFromHand,
            SCAN_WaitingAtResponse,
            SCAN_WaitingOnUserSelection,
            CONN_WaitingAtResponse,
            CONN_WaitingAthResponse,
            CONN_WaitingAtdResponse,
            CONN_WaitingTestResponse,
            Connected,
            Syncing,
            Synced, 
        };
        /// <summary>
        /// Read and written from timer threads, host callbacks and interface events; only the
        /// parsing path and the scan timers take SerialRxQueue around it.
        /// </summary>
        private ConnectionStatus CurrentConnectionStatus;
        /// <summary>
        /// Polls the port because DataReceived alone is not relied on; it is started from
        /// serialPort_DataReceived and stopped when the port is found closed or is closed.
        /// </summary>
        System.Timers.Timer serialReadTimer = new System.Timers.Timer();
        /// <summary>
        /// One-shot 100 ms timer that re-arms itself for as long as the link test stays unanswered.
        /// </summary>
        System.Timers.Timer ConnectionRetryTimer = new System.Timers.Timer();
        /// <summary>
        /// One-shot 5 ms timer; each tick passes one queued packet to LibInstance.
        /// </summary>
        System.Timers.Timer PassthroughReceivedDataTimer = new System.Timers.Timer();
        /// <summary>
        /// One-shot timer of TimeoutMs started after the scan's drop request, so the scan moves on
        /// even when the hand never sends its reset packet.
        /// </summary>
        System.Timers.Timer DisconnectTimer = new System.Timers.Timer();
        /// <summary>
        /// One-shot timer that re-sends "at" while the scan waits for the echo.
        /// </summary>
        System.Timers.Timer AtTimer = new System.Timers.Timer();
        /// <summary>
        /// Packets waiting for the library, oldest first; guarded by InterfaceQueue.
        /// </summary>
        List<List<byte>> receivedBufferList = new List<List<byte>>();
        /// <summary>
        /// Guards rxBuffer and packet parsing. DisconnectTimer and AtTimer take it too, so their
        /// state changes never interleave with a parse on the read timer.
        /// </summary>
        readonly object SerialRxQueue = new object();
        /// <summary>
        /// Guards receivedBufferList. ProcessPacket takes it while the read path already holds
        /// SerialRxQueue, so the two locks are taken in that order.
        /// </summary>
        readonly object InterfaceQueue = new object();

        /// <summary>
        /// We don't use semaphores here (see https://msdn.microsoft.com/en-us/library/system.threading.semaphore.aspx)
        /// because semaphores are not re-entrant by the same thread.
        ///
        /// And, in any case, they allow at most N threads to enter the locked code, which isn't what we want here.
        ///
        /// </summary>
        private const int TimeoutMs = 500;
        private const int MaxRetryCount = 30;
        /// <summary>
        /// Set and cleared by the UpgradeStarting and UpgradeFinished events; while set, Disconnect
        /// closes the port on its own thread instead of sending the drop sequence.
        /// </summary>
        private bool isUpgrading = false;
        /// <summary>
        /// Address saved by ConnectToHand and appended to the "atd" command once the "ath" echo
        /// arrives.
        /// </summary>
        private string handMacAddress;
        private PortManager portController = new PortManager();
        /// <summary>
        /// Bytes read but not yet consumed; ProcessRxBuffer removes matched echoes and whole
        /// packets from its front and keeps any partial tail for the next read.
        /// </summary>
        private List<byte> rxBuffer = new List<byte>();
        /// <summary>
        /// Chooses whether a successful dial is confirmed with a link test before DEVICE_CONNECTED
        /// is raised; the field starts false and no shown code sets it.
        /// </summary>
        private bool testBeforeSync;

        /// <summary>
        /// Dynamic shared-library object; only EmitEvent and DataReceived are called on it.
        /// </summary>
        public dynamic LibInstance { get; set; }
        
        private ISharedLibraryInterface HandInterface { get; set; }

        /// <summary>
        /// Host callback that takes a hand address as a string and starts the connect sequence
        /// through ConnectToHand; it always returns true.
        /// </summary>
        public Func<object, object> StartScan { get; set; }

        public Func<object, object> StopScan { get; set; }

        public Func<object, object> Disconnect { get; set; }

        public Func<object, object> Write { get; set; }

        internal PortManager PortController
        {
            get => portController;
            set => portController = value;
        }

        /// <summary>
        /// Wires the timers and builds the four host callbacks as async lambdas returning
        /// Task&lt;object&gt;, which fit the Func&lt;object, object&gt; properties because a Task
        /// is an object.
        /// </summary>
        public LibBleHandler()
        {
            // This timer works around a problem with serial port support:
            // see https://stackoverflow.com/questions/10238933/serialport-in-c-sharp for details.
            //
            serialReadTimer.Elapsed += SerialReadTimer_Elapsed;
            // Fires every 10 ms once started; ticks that find the parse lock busy are skipped
            // rather than queued.
            serialReadTimer.Interval = 10;
            serialReadTimer.AutoReset = true;   // Fire event every 10 ms

            PassthroughReceivedDataTimer.Elapsed += PassthroughReceivedDataTimer_Elapsed;
            // Stop followed by Start on this timer restarts the 5 ms wait, so a burst of queued
            // packets is drained from a single chain of ticks.
            PassthroughReceivedDataTimer.Interval = 5;
            PassthroughReceivedDataTimer.AutoReset = false;

            /// <summary>
            /// Timer for retry logic when win BLE transparent mode reset is detected, giving the hand time
            /// to return to service (after power up) and re-establish a link connection.  Every 100 ms, if the
            /// connection status is CONN_WaitingTestResponse, send a link connection test.
            /// </summary>
            ConnectionRetryTimer.Elapsed += ConnectionRetryTimer_Elapsed;
            ConnectionRetryTimer.Interval = 100;
            ConnectionRetryTimer.AutoReset = false;

            DisconnectTimer.Elapsed += DisconnectTimer_Elapsed;
            DisconnectTimer.Interval = TimeoutMs;
            DisconnectTimer.AutoReset = false;

            AtTimer.Elapsed += AtTimer_Elapsed;
            AtTimer.Interval = SCAN_FOR_HANDS_TIMER_PERIOD;
            AtTimer.AutoReset = false;

            this.StartScan = new Func<object, Task<object>>(async (arg) => {
                Trace(1, FuncPos.Entry, "CB:LibBleHandler::StartScan()");
                // A non-string argument makes this cast throw inside the returned task.
                string macAddress = (string)arg;
                bool returnValue = ConnectToHand(macAddress);


                Trace(1, FuncPos.Exit, "CB:LibBleHandler::StartScan()");
                return returnValue;
            });

            this.StopScan = new Func<object, Task<object>>(async (arg) => {
                Trace(1, FuncPos.Entry, "CB:LibBleHandler::StopScan() ");

                // Leaves the state Disconnected and reports a connection timeout to the interface;
                // no bytes are written to the dongle on this path.
                DisconnectFromHand();

                Trace(1, FuncPos.Exit, "CB:LibBleHandler::StopScan() ");
                return true;
            });

            this.Disconnect = new Func<object, Task<object>>(async (arg) => {
                Trace(1, FuncPos.Pending, "CB:LibBleHandler::Disconnect()");
                Disconnect2();

                return "ok";
            });

            this.Write = new Func<object, Task<object>>(async (arg) => {
                Trace(1, FuncPos.Entry, "CB:LibBleHandler::Write()");

                // The cast throws if the host passes anything other than a byte array.
                byte[] argBytes = (byte[])arg;
                bool retVal = Write2(ref argBytes);

                Trace(1, FuncPos.Exit, "CB:LibBleHandler::Write()");
                return retVal;
            });
        }

        /// <summary>
        /// Must run before any scan or connect, because later steps call HandInterface without a
        /// null check; the four subscriptions let the interface move the sync and upgrade states.
        /// </summary>
        public void Init(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;
            HandInterface.ConfigInSync += HandInterface_ConfigInSync;
            HandInterface.UpgradeStarting += HandInterface_UpgradeStarting;
            HandInterface.UpgradeFinished += HandInterface_UpgradeFinished;
            HandInterface.ReadingStarted += HandInterface_ReadingStarted;
        }
        
        /// <summary>
        /// Starts the connect chain from any state: "at" is sent here, and ProcessRxBuffer then
        /// moves at → ath → atd as each echo arrives. Returns true even if the port is closed and
        /// nothing was written.
        /// </summary>
        private bool ConnectToHand(string macAddress)
        {
            Trace(2, FuncPos.Entry, "CB:LibBleHandler::ConnectToHand called with arg " + macAddress);

            handMacAddress = macAddress;
            CurrentConnectionStatus = ConnectionStatus.CONN_WaitingAtResponse;
            WriteLineToDongle(CMD_AT);

            Trace(2, FuncPos.Exit, "CB:LibBleHandler::StartScan2()");
            return true;
        }

        private void DisconnectFromHand()
        {
            Trace(2, FuncPos.Entry, "CB:LibBleHandler::DisconnectFromHand() ");
            CurrentConnectionStatus = ConnectionStatus.Disconnected;
            ConnectionRetryTimer.Stop();
            HandInterface.OnConnectionTimeout();
            Trace(2, FuncPos.Exit, "CB:LibBleHandler::DisconnectFromHand()");
        }
        /// <summary>
        /// Chooses the disconnect path: while upgrading, the port is closed without talking to the
        /// hand; when already Disconnected nothing is done; otherwise the drop sequence is sent.
        /// </summary>
        private void Disconnect2()
        {
            Trace(2, FuncPos.Entry, "CB:LibBleHandler::Disconnect2()");

            if (isUpgrading)
            {
                /// <summary>
                /// There's no easy way of waiting sensibly for win BLE to finish the link disconnect sequence
                /// so we just close the port.
                ///
                /// However, on (at least) one WIN7 machine there is a bug that effectively makes the call
                /// to SerialPort.Close() block for 4189ms (sometimes more, sometimes less).  That's why we close
                /// the serial port on a separate thread.
                ///
                /// </summary>
                Trace(2, FuncPos.Mid, "CB:LibBleHandler::Disconnect2(): Invoked thread to close the serial port.");
                new System.Threading.Thread(CloseSerialPort).Start();
            }
            else if (CurrentConnectionStatus == ConnectionStatus.Disconnected)
            {
                Trace(2, FuncPos.Mid, "CB:LibBleHandler::Disconnect2(): No action: State == Disconnected");
            }
            else
            {
                Trace(2, FuncPos.Mid, "CB:LibBleHandler::Disconnect2(): Called CleanDisconnect2()");
                CleanDisconnect2(3);
            }
            Trace(2, FuncPos.Exit, "CB:LibBleHandler::Disconnect()");
        }

        /// <summary>
        /// Refuses writes unless the port is open and the state is Connected, Syncing or Synced. An
        /// empty array is treated as a successful write without touching the port.
        /// </summary>
        private bool Write2(ref byte[] bytes)
        {
            Trace(2, FuncPos.Entry, "CB:LibBleHandler::Write()");

            if (!PortController.IsOpen())
            {
                Trace(2, FuncPos.Exit, "CB:LibBleHandler::Write(): returned false:  port not open");
                return false;
            }
            if (!IsHandAvailable())
            {
                Trace(2, FuncPos.Exit, "CB:LibBleHandler::Write(): returned false : hand not available");
                return false;
            }
            if (bytes.Length != 0)
            {
                WriteToDongle(bytes);
                Trace(2, FuncPos.Exit, "CB:LibBleHandler::Write(): returned true : wrote to dongle");
            }

            return true;
        }

        /// <summary>
        /// Reopens the port without calling OnDongleIssue on failure, then runs CleanDisconnect2,
        /// which still sends nothing if the state is Disconnected.
        /// </summary>
        public void DisconnectAfterUpgrade()
        {
            int level = 1;
            Trace(level, FuncPos.Entry, "LibBleHandler::DisconnectAfterUpgrade():  Waiting");
            ConnectionRetryTimer.Stop();

            Trace(level, FuncPos.Mid, "LibBleHandler::DisconnectAfterUpgrade():  Running");
            SafelyOpenPortIfNeeded(true, level + 1);            
            CleanDisconnect2(level + 1);

            Trace(level, FuncPos.Exit, "LibBleHandler::DisconnectAfterUpgrade()");
        }
        /// <summary>
        /// Stops link-test retries and leaves the disconnect to the interface. Being async void, it
        /// returns to the caller at the first await, before the interface finishes.
        /// </summary>
        internal async void CleanDisconnectForShutdown()
        {
            Trace(1, FuncPos.Entry, "LibBleHandler::CleanDisconnectForShutdown()");

            ConnectionRetryTimer.Stop();
            await HandInterface.DisconnectFromHand(false);

            Trace(1, FuncPos.Exit, "LibBleHandler::CleanDisconnectForShutdown(): Already disconnected");

        }
        /// <summary>
        /// Does the same work as CleanDisconnectForShutdown; callers also return before the awaited
        /// interface call completes.
        /// </summary>
        internal async void CleanDisconnect()
        {

            Trace(1, FuncPos.Entry, "LibBleHandler::CleanDisconnect()");

            ConnectionRetryTimer.Stop();
            await HandInterface.DisconnectFromHand(false);

            Trace(1, FuncPos.Exit, "LibBleHandler::CleanDisconnect()");
        }

        /// <summary>
        /// Sends the drop request to the hand first, while the link still carries it, then "at" and
        /// "ath" to the dongle, and marks the state Disconnected. It does nothing when there is no
        /// port, when the port is closed or when the state is already Disconnected.
        /// </summary>
        private void CleanDisconnect2(int depth)
        {
            Trace(depth, FuncPos.Entry, "LibBleHandler::CleanDisconnect2()");

            ConnectionRetryTimer.Stop();

            if (PortController.SerialPort == null)
            {
                Trace(depth, FuncPos.Exit, "LibBleHandler::CleanDisconnect2(): No action: serialPort == null");
            }
            else if (!PortController.SerialPort.IsOpen)
            {
                Trace(depth, FuncPos.Exit, "LibBleHandler::CleanDisconnect2(): No action: serialPort.IsOpen == false");
            }
            else if (CurrentConnectionStatus == ConnectionStatus.Disconnected)
            {
                Trace(depth, FuncPos.Exit, "LibBleHandler::CleanDisconnect2(): No action: state == Disconnected");
            }
            else
            {
                WriteToDongle(StringToByteArray(HAND_TO_DISCONNECT));
                WriteLineToDongle(CMD_AT);
                WriteLineToDongle(CMD_ATH);
                CurrentConnectionStatus = ConnectionStatus.Disconnected;
            }

            Trace(depth, FuncPos.Exit, "LibBleHandler::CleanDisconnect2()");
        }

        /// <summary>
        /// Fallback for the scan: if the hand's reset packet (channel 0x0e) has not already moved
        /// the state on after TimeoutMs, start probing the dongle with "at".
        /// </summary>
        private void DisconnectTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            Trace(1, FuncPos.Pending, "LibBleHandler::DisconnectTimer_Elapsed()");
            lock (SerialRxQueue)
            {
                Trace(1, FuncPos.Entry, "LibBleHandler::DisconnectTimer_Elapsed()");

                // ProcessReset may have handled channel 0x0e first, in which case the state has
                // changed and this tick must not send a second "at" or start AtTimer again.
                if (CurrentConnectionStatus != ConnectionStatus.SCAN_WaitingDiscFromHand)
                {
                    Trace(1, FuncPos.Exit, "LibBleHandler::DisconnectTimer_Elapsed(): Ignored: Unexpected state");
                    return;
                }

                CurrentConnectionStatus = ConnectionStatus.SCAN_WaitingAtResponse;
                WriteLineToDongle(CMD_AT);
                AtTimer.Start();

                Trace(1, FuncPos.Exit, "LibBleHandler::DisconnectTimer_Elapsed()");
            }
        }


        /// <summary>
        /// Keeps re-sending "at" every second until ProcessRxBuffer sees the echo, stops this timer
        /// and leaves SCAN_WaitingAtResponse.
        /// </summary>
        private void AtTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            Trace(1, FuncPos.Pending, "LibBleHandler::AtTimer_Elapsed()");
            lock (SerialRxQueue)
            { 
                Trace(1, FuncPos.Entry, "LibBleHandler::AtTimer_Elapsed()");

                if (CurrentConnectionStatus != ConnectionStatus.SCAN_WaitingAtResponse)
                {
                    Trace(1, FuncPos.Exit, "LibBleHandler::AtTimer_Elapsed(): Ignored: Unexpected state");
                    return;
                }

                WriteLineToDongle(CMD_AT);
                AtTimer.Start();

                Trace(1, FuncPos.Exit, "LibBleHandler::DisconnectTimer_Elapsed()");
            }
        }


        /// <summary>
        /// Marks that the library has begun reading the hand's config; only Connected or Synced
        /// move to Syncing, and any other state is logged and left alone.
        /// </summary>
        private void HandInterface_ReadingStarted(object sender, dravafen.hand.interfaces.eventargs.NullEventArgs e)
        {
            Trace(1, FuncPos.Pending, "LibBleHandler::HandInterface_ReadingStarted()");
            Trace(1, FuncPos.Entry, "LibBleHandler::HandInterface_ReadingStarted()");

            switch (CurrentConnectionStatus)
            {
                case ConnectionStatus.Connected:
                case ConnectionStatus.Synced:

                    CurrentConnectionStatus = ConnectionStatus.Syncing;
                    break;

                case ConnectionStatus.Syncing:
                    break;

                default:
                    Trace(1, FuncPos.Mid, "LibBleHandler::HandInterface_ReadingStarted(): Invalid state space");
                    break;   // ignore
            }

            Trace(1, FuncPos.Exit, "LibBleHandler::HandInterface_ReadingStarted()");
        }



        private void HandInterface_UpgradeStarting(object sender, dravafen.hand.interfaces.eventargs.NullEventArgs e)
        {
            Trace(1, FuncPos.Pending, "LibBleHandler::HandInterface_UpgradeStarting()");
            Trace(1, FuncPos.Entry, "LibBleHandler::HandInterface_UpgradeStarting()");

            isUpgrading = true;

            Trace(1, FuncPos.Exit, "LibBleHandler::HandInterface_UpgradeStarting()");
        }

        private void HandInterface_UpgradeFinished(object sender, dravafen.hand.interfaces.eventargs.StringEventArgs e)
        {
            Trace(1, FuncPos.Pending, "LibBleHandler::HandInterface_UpgradeFinished()");
            Trace(1, FuncPos.Entry, "LibBleHandler::HandInterface_UpgradeFinished()");

            isUpgrading = false;

            Trace(1, FuncPos.Exit, "LibBleHandler::HandInterface_UpgradeFinished()");
        }

        /// <summary>
        /// Moves to Synced. From a state other than Syncing this is logged, but it still proceeds
        /// when the state is Connected or Synced, and returns only when no connection exists.
        /// </summary>
        private void HandInterface_ConfigInSync(object sender, dravafen.hand.interfaces.eventargs.NullEventArgs e)
        {
            Trace(1, FuncPos.Pending, "LibBleHandler::HandInterface_ConfigInSync()");
            Trace(1, FuncPos.Entry, "LibBleHandler::HandInterface_ConfigInSync()");

            if (CurrentConnectionStatus != ConnectionStatus.Syncing)
            {
                Trace(0, FuncPos.Mid, "LibBleHandler::HandInterface_ConfigInSync(): State space error: invalid entry state ");
                if (!IsConnected())
                    return;
            }
            CurrentConnectionStatus = ConnectionStatus.Synced;

            Trace(1, FuncPos.Exit, "LibBleHandler::HandInterface_ConfigInSync()");
        }

        internal bool ScanForAvailableHands()
        {
            Trace(1, FuncPos.Entry, "LibBleHandler::ScanForAvailableHands()");

            bool scanning = ScanForAvailableHands2(2);

            Trace(1, FuncPos.Exit, "LibBleHandler::ScanForAvailableHands()");
            return scanning;
        }

        /// <summary>
        /// Runs only from Disconnected or SCAN_WaitingOnUserSelection. It re-finds and reopens the
        /// port, which also resets the state to Disconnected, asks any linked hand to drop, and
        /// starts DisconnectTimer; the scan then continues in ProcessReset or
        /// DisconnectTimer_Elapsed.
        /// </summary>
        private bool ScanForAvailableHands2(int level)
        {
            Trace(level, FuncPos.Entry, "LibBleHandler::ScanForAvailableHands2()");

            switch (CurrentConnectionStatus)
            {
                case ConnectionStatus.Disconnected:
                    break;  // we can proceed
                    
                case ConnectionStatus.SCAN_WaitingOnUserSelection:
                    Trace(level, FuncPos.Mid, "LibBleHandler::ScanForAvailableHands2(): Already in ScanningForAllHands state");
                    // From SCAN_WaitingOnUserSelection a rescan reruns the whole sequence,
                    // including closing and reopening the port.
                    break; // Not obvious, but it's OK to kick this off again.
                    
                default:
                    Trace(level, FuncPos.Exit, "LibBleHandler::ScanForAvailableHands2(): Bailed out due to invalid state");
                    return false;
            }
            // Failing here leaves the state Disconnected, because FindAndSetSerialPort sets it
            // before it looks for a port.
            if (!FindAndSetSerialPort(level + 1))
            {
                Trace(level, FuncPos.Exit, "LibBleHandler::ScanForAvailableHands2(): Could not find an set serial port");
                return false;
            }
            if (!SafelyOpenPortIfNeeded(false, level + 1))
            {
                Trace(level, FuncPos.Exit, "LibBleHandler::ScanForAvailableHands2(): Bailed out: could not safely open port");
                return false;
            }
            CurrentConnectionStatus = ConnectionStatus.SCAN_WaitingDiscFromHand;
            WriteToDongle(StringToByteArray(HAND_TO_DISCONNECT));
            DisconnectTimer.Start();

            Trace(level, FuncPos.Exit, "LibBleHandler::ScanForAvailableHands2()");
            return true;
        }


        /// <summary>
        /// Timer assocs wait for link reconnect confirmation when BLE has been hand reset
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectionRetryTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // Re-sends the link test every 100 ms with no retry limit of its own; the loop stops
            // when a link answer on channel 1 moves the state to Connected, when the state changes
            // some other way, or when the port is found closed.
            Trace(1, FuncPos.Pending, "LibBleHandler::ConnectionRetryTimer_Elapsed()");
            Trace(1, FuncPos.Entry, "LibBleHandler::ConnectionRetryTimer_Elapsed()");

            if (CurrentConnectionStatus != ConnectionStatus.CONN_WaitingTestResponse)
            {
                Trace(1, FuncPos.Entry, "LibBleHandler::ConnectionRetryTimer_Elapsed(): Bailed out: Invalid state space");
                return;
            }
            // A closed port ends the retries with a connection timeout, and the timer is not
            // re-armed.
            if (!PortController.SerialPort.IsOpen)
            {
                Trace(1, FuncPos.Exit, "LibBleHandler::ConnectionRetryTimer_Elapsed(): Bailed out: Serial port is NOT open");
                HandInterface.OnConnectionTimeout();
                return;
            }
            WriteToDongle(StringToByteArray(REQUEST_LINK_TEST));
            ConnectionRetryTimer.Start();

            Trace(1, FuncPos.Exit, "LibBleHandler::ConnectionRetryTimer_Elapsed()");
        }

        
        /// <summary>
        /// This event does NOT fire reliably: see https://stackoverflow.com/questions/10238933/serialport-in-c-sharp
        /// So we use a timer to work around it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Only starts the polling timer; the bytes themselves are read in
            // SerialReadTimer_Elapsed.
            if ( !serialReadTimer.Enabled)
            {
                serialReadTimer.Start();
            }
        }

        /// <summary>
        /// This handler services SerialPort.DataReceived(), which is broken, at least on win7. Were it
        /// not, we would get an interrupt when something had been added to the serial port's in-queue.
        /// instead, this timer sets up a poll based work around: it works very well as you can see from
        /// the timestamps
        ///
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SerialReadTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // TryEnter does not wait: if a parse or a scan timer holds the lock, this tick does
            // nothing and the bytes stay in the port's queue for a later tick.
            if (Monitor.TryEnter(SerialRxQueue))
            {
                try
                {
                    int bytesToRead;

                    // Stopping the timer here ends polling until the next DataReceived after a
                    // reopen.
                    if (!PortController.IsOpen())
                    {
                        serialReadTimer.Stop();
                        Trace(1, FuncPos.Mid, "LibBleHandler::SerialReadTimer_Elapsed(): Serial port has closed");
                        return;
                    }

                    // Reads exactly the bytes already queued, so a packet split across reads is
                    // completed in rxBuffer on a later tick.
                    bytesToRead = PortController.SerialPort.BytesToRead;
                    if (bytesToRead > 0)
                    {
                        byte[] readBuffer = new byte[bytesToRead];
                        PortController.SerialPort.Read(readBuffer, 0, bytesToRead);

                        Trace(1, FuncPos.Mid, string.Format("LibBleHandler::SerialReadTimer_Elapsed() RxCount={0} [{1}]", bytesToRead, BitConverter.ToString(readBuffer)));
                        rxBuffer.AddRange(readBuffer);
                        ProcessRxBuffer(2);
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(SerialRxQueue);
                }
            }
        }

        /// <summary>
        /// In the four echo-waiting states it looks for one expected reply in the buffered text
        /// and, if found, consumes everything up to and including it and sends the next command. In
        /// every other state it loops over framed packets: [AT_SIGN][subtype][channel][total
        /// length]...[checksum], where byte 3 counts the whole packet.
        /// </summary>
        private void ProcessRxBuffer(int depth)
        {
            Trace(depth, FuncPos.Entry, "LibBleHandler::serialPort_ProcessRxBuffer()");

            ///
            ///  This function uses regular expressions where the response packet lengths vary depending upon
            ///  the setting of a variable at the ATx command level.
            ///
            /// 

            if (!PortController.IsOpen())
            {
                Trace(depth, FuncPos.Exit, "LibBleHandler::ProcessRxBuffer: Serial port is not open");
                return;
            }
            // In the echo states, packet framing is not applied, so any packets that arrive
            // meanwhile remain in rxBuffer until a later state parses them.
            if (CurrentConnectionStatus == ConnectionStatus.SCAN_WaitingAtResponse)
            {
                System.Text.RegularExpressions.Regex expression = new System.Text.RegularExpressions.Regex(@"[aA][tT]\r\n");
                string buffer = Encoding.ASCII.GetString(rxBuffer.ToArray());
                System.Text.RegularExpressions.Match match = expression.Match(buffer);
                if (match.Success)
                {
                    Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessRxBuffer: at response received");

                    AtTimer.Stop();
                    // Everything before the match is discarded together with it; for example a
                    // buffer "xxat\r\n" consumes all 6 bytes (index 2 plus length 4).
                    List<byte> discards = new List<byte>(rxBuffer.GetRange(0, match.Index + match.Length));
                    Trace(1, FuncPos.Mid, string.Format("Consumed={0} [{1}]", discards.Count, BitConverter.ToString(discards.ToArray())));

                    rxBuffer.RemoveRange(0, match.Index + match.Length);
                    CurrentConnectionStatus = ConnectionStatus.SCAN_WaitingOnUserSelection;
                    // "ats" starts the dongle's scan; found hands then arrive as link packets on
                    // channel 2 and are handled by ProcessLinkCommandResponse.
                    WriteLineToDongle(CMD_ATS);
                }
            }
            else if (CurrentConnectionStatus == ConnectionStatus.CONN_WaitingAtResponse)
            {
                System.Text.RegularExpressions.Regex expression = new System.Text.RegularExpressions.Regex(@"[aA][tT]\r\n");
                string buffer = Encoding.ASCII.GetString(rxBuffer.ToArray());
                System.Text.RegularExpressions.Match match = expression.Match(buffer);
                if (match.Success)
                {
                    Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessRxBuffer: at response received");

                    List<byte> discards = new List<byte>(rxBuffer.GetRange(0, match.Index + match.Length));
                    Trace(1, FuncPos.Mid, string.Format("Consumed={0} [{1}]", discards.Count, BitConverter.ToString(discards.ToArray())));

                    rxBuffer.RemoveRange(0, match.Index + match.Length);
                    CurrentConnectionStatus = ConnectionStatus.CONN_WaitingAthResponse;
                    WriteLineToDongle(CMD_ATH);
                }
            }
            else if (CurrentConnectionStatus == ConnectionStatus.CONN_WaitingAthResponse)
            {
                System.Text.RegularExpressions.Regex expression = new System.Text.RegularExpressions.Regex(@"[aA][tT][hH]\r\n");
                string buffer = Encoding.ASCII.GetString(rxBuffer.ToArray());
                System.Text.RegularExpressions.Match match = expression.Match(buffer);
                if (match.Success)
                {
                    Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessRxBuffer(): ath response received");

                    List<byte> discards = new List<byte>(rxBuffer.GetRange(0, match.Index + match.Length));
                    Trace(1, FuncPos.Mid, string.Format("Consumed={0} [{1}]", discards.Count, BitConverter.ToString(discards.ToArray())));

                    rxBuffer.RemoveRange(0, match.Index + match.Length);
                    CurrentConnectionStatus = ConnectionStatus.CONN_WaitingAtdResponse;
                    // The dial command needs the address stored by ConnectToHand.
                    WriteLineToDongle(CMD_ATD + " " + handMacAddress);
                }
            }
            else if (CurrentConnectionStatus == ConnectionStatus.CONN_WaitingAtdResponse)
            {
                // Waits for a reply line carrying six colon-separated hex pairs and one more hex
                // pair, each ending with CR LF.
                System.Text.RegularExpressions.Regex expression = new System.Text.RegularExpressions.Regex(@"CALL\s[0-9a-fA-F]{2}:[0-9a-fA-F]{2}:[0-9a-fA-F]{2}:[0-9a-fA-F]{2}:[0-9a-fA-F]{2}:[0-9a-fA-F]{2}\s[0-9a-fA-F]{2}\r\n");
                string buffer = Encoding.ASCII.GetString(rxBuffer.ToArray());
                System.Text.RegularExpressions.Match match = expression.Match(buffer);
                if (match.Success)
                {
                    Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessRxBuffer: atd response received");

                    List<byte> discards = new List<byte>(rxBuffer.GetRange(0, match.Index + match.Length));
                    Trace(1, FuncPos.Mid, string.Format("Consumed={0} [{1}]", discards.Count, BitConverter.ToString(discards.ToArray())));

                    rxBuffer.RemoveRange(0, match.Index + match.Length);

                    // With the flag false, the link counts as up as soon as the reply is seen.
                    if (testBeforeSync)
                    {
                        CurrentConnectionStatus = ConnectionStatus.CONN_WaitingTestResponse;
                        WriteToDongle(StringToByteArray(REQUEST_LINK_TEST));
                        ConnectionRetryTimer.Start();
                    }
                    else
                    {
                        LibInstance.EmitEvent(new { eventName = "DEVICE_CONNECTED", eventData = "" });
                        CurrentConnectionStatus = ConnectionStatus.Connected;
                    }
                }
            }
            else
            {
                // Each pass either consumes a whole packet, drops junk, or returns when the buffer
                // is empty or holds only part of a packet.
                while (true)
                { 
                    int startOfTransparentPacket;
                    int contentLen;
                    int totalMsgLen;

                    if (rxBuffer.Count == 0)
                    {
                        Trace(1, FuncPos.Exit, "LibBleHandler::ProcessRxBuffer(): buffer consumed");
                        return;
                    }

                    // A negative index means no start byte anywhere, so the whole buffer is junk
                    // and is cleared.
                    startOfTransparentPacket = rxBuffer.FindIndex(a => a == AT_SIGN);
                    if (startOfTransparentPacket > 0)
                    {
                        List<byte> discards = new List<byte>(rxBuffer);
                        discards.RemoveRange(startOfTransparentPacket, rxBuffer.Count - startOfTransparentPacket);
                        Trace(1, FuncPos.Mid, string.Format("Discarded={0} [{1}]", startOfTransparentPacket, BitConverter.ToString(discards.ToArray())));
                        rxBuffer.RemoveRange(0, startOfTransparentPacket);
                    }
                    else if (startOfTransparentPacket == 0)
                    {
                        // No action needed.
                    }
                    else
                    {
                        Trace(1, FuncPos.Mid, string.Format("Discarded={0} [{1}]", rxBuffer.Count, BitConverter.ToString(rxBuffer.ToArray())));
                        rxBuffer.Clear();
                        return;
                    }
                    // Four bytes are needed before the length byte at index 3 can be read.
                    if (rxBuffer.Count < 4)
                    {
                        Trace(depth, FuncPos.Exit, "LibBleHandler::ProcessRxBuffer(): Bailed out, message incomplete - Test 1");
                        return;
                    }

                    contentLen = rxBuffer[3];
                    // A zero length would never let the buffer shrink, so the four header bytes
                    // are dropped and scanning resumes.
                    if (contentLen == 0)
                    {
                        Trace(depth, FuncPos.Mid, string.Format("LibBleHandler::ProcessRxBuffer(): Message discarded: Invalid data: Message length was zero: 4 bytes removed[{0}]", BitConverter.ToString(rxBuffer.ToArray())));
                        rxBuffer.RemoveRange(0, 4);
                        continue;
                    }

                    // The length byte already includes header and checksum; for example a length
                    // of 5 means four bytes plus one checksum byte.
                    totalMsgLen = contentLen;
                    if (rxBuffer.Count < (totalMsgLen))
                    {
                        Trace(depth, FuncPos.Exit, "LibBleHandler::ProcessRxBuffer(): Bailed out, message incomplete - Test 2");
                        return;
                    }
                    List<byte> message = new List<byte>();
                    message.AddRange(rxBuffer.GetRange(0, totalMsgLen));
                    Trace(1, FuncPos.Mid, string.Format("LibBleHandler::ProcessRxBuffer(): message=[{0}]", BitConverter.ToString(message.ToArray())));
                    if (!ValidateChecksum(ref message))
                    {
                        Trace(depth, FuncPos.Mid, string.Format("LibBleHandler::ProcessRxBuffer(): Not a valid message: Invalid check sum [{0}]", BitConverter.ToString(message.ToArray())));
                        // Dropping only the start byte lets the next pass find a real packet that
                        // may begin inside the bytes just rejected.
                        rxBuffer.RemoveRange(0, 1);  // throw out the 0x40, resync at next pass
                        continue;
                    }

                    ProcessPacket(depth + 1, ref message);

                    // Removed only after ProcessPacket returns, so the packet stays at the front
                    // of rxBuffer while it is being handled.
                    rxBuffer.RemoveRange(0, totalMsgLen);  // discard this packet
                }
            }
        }

        /// <summary>
        /// Sends the packet by its subtype byte: 'R' packets go to the reset handler, 'l' packets
        /// to the link-response handler, and all other subtypes are queued for the library.
        /// </summary>
        private void ProcessPacket(int depth, ref List<byte> message)
        {
            Trace(depth, FuncPos.Mid, string.Format("LibBleHandler::ProcessPacket() {0}{1}[{2}] ", Convert.ToChar(message[0]), Convert.ToChar(message[1]), message[2]));

            byte packetSubType = message[1];

            switch (packetSubType)
            {
                case (byte)'R':
                    ProcessReset(depth + 1, message);
                    break;

                case (byte)'l':
                    ProcessLinkCommandResponse(depth + 1, message);
                    break;

                default:
                    // Only the enqueue and the timer restart happen under the lock; the library
                    // call happens later on the passthrough timer.
                    System.Threading.Monitor.Enter(InterfaceQueue);
                    try
                    {
                        receivedBufferList.Add(message);
                        PassthroughReceivedDataTimer.Stop();
                        PassthroughReceivedDataTimer.Start();
                    }
                    finally
                    {
                        Monitor.Exit(InterfaceQueue);
                    }
                    /// <summary>
                    /// Async dispatch this to the interface module.
                    /// </summary>
                    break;
            }
            Trace(depth, FuncPos.Exit, "LibBleHandler::ProcessPacket()");
        }
        /// <summary>
        /// Handles reset packets from the dongle, keyed on the channel byte of the packet.
        /// </summary>
        /// <param name="message"></param>
        private async void ProcessReset(int depth, List<byte> message)
        {
            Trace(depth, FuncPos.Entry, string.Format("LibBleHandler::ProcessReset(): Channel = {0}", message[2]));

            // Channel 1 ends the session only when fully Synced; during scanning, connecting or
            // syncing it is ignored.
            if (message[2] == 0x01)  // DISCONNECTED
            {
                if (IsFullySynced())
                {
                    Trace(depth, FuncPos.Mid, string.Format("LibBleHandler::ProcessReset(): win BLE reset detected for channel 1"));

                    CurrentConnectionStatus = ConnectionStatus.Disconnected;
                    await HandInterface.DisconnectFromHand(false);
                }
                else
                {
                    Trace(depth, FuncPos.Mid, string.Format("LibBleHandler::ProcessReset(): Ignored reset"));
                }
            }
            else if (message[2] == 0x02) // Disconnect command from the hand
            {
                Trace(depth, FuncPos.Mid, string.Format("LibBleHandler::ProcessReset(): Ignored reset"));
            }
            else if (message[2] <= 0x09) // Ready for commands following remote link disconnection
            {
                if (IsFullySynced())
                {
                    CurrentConnectionStatus = ConnectionStatus.Disconnected;
                    await HandInterface.DisconnectFromHand(false);
                    Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessReset(): called DisconnectFromHand");
                }
                else if (PortController.IsOpen())
                {
                    Trace(depth, FuncPos.Mid, string.Format("LibBleHandler::ProcessReset(): Send reset command to dongle"));
                    WriteLineToDongle(CMD_AT);
                }
            }
            else if (message[2] == 0x0e)
            {
                // Channel 0x0e is the scan's awaited reply to the drop request; it takes the place
                // of DisconnectTimer and starts the "at" probing at once.
                if (CurrentConnectionStatus == ConnectionStatus.SCAN_WaitingDiscFromHand)
                {
                    CurrentConnectionStatus = ConnectionStatus.SCAN_WaitingAtResponse;
                    WriteLineToDongle(CMD_AT);
                    AtTimer.Start();
                }
                else
                {
                    Trace(depth, FuncPos.Mid, string.Format("LibBleHandler::ProcessReset(): Ignored reset"));
                }
            }
            else
            {
                // Other channels go to the library; this path starts the timer without stopping it
                // first, so a countdown already under way is not restarted.
                lock (InterfaceQueue)
                {
                    receivedBufferList.Add(message);
                    PassthroughReceivedDataTimer.Start();
                }
            }
            Trace(depth, FuncPos.Exit, "LibBleHandler::ProcessReset()");
        }
        
        /// <summary>
        /// The meaning of a link response depends on the state: during the scan it reports a found
        /// hand, while waiting for the link test it completes the connection, and in any other
        /// connected state it goes to the library.
        /// </summary>
        private void ProcessLinkCommandResponse(int depth, List<byte> message)
        {
            Trace(depth, FuncPos.Entry, string.Format("LibBleHandler::ProcessLinkCommandResponse(): Channel = {0}", message[2]));

            switch (CurrentConnectionStatus)
            {
                case ConnectionStatus.Disconnected:
                    Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessLinkCommandResponse(): Unexpected message ignored");
                    break;

                case ConnectionStatus.SCAN_WaitingOnUserSelection:
                    // Bytes 4 to 9 are a six-byte address stored in reverse order, so they are
                    // reversed before being wrapped; bytes 10, 11 and 12 go to ScanResult as they
                    // are.
                    if (message[2] == 2)
                    {
                        List<byte> bleAddress = message.GetRange(4, 6);
                        bleAddress.Reverse();
                        ScanResult handFound = new ScanResult(new PhysicalAddressExtended(bleAddress), message[10], message[11], message[12]);
                        Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessLinkCommandResponse(): Found Hand:" + handFound.ToString());
                        HandInterface.HandFoundWhileScanning(handFound);
                    }
                    else
                    {
                        Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessLinkCommandResponse(): Unexpected message: ignored");
                    }
                    break;

                case ConnectionStatus.CONN_WaitingTestResponse:
                    if (message[2] == 1)
                    {
                        // The retry timer is stopped before the state changes so a pending tick
                        // cannot send another test.
                        ConnectionRetryTimer.Stop();
                        LibInstance.EmitEvent(new { eventName = "DEVICE_CONNECTED", eventData = "" });
                        CurrentConnectionStatus = ConnectionStatus.Connected;
                        Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessLinkCommandResponse(): Connection process complete");
                    }
                    else
                    {
                        Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessLinkCommandResponse(): Unexpected message: ignored");
                    }
                    break;

                default:
                    Trace(depth, FuncPos.Mid, "LibBleHandler::ProcessLinkCommandResponse(): Queued message");
                    System.Threading.Monitor.Enter(InterfaceQueue);
                    try
                    {
                        receivedBufferList.Add(message);
                        PassthroughReceivedDataTimer.Stop();
                        PassthroughReceivedDataTimer.Start();
                    }
                    finally
                    {
                        Monitor.Exit(InterfaceQueue);
                    }
                    break;
            }
            Trace(depth, FuncPos.Exit, "LibBleHandler::ProcessLinkCommandResponse()");
        }

        /// <summary>
        /// This handler exists to break reentrance: .Net generally discourages us from raising events on the SerialPort.Data
        /// event, so we raise them instead as an async task from a timer instead.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PassthroughReceivedDataTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            List<byte> message = null;
            Trace(1, FuncPos.Pending, "LibBleHandler::PassthroughReceivedDataTimer_Elapsed()");

            System.Threading.Monitor.Enter(InterfaceQueue);
            try
            {
                int len;

                len = receivedBufferList.Count;
                Trace(1, FuncPos.Entry, string.Format("LibBleHandler::PassthroughReceivedDataTimer_Elapsed(): Queue len={0}", len));
                if (CurrentConnectionStatus == ConnectionStatus.Disconnected)
                {
                    receivedBufferList.Clear();
                }
                else
                {
                    /// <summary>
                    ///  Pass the oldest queued packet to the Shared Library for decoding, remove it from
                    ///  the queue and re-arm the timer while packets remain.
                    /// </summary>

                    if (receivedBufferList.Count > 0)
                    {
                        message = receivedBufferList[0];

                        Trace(1, FuncPos.Mid, string.Format("LibBleHandler::PassthroughReceivedDataTimer_Elapsed(): > pass through"));
                        // Called while InterfaceQueue is held, so new packets cannot be queued
                        // until the library returns.
                        LibInstance.DataReceived(message.ToArray());
                        Trace(1, FuncPos.Mid, string.Format("LibBleHandler::PassthroughReceivedDataTimer_Elapsed(): < pass through"));
                        receivedBufferList.RemoveAt(0);
                    }

                    if (receivedBufferList.Count > 0)
                    {
                        PassthroughReceivedDataTimer.Stop();
                        PassthroughReceivedDataTimer.Start();
                    }
                }
            }
            finally
            {
                Monitor.Exit(InterfaceQueue);
            }

            Trace(1, FuncPos.Exit, "LibBleHandler::PassthroughReceivedDataTimer_Elapsed()");
        }
        /// <summary>
        /// since not available in older framwork versions
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public static byte[] StringToByteArray(String hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }
        /// <summary>
        /// Public and run on its own thread by Disconnect2; it stops polling before closing so the
        /// read timer does not touch a port being closed.
        /// </summary>
        public void CloseSerialPort()
        {
            Trace(1, FuncPos.Entry, "LibBleHandler::CloseSerialPort()");
            serialReadTimer.Stop();
            PortController.Close();
            CurrentConnectionStatus = ConnectionStatus.Disconnected;
            Trace(1, FuncPos.Exit, "LibBleHandler::CloseSerialPort()");
        }

        /// <summary>
        /// The last byte must equal the sum of all earlier bytes modulo 256. For example bytes 40
        /// 52 01 05 sum to 64+82+1+5 = 152, so the checksum byte must be 0x98.
        /// </summary>
        private bool ValidateChecksum(ref List<byte> message)
        {
            int sum = 0;
            for (int i = 0; i < message.Count-1; i++)
                {
                sum += message[i];
                // Each byte is at most 255 and the running sum stays below 256, so one subtraction
                // always brings it back into range.
                if (sum >= 256) sum -= 256;
                Trace(1, FuncPos.Mid, string.Format("LibBleHandler::ValidateChecksum() i={0} sum={1}", i, sum));
            }
            return sum == message[message.Count-1];
        }

        /// <summary>
        /// Relies on the enum order: true for Connected, Syncing and Synced.
        /// </summary>
        public bool IsHandAvailable()
        {
            return CurrentConnectionStatus >= ConnectionStatus.Connected;
        }

        /// <summary>
        /// Lists the same three states as IsHandAvailable, but does not depend on the enum order.
        /// </summary>
        public bool IsConnected()
        {
            return (CurrentConnectionStatus == ConnectionStatus.Connected
                || CurrentConnectionStatus == ConnectionStatus.Syncing
                || CurrentConnectionStatus == ConnectionStatus.Synced);
        }

        public bool IsFullySynced()
        {
            return CurrentConnectionStatus == ConnectionStatus.Synced;
        }

        /// <summary>
        ///
        /// We rely upon this sync mechanism to protect the serial port from accidental reentrance from multiple threads.
        ///
        /// The State Machine takes care of the more complex invalid sequencing issues.
        /// </summary>
        /// <param name="line"></param>
        private bool WriteLineToDongle(string line)
        {
            if (!PortController.IsOpen())
            {
                Trace(0, FuncPos.Mid, "LibBleHander:WriteLineToDongle(): Port not open");
                return false;
            }
            try
            {
                Trace(0, FuncPos.Mid, string.Format("LibBleHander:WriteLineToDongle(): [{0}]", line));
                PortController.SerialPort.WriteLine(line + "\r");
            }
            catch (System.InvalidOperationException e)
            {
                Trace(0, FuncPos.Mid, "LibBleHander:WriteLineToDongle(): Tried to write to the port, but turns out it was closed between the check and now: Ex=" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        ///
        /// We rely upon this sync mechanism to protect the serial port from accidental reentrance from multiple threads.
        ///
        /// </summary>
        /// <param name="buffer"></param>
        private bool WriteToDongle(byte[] buffer)
        {
            if (!PortController.IsOpen())
            {
                Trace(0, FuncPos.Mid, "LibBleHander:WriteToDongle(): Port not open");
                return false;
            }
            try
            {
                Trace(0, FuncPos.Mid, string.Format("LibBleHander:WriteToDongle(): [{0}]", BitConverter.ToString(buffer)));
                PortController.SerialPort.Write(buffer, 0, buffer.Length);
            }
            catch (System.InvalidOperationException e)
            {
                Trace(0, FuncPos.Mid, "LibBleHander:WriteDongle(): Tried to write to the port, but turns out it was closed between the check and now: Ex=" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true at once if the port is already open; otherwise it opens the port with
        /// serialPort_DataReceived attached. Access or IO failures return false, and when silent is
        /// false the interface is told through OnDongleIssue.
        /// </summary>
        private bool SafelyOpenPortIfNeeded(bool silent, int depth)
        {
            Trace(depth, FuncPos.Entry, "LibBleHander:SafelyOpenPortIfNeeded()");

            if (PortController.IsOpen())
            {
                Trace(depth, FuncPos.Exit, "LibBleHander:SafelyOpenPortIfNeeded(): No action needed");
                return true; // performed no action needed
            }

            Trace(depth, FuncPos.Entry, "LibBleHander:SafelyOpenPortIfNeeded(): Port isn't all ready open");
            try
            {
                return PortController.Open(serialPort_DataReceived);
            }
            catch (Exception e) when ((e is UnauthorizedAccessException) || (e is System.IO.IOException))
            {
                if (silent)
                {
                    // no action
                }
                else
                {
                    HandInterface.OnDongleIssue();
                }
                Trace(depth, FuncPos.Exit, "LibBleHander:SafelyOpenPortIfNeeded(): Exception: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Always resets the state to Disconnected and closes any open port before searching, so it
        /// must not be called in the middle of a session. The result is whether a port ended up
        /// open.
        /// </summary>
        private bool FindAndSetSerialPort(int depth)
        {
            Trace(depth, FuncPos.Entry, "LibBleHander:FindAndSetSerialPort()");

            CurrentConnectionStatus = ConnectionStatus.Disconnected;

            if (PortController.IsOpen())
            {
                Trace(depth, FuncPos.Mid, "LibBleHander:FindAndSetSerialPort(): Currently open port was closed");
                PortController.Close();
            }
            if (!PortController.FindBlueGigaPort())
            {
                Trace(depth, FuncPos.Exit, "LibBleHander:FindAndSetSerialPort(): No BluGiga device present");
            }
            else
            {
                SafelyOpenPortIfNeeded(false, depth + 1);
            }
            return PortController.IsOpen();
        }
        
        private enum FuncPos
        {
            Pending = 0,
            Entry,
            Exit,
            Mid,
        }

        /// <summary>
        /// Builds the log prefix from depth and position: depth 3 at Entry gives two spaces plus
        /// "&gt;", and depth 0 gives no prefix. The current state and managed thread id are
        /// appended to every line.
        /// </summary>
        private void Trace(int depth, FuncPos pos, string message)
        {
            Thread th = System.Threading.Thread.CurrentThread;
            string prefix = "";

            if (depth >= 1)
            {
                for (int i = 1; i < depth; i++)
                {
                    prefix += " ";
                }
                switch (pos)
                {
                    case FuncPos.Pending:
                        prefix += "*";
                        break;

                    case FuncPos.Entry:
                        prefix += ">";
                        break;

                    case FuncPos.Exit:
                        prefix += "<";
                        break;

                    case FuncPos.Mid:
                        prefix += "-";
                        break;
                }
            }
            LogMessageWithTime(string.Format("{0} {1}: state={2} T={3}",
                                             prefix, 
                                             message, 
                                             CurrentConnectionStatus.ToString(), 
                                             th.ManagedThreadId.ToString()));
        }

        public void LogMessageWithTime(string message)
        {
            // Looks up the logger for the declaring type on every call and writes at Debug level,
            // so these lines appear only when that level is enabled.
            ILog rtn = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            rtn.Debug(message);
        }
    }
}
