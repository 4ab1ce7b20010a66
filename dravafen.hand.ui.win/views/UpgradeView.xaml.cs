/*
 * Shows identity, version and usage data read from the hand, and lets the user start a firmware
 * upgrade from a chosen .upg package, reset the configuration or reset the power-cycle counter.
 * The interface supplied through SetHandInterface drives the view. ReadingStarted disables the
 * upgrade button, while restore, connect and read-complete events reload all values and re-enable
 * it. UpgradeFinished clears the chosen file path. Values are read off the UI thread and written
 * to the labels through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using log4net;
using Microsoft.Win32;

namespace dravafen.hand.ui.win.views {
    public partial class UpgradeView : UserControl
    {
        /// <summary>
        /// Null until SetHandInterface is called, and every button handler and the reload use it.
        /// </summary>
        private ISharedLibraryInterface HandInterface;

        public UpgradeView() {
            InitializeComponent();
            this.defaultConfig.Visibility = System.Windows.Visibility.Collapsed;
            defaultConfig.Visibility = System.Windows.Visibility.Collapsed;
        }
        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;
            HandInterface.ReadingStarted += HandInterface_ReadingStarted;
            HandInterface.UpgradeFinished += HandInterface_UpgradeFinished;
            HandInterface.RestoreComplete += RefreshUi;
            HandInterface.ConnectedToHand += RefreshUi;

            handInterface.ReadingCompletedSuccessfully += RefreshUi;
        }

        private void HandInterface_UpgradeFinished(object sender, StringEventArgs e) {
            Dispatcher.InvokeAsync(() => { txtUpgradeFile.Text = ""; });
        }

        /// <summary>
        /// The button stays disabled until LoadAllFromLib reaches its UI update.
        /// </summary>
        private void HandInterface_ReadingStarted(object sender, NullEventArgs e) {
            Dispatcher.InvokeAsync(() => { btnUpgrade.IsEnabled = false; });
        }

        private void RefreshUi(object sender, NullEventArgs e)
        {
            LoadAllFromLib();
        }

        /// <summary>
        /// Every local starts empty, so any value that was never read shows as an empty label.
        /// </summary>
        private async void LoadAllFromLib()
        {
            var productID = "";
            var serialNumber = "";
            var hardwareVersion = "";
            var firmwareVersion = "";
            var driver1Firmware = "";
            var driver2Firmware = "";
            var driver3Firmware = "";
            var onTime = "";
            var powerCycles = "";

            try
            {
                ObjectDataProvider localDataProvider = (ObjectDataProvider) Application.Current.Resources["LocalizationResources"];
                // The nine reads run one after another on a pool thread. If one throws, the rest
                // are skipped: values read before it are kept and the others stay empty.
                await Task.Run(async () =>
                {
                    string temp;
                    temp = await HandInterface.getProductID();
                    productID = Format_Hex(temp);

                    temp = await HandInterface.getHardwareVersion();
                    hardwareVersion = temp;

                    temp = await HandInterface.getFirmwareVersion();
                    firmwareVersion = temp;

                    temp = await HandInterface.getMotorController1Version();
                    driver1Firmware = temp;

                    temp = await HandInterface.getMotorController2Version();
                    driver2Firmware = temp;

                    temp = await HandInterface.getMotorController3Version();
                    driver3Firmware = temp;

                    temp = await HandInterface.getUpTime();
                    onTime = temp;

                    temp = await HandInterface.getPowerCycleCounter();
                    powerCycles = temp;

                    temp = await HandInterface.getSerialCode();
                    serialNumber = Format_Hex(temp);
                });
            }
            catch (Exception)
            {
              
            }

           

            // This runs even after a failed read, so the labels show whatever was collected and
            // the upgrade button is enabled again.
            await Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    // The power-cycle row's label text is looked up by name from the assembly's
                    // embedded Properties.Resources.
                    ResourceManager rm = new ResourceManager("dravafen.hand.ui.win.Properties.Resources", typeof(MainWindow).Assembly);
                    ObjectDataProvider localDataProvider = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];

                    UpgradeDataProductIDValue.Content = productID;
                    UpgradeDataSerialNumberValue.Content = serialNumber;
                    UpgradeDataHardwareVersionValue.Content = hardwareVersion;
                    UpgradeDataMainFirmwareValue.Content = firmwareVersion;
                    UpgradeDataD1FirmwareValue.Content = driver1Firmware;
                    UpgradeDataD2FirmwareValue.Content = driver2Firmware;
                    UpgradeDataD3FirmwareValue.Content = driver3Firmware;
                    UpgradeDataOnTimeValue.Content = onTime;

                    List<object> numbers = new List<object>();
                    // gridCounters gets a one-row list of anonymous objects exposing Name and
                    // Value.
                    numbers.Add(new {Name = rm.GetString("UpgradeDataPowerCycles"), Value = powerCycles});
                    gridCounters.ItemsSource = numbers;

                    btnUpgrade.IsEnabled = true;
                }
                catch (Exception)
                {
                }
            });
        }

        private void ResetDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            HandInterface.ResetConfiguration();
        }

        private void btnSelectUpgradeFile_Click(object sender, RoutedEventArgs e) {
            var ofd = new Microsoft.Win32.OpenFileDialog();
            ofd.Filter = "Hand Upgrade Packages (*.upg)|*.upg";
            // ShowDialog returns a nullable bool, so comparing with true treats both cancel and
            // null as no choice and keeps the previous path.
            if (ofd.ShowDialog() == true) {
                txtUpgradeFile.Text = ofd.FileName;
            }
        }

        private void UpgradeButton_Click(object sender, RoutedEventArgs e) {
            // Nothing starts while the path box is empty; otherwise the upgrade runs on the text
            // box contents as they stand.
            if (!string.IsNullOrEmpty(txtUpgradeFile.Text)) {
                HandInterface.BeginUpgradeFirmware(txtUpgradeFile.Text);
            }
        }

        private void ResetPowerCycles_Click(object sender, RoutedEventArgs e) {
            HandInterface.resetPowerCycleCounter();
        }

        /// <summary>
        /// Pads each single-character, space-separated token to two characters and adds a space
        /// after every token. For example, "1 A2 f" becomes "01 A2 0f ", with a trailing space.
        /// Empty tokens from doubled spaces stay empty but still get their space.
        /// </summary>
        private string Format_Hex(string unformmated)
        {
            var splitted = unformmated.Split(' ');
            var formatted = "";
            foreach (var x in splitted)
            {
                if (x.Length == 1)
                {
                    formatted += "0" + x + " ";
                    continue;
                }
                formatted += x + " ";
            }
            return formatted;
        }
    }
}
