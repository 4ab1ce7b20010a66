/*
 * A WPF settings panel that shows and edits hand configuration values held behind
 * ISharedLibraryInterface. Once SetHandInterface has supplied the interface, restore, connect and
 * read-complete events all call LoadAllFromLib. LoadAllFromLib awaits each getter, turns the
 * results into combo-box indexes and spinner values, and writes them to the controls through the
 * dispatcher. Each control's change handler does the reverse: it converts the index or value back
 * and calls the matching setter. The shared IsLoading flag stops those handlers from sending
 * values back to the hand while the panel is being filled from the library.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using dravafen.hand.interfaces;
using dravafen.hand.ui.win.utils;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for AdvancedSettings.xaml
    /// </summary>
    public partial class AdvancedSettings : UserControl
    {
        /// <summary>
        /// Null until SetHandInterface runs, so a user edit made before then would reach a handler
        /// with no interface to call.
        /// </summary>
        private ISharedLibraryInterface HandInterface;
        /// <summary>
        /// True while LoadAllFromLib is filling the controls, so that change events raised by its
        /// own assignments are not written back to the hand.
        /// </summary>
        private bool IsLoading;

        public AdvancedSettings()
        {
          
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before the panel is used, because this is the only place the interface is
        /// stored and the refresh subscriptions are made.
        /// </summary>
        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;
            // All three events go to the same refresh, so any of them re-reads every setting shown
            // here.
            handInterface.RestoreComplete += RefreshUi;
            handInterface.ConnectedToHand += RefreshUi;
            handInterface.ReadingCompletedSuccessfully += RefreshUi;

        }

        /// <summary>
        /// Handler shape matches the interface's events; it ignores sender and args and starts a
        /// full reload without awaiting it, since LoadAllFromLib is async void.
        /// </summary>
        private void RefreshUi(object sender, interfaces.eventargs.NullEventArgs e)
        {
            LoadAllFromLib();

        }
        
        
        /// <summary>
        /// The panel switch runs even while loading, so the enabled panel follows the loaded sensor
        /// count; only the write to the hand is guarded.
        /// </summary>
        private void cbNumberOfSensors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 means one sensor and index 1 means two, matching the minus-one offset
            // applied when loading.
            if(cbNumberOfSensors.SelectedIndex == 0)
            {
                pnlDualSensors.IsEnabled = false;
                pnlDualSensors.Opacity = 0.5;

                pnlSingleSensor.IsEnabled = true;
                pnlSingleSensor.Opacity = 1;
            }
            else
            {
                pnlDualSensors.IsEnabled = true;
                pnlDualSensors.Opacity = 1;


                pnlSingleSensor.IsEnabled = false;
                pnlSingleSensor.Opacity = 0.5;
            }

            if (!IsLoading)
            {
                // Adds one back to the index. For example, index 1 sends a count of 2.
                HandInterface.setSensorCount(cbNumberOfSensors.SelectedIndex + 1);
            }
        }

        private void intOpenHoldTimer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
         
            if (!IsLoading)
            {
                // validateInput runs before Value is read, so any change it makes to the control
                // is what gets sent.
                ValidateIntegerUpDownUtil.validateInput((Xceed.Wpf.Toolkit.IntegerUpDown)sender, e);
                // The label is refreshed only on user edits; during loading LoadAllFromLib sets it
                // itself.
                lblOpenHoldTimer.Content = intOpenHoldTimer.Value.ToString() + "ms +";

                HandInterface.setHoldOpenPeriod(intOpenHoldTimer.Value);
            }
        }

        private void intCoContractionTimer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        
            if (!IsLoading)
            {
                ValidateIntegerUpDownUtil.validateInput((Xceed.Wpf.Toolkit.IntegerUpDown)sender, e);
                lblCoContractionTimer.Content = intCoContractionTimer.Value.ToString() + "ms +";
                HandInterface.setCoContractionPeriod(intCoContractionTimer.Value);
            }
        }
        
        private void intOpenLongHoldTimer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            if (!IsLoading)
            {
                ValidateIntegerUpDownUtil.validateInput((Xceed.Wpf.Toolkit.IntegerUpDown)sender, e);
                // Unlike the open-hold and co-contraction timers, this one has no label to update.
                HandInterface.setLongHoldOpen(intOpenLongHoldTimer.Value);
            }
        }
        private void intLongCoContractionTimer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            if (!IsLoading)
            {
                ValidateIntegerUpDownUtil.validateInput((Xceed.Wpf.Toolkit.IntegerUpDown)sender, e);
                HandInterface.setLongCoContraction(intLongCoContractionTimer.Value);
            }
        }
        
        private void intOpenDoublePulse_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            if (!IsLoading)
            {
                ValidateIntegerUpDownUtil.validateInput((Xceed.Wpf.Toolkit.IntegerUpDown)sender, e);
                HandInterface.setDoublePulsePeriod(intOpenDoublePulse.Value);
            }
        }

        private void int1SensorRegripTimer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
          
            if (!IsLoading)
            {
                ValidateIntegerUpDownUtil.validateInput((Xceed.Wpf.Toolkit.IntegerUpDown)sender, e);
                // The spinner shows ten times the stored value, so integer division drops the last
                // digit. For example, 257 is sent as 25 and reads back as 250.
                HandInterface.setOneSensorRegripTimer(int1SensorRegripTimer.Value / 10);
            }
        }
        

       

        private void int1SensorAutoClose_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            if (!IsLoading)
            {
                ValidateIntegerUpDownUtil.validateInput((Xceed.Wpf.Toolkit.IntegerUpDown)sender, e);
                HandInterface.setOneSensorAutoRevert(int1SensorAutoClose.Value);
            }
        }

        private void cbSwapSensors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
       
                // Index 0 sends true. This matches loading, where true maps to index 0.
                HandInterface.setSwapChannelAB(cbSwapSensors.SelectedIndex == 0);
       

            }
        }

        /// <summary>
        /// Reads every setting into locals first, then applies them in one dispatcher call. The
        /// locals start at 0, so if a getter throws, the catch leaves that value and every later
        /// one at 0, and the controls are still filled with them.
        /// </summary>
        private async void LoadAllFromLib()
        {
          
            IsLoading = true;


            int sensorcount = 0;
            int swapsensors = 0;

            int sensorAType = 0;
            int sensorBType = 0;

            int i1sensorRegrip = 0;
            int i1SensorAutoClose = 0;
            int i1sensormode = 0;

            int firstSensorRead = 0;

            int openhold = 0;
            int openlonghold = 0;
            int cocontraction = 0;
            int longcocontraction = 0;
            int doublepulse = 0;

            int emgTriggerMode = 0;

            int openproportional = 0;
            int closeproportional = 0;
            int finegrip = 0;

            try
            {
                // The library count is shifted down by one to become a combo index. For example, 2
                // sensors selects index 1.
                sensorcount = (await HandInterface.getSensorCount()) - 1;
                swapsensors = (await HandInterface.getSwapChannelAB()) ? 0 : 1;

                // Both sensor-type combos use index 0 for true, the same mapping their handlers
                // send back.
                sensorAType = (await HandInterface.getChannelAFSR()) ? 0 : 1;
                sensorBType = (await HandInterface.getChannelBFSR()) ? 0 : 1;

                // Scaled by ten for display, the inverse of the division in
                // int1SensorRegripTimer_ValueChanged.
                i1sensorRegrip = (await HandInterface.getOneSensorRegripTimer()) * 10;
                i1SensorAutoClose = (await HandInterface.getOneSensorAutoRevert());
                i1sensormode = (await HandInterface.getOneSensorMode());

                firstSensorRead = (await HandInterface.getDualSensorMode());
                var s = (await HandInterface.getGlobalAntiSlipEnabled()) ? true : false;

                openhold = (await HandInterface.getHoldOpenPeriod());
                openlonghold = (await HandInterface.getLongHoldOpen());
                cocontraction = (await HandInterface.getCoContractionPeriod());
                longcocontraction = (await HandInterface.getLongCoContraction());
                doublepulse = (await HandInterface.getDoublePulsePeriod());
                // Trigger mode and fine grip map true to index 1, while the proportional flags
                // just below map true to index 0; each handler uses the matching comparison.
                emgTriggerMode = (await HandInterface.getGlobalEMGTrigger()) ? 1 : 0;

                openproportional = (await HandInterface.getOpenProportionalDigitalControl()) ? 0 : 1;
                closeproportional = (await HandInterface.getCloseProportionalDigitalControl()) ? 0 : 1;
                finegrip = (await HandInterface.getFineControlFlag1()) ? 1 : 0;


            }
            catch (Exception ee)
            {
                

            }
            // Control properties are set through the dispatcher so the writes run on its thread,
            // whichever thread raised the refresh event.
            await Dispatcher.InvokeAsync(() =>
            {
                try
                {



                    // These assignments raise the change handlers synchronously, and IsLoading is
                    // still true, so nothing is written back to the hand.
                    cbNumberOfSensors.SelectedIndex = sensorcount;
                    cbSwapSensors.SelectedIndex = swapsensors;

                    cbSensorAType.SelectedIndex = sensorAType;
                    cbSensorBType.SelectedIndex = sensorBType;

                    int1SensorRegripTimer.Value = i1sensorRegrip;
                    int1SensorAutoClose.Value = i1SensorAutoClose;
                    cb1SensorMode.SelectedIndex = i1sensormode;

                    cbFirstSensorRead.SelectedIndex = firstSensorRead;

                    intOpenHoldTimer.Value = openhold;
                    intOpenLongHoldTimer.Value = openlonghold;
                    intCoContractionTimer.Value = cocontraction;
                    intLongCoContractionTimer.Value = longcocontraction;
                    intOpenDoublePulse.Value = doublepulse;
                    cbTriggerMode.SelectedIndex = emgTriggerMode;



                    cbOpenProportional.SelectedIndex = openproportional;
                    cbCloseProportional.SelectedIndex = closeproportional;
                    cbFineGripControl.SelectedIndex = finegrip;

                    // AND UPDATE LABELS
                    lblOpenHoldTimer.Content = intOpenHoldTimer.Value.ToString() + "ms +";
                    lblCoContractionTimer.Content = intCoContractionTimer.Value.ToString() + "ms +";

                    // messy logic - but works to stop the logic circles overlaping
                    lblAisClose.Visibility = cbSwapSensors.SelectedIndex == 0 ? Visibility.Hidden : Visibility.Visible;

                    lblBisClose.Visibility = cbSwapSensors.SelectedIndex == 1 ? Visibility.Hidden : Visibility.Visible;
                }
                catch (Exception e)
                {

                
                }
            });

            // Cleared only after the dispatcher operation has been awaited, so every handler
            // triggered by the assignments above has already seen IsLoading as true.
            IsLoading = false;

        }

        private void cbTriggerMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
                
                // Index 1 sends true, the inverse of the 1-for-true mapping used in loading.
                HandInterface.setGlobalEMGTrigger((cbTriggerMode.SelectedIndex == 1));
               
            }
        }
        
        private void cbSensorAType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
               
                HandInterface.setChannelAFSR((cbSensorAType.SelectedIndex == 0));
               
            }
        }
        
        private void cbSensorBType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
               
                HandInterface.setChannelBFSR((cbSensorBType.SelectedIndex == 0));
               
            }
        }


        private void cb1SensorMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
              
                // The combo index is passed straight through as the mode number, as in loading, so
                // the item order must match the library's mode values.
                HandInterface.setOneSensorMode(cb1SensorMode.SelectedIndex);
              
            }
        }

        private void cbFirstSensorRead_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
               
                // Also passes the index through unchanged, mirroring getDualSensorMode in loading.
                HandInterface.setDualSensorMode(cbFirstSensorRead.SelectedIndex);
               
            }
        }
        
        private void cbOpenProportional_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
               
                // Index 0 sends true for both proportional controls, consistent with the
                // 0-for-true mapping in loading.
                HandInterface.setOpenProportionalDigitalControl((cbOpenProportional.SelectedIndex == 0));
              
            }
        }
        private void cbCloseProportional_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
               
                HandInterface.setCloseProportionalDigitalControl((cbCloseProportional.SelectedIndex == 0));
                
            }
        }
        

        private void cbFineGripControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!IsLoading)
            {
                
                // Index 1 sends true, matching the 1-for-true mapping applied when fine grip is
                // loaded.
                HandInterface.setFineControlFlag1((cbFineGripControl.SelectedIndex == 1));
                
            }
        }
        
    }
}
