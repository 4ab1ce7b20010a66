/*
 * Finds a Bluetooth serial adapter among the Windows serial ports that WMI's Win32_SerialPort
 * class lists, then opens it as a SerialPort. FindBlueGigaPort stores the matched DeviceID and
 * caption in PortName and PortCaption, and Open reads them. A port name must therefore be set, by
 * that search or by the setter, before Open is called. Open keeps the new SerialPort in the shared
 * field that IsOpen and Close inspect. BlueGigaBlePresent repeats the same caption search only to
 * answer yes or no, and every lookup is logged through log4net.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Management;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    class PortManager
    {
        private SerialPort serialPort;
        private string portName;
        private string portCaption;

        /// <summary>
        /// Captions are matched by prefix with StartsWith, which is case-sensitive, so a caption
        /// with extra text after this prefix, such as a COM number, still matches.
        /// </summary>
        private const string BluegigaDriverName        = "Bluegiga Bluetooth Low Energy";
        /// <summary>
        /// Tried only when the Bluegiga prefix finds nothing and the OS major version is below 10;
        /// any port whose caption begins with this text is accepted.
        /// </summary>
        private const string DefaultBluetoothDriverName = "USB Serial Device"; // for Windows7 32 bit

        public SerialPort SerialPort
        {
            get { return serialPort; }
            set { serialPort = value; }
        }

        public string PortName
        {
            get { return portName; }
            set { portName = value; }
        }

        public string PortCaption
        {
            get { return portCaption; }
            set { portCaption = value; }
        }

        /// <summary>
        /// dataRxHander is attached before the port opens, so it is in place when the first data
        /// arrives, and it runs on a SerialPort worker thread. Returns true on every path that
        /// completes; if SerialPort.Open fails, the exception propagates instead of a false result.
        /// </summary>
        public bool Open(SerialDataReceivedEventHandler dataRxHander)
        {
            ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            // Closes any port left by an earlier Open before the reference is replaced by a new
            // SerialPort.
            Close();

            SerialPort = new SerialPort(PortName, 4800, Parity.None, 8, StopBits.One);
            SerialPort.DataReceived += dataRxHander;
            // SerialPort's default ASCII encoding would turn characters above 127 into '?'.
            SerialPort.Encoding = System.Text.Encoding.Default; // this is needed when sending byte values >127
            SerialPort.Handshake = Handshake.None;

            log.Debug("PortManager::Open():  " + String.Format(" Port={0} Caption={1}", PortName, PortCaption));

            // Open the serial/Bluetooth device
            SerialPort.Open();
            
            // Get access to the ManagemntObject and then get the port status
            using ManagementObjectSearcher searchPort = new ManagementObjectSearcher(string.Format("SELECT * FROM WIN32_SerialPort WHERE DeviceID = \"{0}\"", PortName.Replace("\\", "\\\\").Replace("\"", "\\\"")));
            using ManagementObjectCollection portCollection = searchPort.Get();

            // The WMI lookup only feeds the log: a port with no Win32_SerialPort entry is still
            // reported as opened. Backslashes and double quotes in PortName were escaped above so
            // the name fits inside the quoted WQL string.
            if (portCollection.Count == 0)
            {
                log.Debug("PortManager::Open(): Unable to locate the ManagmentObject");
            }
            else
            {
                // Count is nonzero here, so a first entry exists; if Availability holds no value,
                // the null-conditional call logs it as empty.
                ManagementObject portObject = portCollection.OfType<ManagementObject>().FirstOrDefault();
                string avail = portObject["Availability"]?.ToString();  // with USB/Bluetooth will return: "Running or Full Power (0)" 
                log.Debug("PortManager::Open():  " + String.Format(" Port Availability = {0}", avail));
            }
            return true;
        }

        public void Close()
        {
            if (serialPort != null)
            {
                serialPort.Close();
            }
        }

        /// <summary>
        /// Returns false both before the first Open and after Close, because Close leaves the
        /// closed SerialPort in place.
        /// </summary>
        public bool IsOpen()
        {
            if (SerialPort == null) return false;
            if (SerialPort.IsOpen == false) return false;

            return true;
        }

        /// <summary>
        /// Clears PortName and PortCaption first, so after a false return both are empty strings.
        /// Each pass takes the first matching port in WMI enumeration order and stops there.
        /// </summary>
        public bool FindBlueGigaPort()
        {
            PortName = "";
            PortCaption = "";

            ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            // Get access to the ManagemntObject and then search for the Bluetooth device:
            ManagementObjectSearcher searchPort = new ManagementObjectSearcher("SELECT * FROM WIN32_SerialPort");
            log.Debug("PortManager::FindBlueGigaPort():  Searching for Bluegiga device.");

            foreach(ManagementObject port in searchPort.Get())
            {
                if (port["Caption"].ToString().StartsWith(BluegigaDriverName))
                {
                    // The DeviceID, for example a COM name, is what Open later passes to the
                    // SerialPort constructor.
                    PortName = port["DeviceID"].ToString();
                    PortCaption = port["Caption"].ToString();
                    log.Debug("PortManager::FindBlueGigaPort():  Found the Bluegiga device: " + PortCaption);
                    return true;
                }
                else
                {
                    log.Debug("PortManager::FindBlueGigaPort():  Skiped port: " + port["Caption"].ToString());
                }
            }

            // The fallback pass reruns the query. Windows 7, for example, reports major version 6,
            // so it qualifies.
            if (Environment.OSVersion.Version.Major < 10)
            {
                log.Debug("PortManager::FindBlueGigaPort():  Bluegiga device not found: searching for default Bluetooth device");

                foreach (ManagementObject port in searchPort.Get())
                {
                    if (port["Caption"].ToString().StartsWith(DefaultBluetoothDriverName))
                    {
                        PortName = port["DeviceID"].ToString();
                        PortCaption = port["Caption"].ToString();
                        log.Debug("PortManager::FindBlueGigaPort():  Found the default Bluetooth device: " + PortCaption);
                        return true;
                    }
                    else
                    {
                        log.Debug("PortManager::FindBlueGigaPort():  Skiped port: " + port["Caption"].ToString());
                    }
                }

            }

            // Coudn't find the device:
            log.Debug("PortManager::FindBlueGigaPort():  Error: failed to find a Bluetooth port");
            return false;
        }

        // This will return a bool indicating if any BLE device is present.
        public bool BlueGigaBlePresent()
        {
            // Runs the same two-pass caption search as FindBlueGigaPort but leaves PortName and
            // PortCaption untouched, so checking for a device does not change the port Open will
            // use.
            ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            // Get access to the ManagemntObject and then search for the Bluetooth device:
            ManagementObjectSearcher searchPort = new ManagementObjectSearcher("SELECT * FROM WIN32_SerialPort");
            log.Debug("PortManager::BlueGigaBlePresent():  Searching for Bluegiga device.");

            foreach (ManagementObject port in searchPort.Get())
            {
                if (port["Caption"].ToString().StartsWith(BluegigaDriverName))
                {
                    log.Debug("PortManager::BlueGigaBlePresent():  Found the Bluegiga device: " + port["Caption"].ToString());
                    return true;
                }
                else
                {
                    log.Debug("PortManager::BlueGigaBlePresent():  Skiped port: " + port["Caption"].ToString());
                }
            }

            // This next part is for what PortManager calls "default Bluetooth device".
            // Those ports are *USUALLY* the BLE dongle unless there are many USB/Serial devices attached.
            // It really doesn't matter because we don't need to find a specific device here -- just any BLE device.

            if (Environment.OSVersion.Version.Major < 10)
            {
                log.Debug("PortManager::BlueGigaBlePresent():  Bluegiga device not found: searching for default Bluetooth device");

                foreach (ManagementObject port in searchPort.Get())
                {
                    if (port["Caption"].ToString().StartsWith(DefaultBluetoothDriverName))
                    {
                        log.Debug("PortManager::BlueGigaBlePresent():  Found the default Bluetooth device: " + port["Caption"].ToString());
                        return true;
                    }
                    else
                    {
                        log.Debug("PortManager::BlueGigaBlePresent():  Skiped port: " + port["Caption"].ToString());
                    }
                }

            }
 
            // Coudn't find the device:
            log.Debug("PortManager::BlueGigaBlePresent():  Error: failed to find a Bluetooth port");
            return false;
        }
    }
}
