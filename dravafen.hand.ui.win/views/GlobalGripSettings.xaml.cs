/*
 * Keeps a settings panel in step with a hand device reached through ISharedLibraryInterface.
 * SetHandInterface subscribes to the restore, connect and read-complete events, and each of them
 * reloads every setting from the library and pushes it into the controls on the UI thread. The
 * control change handlers write edits back to the device. All of them check IsLoading, so values
 * set during a reload are not echoed back. Two sliders show the device's 0–255 range as 0–100, and
 * the hold-time box shows the stored value plus 1000. SetHandInterface must be called before any
 * event or control handler runs.
 */
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.ui.win.utils;
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for GlobalGripSettings.xaml
    /// </summary>
    public partial class GlobalGripSettings : UserControl
    {
        private ISharedLibraryInterface HandInterface;
        /// <summary>
        /// True while LoadAllFromLib assigns control values, so change handlers raised by those
        /// assignments skip writing to the device.
        /// </summary>
        private Boolean IsLoading = false;
        public GlobalGripSettings()
        {
            InitializeComponent();
        }

        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            this.HandInterface = handInterface;
            // Each call adds another subscription, so calling this twice makes every event trigger
            // two reloads.
            handInterface.RestoreComplete += RefreshUi;
            HandInterface.ConnectedToHand += RefreshUi;
            handInterface.ReadingCompletedSuccessfully += RefreshUi;
        }

        private void RefreshUi(object sender, NullEventArgs e)
        {
            LoadAllFromLib();
        }

        private async void LoadAllFromLib()
        {
            IsLoading = true;
            // These defaults matter on failure. If a read throws, values read before it are kept
            // and the rest stay at these defaults, and they are still written to the controls.
            int digitPosition = 0;
            int clickForce = 0;
            bool antislip = false;
            bool ingoreLowBattery = false;
            bool enableEEPROMCounters = false;
            int antislipactivation = 0;
            int globalEcoMode = 0;
            int ingoreEmgSignals = 0;
            int idleReturnTime = 0;
            int antislipholdtime = 0;
            try
            {
                digitPosition = await HandInterface.getMouseDigitPosition();
                clickForce = await HandInterface.getMouseClickForce();

                antislip = await HandInterface.getGlobalAntiSlipEnabled();

                ingoreLowBattery = await HandInterface.getIgnoreBatteryLevel();
                // Boolean settings become combo indexes, with true as 1 and false as 0, matching
                // the SelectedIndex == 1 checks in the selection handlers.
                antislipactivation = (await HandInterface.getGlobalAntiSlipTriggerOnLongCloseEnabled()) == true ? 1 : 0;
                globalEcoMode = (await HandInterface.getGlobalEcoMode()) == true ? 1 : 0;
                ingoreEmgSignals = (await HandInterface.getIgnoreAllEMGSignals()) == true ? 1 : 0;
                idleReturnTime = await HandInterface.getGlobalIdleReturnTimer();
                antislipholdtime = await HandInterface.getGlobalOpenStallCurrent();
                enableEEPROMCounters = await HandInterface.getEnableEEPROMCounters();
            }
            catch (Exception) { }
            // The controls are assigned through the Dispatcher so the writes happen on the UI
            // thread, whichever thread resumed after the awaits.
            await this.Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    // Scales the device value from 0–255 to 0–100. For example, 128 / 2.55 = 50.2
                    // rounds to 50, and the setter maps 50 back as 127.5, which Math.Round's
                    // default to-even rounding makes 128.
                    sliMousePosition.Value = (int)Math.Round(digitPosition / 2.55, 0);
                    sliRightClickForce.Value = (int)Math.Round(clickForce / 2.55, 0);
                    tglAntiSlip.IsChecked = antislip;
                    tglLowBatteryShutdown.IsChecked = ingoreLowBattery;
                    tglEnableEEPROMCounters.IsChecked = enableEEPROMCounters;
                    cbAntiSlipActivation.SelectedIndex = antislipactivation;
                    cbGlobalGripSetting.SelectedIndex = globalEcoMode;
                    cbEmgButtonSetting.SelectedIndex = ingoreEmgSignals;
                    idleReturnTimeView.Value = idleReturnTime;
                    // The box shows the stored value plus 1000, so a stored 200 displays as 1200.
                    // intAntiSlipHoldTime_ValueChanged subtracts the 1000 again.
                    intAntiSlipHoldTime.Value = antislipholdtime + 1000;
                }
                catch (Exception) { }
            });
            // Cleared only after the dispatcher work has finished, so change handlers fired by the
            // assignments above still see the flag set.
            IsLoading = false;
        }

        private void cbAntiSlipActivation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
                // Index 1 means enabled; any other index sends false.
                HandInterface.setGlobalAntiSlipTriggerOnLongCloseEnabled(cbAntiSlipActivation.SelectedIndex == 1);
            }
        }

        private void cbGlobalGripSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
                HandInterface.setGlobalEcoMode(cbGlobalGripSetting.SelectedIndex == 1);
            }
        }

        private void tglAntiSlip_ValueChanged(Boolean value)
        {
            if (!IsLoading)
            {
                HandInterface.setGlobalAntiSlipEnabled(value);
            }
        }

        private void sliRightClickForce_ValueChanged(int value)
        {
            if (!IsLoading)
            {
                // Converts the 0–100 slider value back to the device's 0–255 range, the inverse of
                // the division in LoadAllFromLib.
                HandInterface.setMouseClickForce(Math.Round(value * 2.55, 0));
            }
        }

        private void sliMousePosition_ValueChanged(int value)
        {
            if (!IsLoading)
            {
                HandInterface.setMouseDigitPosition(Math.Round(value * 2.55, 0));
            }
        }

        private void tglLowBatteryShutdown_ValueChanged(bool value)
        {
            if (!IsLoading)
            {
                HandInterface.setIgnoreBatteryLevel(value);
            }
        }

        private void tglEnableEEPROMCounters_ValueChanged(bool value)
        {
            try
            {
                if (!IsLoading)
                {
                    HandInterface.setEnableEEPROMCounters(value);
                }
            }
            catch (Exception) { }
        }

        private void cbEmgButtonSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
                HandInterface.setIgnoreAllEMGSignals(cbEmgButtonSetting.SelectedIndex == 1);
            }
        }

        private void idleReturnTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            if (!IsLoading)
            {
                // Validation and the device write both run only outside a reload, so values
                // assigned by LoadAllFromLib skip both.
                ValidateIntegerUpDownUtil.validateInput((IntegerUpDown)sender, e);
                HandInterface.setGlobalIdleReturnTimer(idleReturnTimeView.Value);
            }
        }

        private void intAntiSlipHoldTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!IsLoading)
            {
                ValidateIntegerUpDownUtil.validateInput((IntegerUpDown)sender, e);
                // Removes the 1000 display offset added in LoadAllFromLib, so a displayed 1200 is
                // stored as 200.
                HandInterface.setGlobalOpenStallCurrent(intAntiSlipHoldTime.Value - 1000);
            }
        }

        /// <summary>
        /// Shows or collapses the EMG button grid and the activation time grid together, never one
        /// without the other.
        /// </summary>
        public void ShowIdleReturnControls(bool show)
        {
            if (show)
            {
                EMG_ButtonGrid.Visibility = Visibility.Visible;
                ActivationTimeGrid.Visibility = Visibility.Visible;
            }
            else
            {
                EMG_ButtonGrid.Visibility = Visibility.Collapsed;
                ActivationTimeGrid.Visibility = Visibility.Collapsed;
            }
        }

    }
}
