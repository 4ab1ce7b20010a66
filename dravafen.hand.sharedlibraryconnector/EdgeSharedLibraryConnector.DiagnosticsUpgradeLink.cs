/*
 * Bridges the hand-facing interface to the BLE handler and the Edge-hosted library instance. Most
 * public methods forward directly to bleHandler or libInstance, or raise a connector event with a
 * null sender. A firmware upgrade opens the image file, raises UpgradeStarting, disconnects from
 * the hand, and then builds a FirmwareUpgrader on a fresh SerialPort. It relays the upgrader's
 * Output and Finished callbacks as UpgradeMessage and UpgradeFinished. Invoke looks up a named
 * function on libInstance and calls it with one argument.
 */
using System;
using System.IO;
using dravafen.hand.firmware;
using System.Threading.Tasks;
using log4net;
using System.Reflection;
using System.IO.Ports;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using EdgeJs;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public void DismissNotification()
        {
            NotificationDismissed?.Invoke(null, new StringEventArgs());
        }

        public void BeginDiagnostics()
        {
            libInstance.BeginDiagnostics(null);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or see its exceptions. A failure
        /// opening the file, disconnecting, or building or starting the upgrader closes the stream
        /// if it was opened and reports RaiseError(1). On success the stream is passed to the
        /// upgrader and is not closed here.
        /// </summary>
        public async void BeginUpgradeFirmware(string firmwareFileName)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(firmwareFileName, FileMode.Open);

                UpgradeStarting?.Invoke(null, new NullEventArgs());
             
                // prevent possibility of further data handling
                await DisconnectFromHand(true);
            
                    // The new port copies the baud rate, data bits, handshake, parity and port
                    // name of the BLE port, so it targets the same serial device after the
                    // disconnect above.
                    FirmwareUpgrader upgrader = new FirmwareUpgrader(new SerialPort()
                    {
                        BaudRate = this.bleHandler.PortController.SerialPort.BaudRate,
                        DataBits = this.bleHandler.PortController.SerialPort.DataBits,
                        Handshake = this.bleHandler.PortController.SerialPort.Handshake,
                        Parity = this.bleHandler.PortController.SerialPort.Parity,
                        PortName = this.bleHandler.PortController.SerialPort.PortName
                    }, fs);
                    upgrader.Output += Upgrader_Output;
                    upgrader.Finished += Upgrader_Finished;
                    
                    upgrader.Start();
            }
            catch (Exception)
            {
                fs?.Close();
                RaiseError(1);
            }
        }
        /// <summary>
        /// The BLE handler is disconnected before UpgradeFinished is raised, so listeners get the
        /// event only after that call returns.
        /// </summary>
        private void Upgrader_Finished(string message)
        {
            this.bleHandler.DisconnectAfterUpgrade();

            UpgradeFinished?.Invoke(null, new StringEventArgs() { Value = message });
        }
    

        private void Upgrader_Output(string message)
        {
            UpgradeMessage?.Invoke(null, new StringEventArgs() { Value = message });
        }
        
        public async void resetPowerCycleCounter() 
        {
            try
            {
                // The library call runs on a thread-pool thread. Any exception it throws is caught
                // and logged, and the exit message is logged in both cases.
                await Task.Run(async () =>
                {
                    await Invoke("resetPowerCycleCounter", null);
                });
            }
            catch (Exception e)
            {
                LogMessageWithTime("resetPowerCycleCounter(): Exception: " + e.Message);
            }
            LogMessageWithTime("resetPowerCycleCounte: Exit");
        }

        private Task<object> Invoke(string name, object arg)
        {
            // libInstance is treated as a dictionary from name to function. A missing name throws
            // KeyNotFoundException, and a value that is not a Func<object, Task<object>> throws
            // InvalidCastException.
            return ((Func<object, Task<object>>)((System.Collections.Generic.IDictionary<string, object>)libInstance)[name])(arg);
        }

        public void LogMessageWithTime(string message)
        {
            logger.Debug("Connector:" + message);
        }

        public bool IsConnectedToHand()
        {
            return bleHandler.IsConnected();
        }

        public void CleanDisconnectForShutdown()
        {
            bleHandler.CleanDisconnectForShutdown();
        }
 
        public void CleanDisconnect()
        {
            bleHandler.CleanDisconnect();
        }

        public bool ScanForAvailableHands()
        {
            return bleHandler.ScanForAvailableHands();
        }

        public void ResetConnect()
        {
            ConnectionReset?.Invoke(null, new NullEventArgs());
        }

        public bool BlueGigaBlePresent()
        {
            return bleHandler.PortController.BlueGigaBlePresent();
        }
    }
}
