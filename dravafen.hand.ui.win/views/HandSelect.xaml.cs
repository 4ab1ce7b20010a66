using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.interfaces.interfacemodels;
using dravafen.hand.ui.win.helpers;
using log4net;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace dravafen.hand.ui.win.views
{
    public partial class HandSelect : Window
    {
        private int _interval = 1000;                                               // interval in ms between refreshes of the hand list.
        /// <summary>
        /// A row is dropped on the seventh tick without a sighting, about seven seconds at the 1000
        /// ms interval.
        /// </summary>
        private int MAX_LOOP_LIFE = 6;                                              // number of loops without a sighting before a record is removed

        List<ScanRow> _rowsToDisplay = new List<ScanRow>();
        private System.Timers.Timer _refreshListTimer = new System.Timers.Timer();  // timer to refresh the list display (stops when the selected hand has paired)
        private System.Timers.Timer _connectTimer = new System.Timers.Timer();      // timer to make sure we don't block the UI thread forever if a hand cannot pair

        private readonly object _rowsToDisplayLock = new object();                  // make sure the list only gets accessed by one thread at a time.

        /// <summary>
        /// Compared against Thread.CurrentThread.GetHashCode() in the timer handlers, so the caller
        /// must pass that value for the UI thread.
        /// </summary>
        private int _guiThread = 0;

        public HandSelect(int gui_thread)
        {
            InitializeComponent();

            _guiThread = gui_thread;

            // One-shot timer: five seconds after Connect_Click starts it, the connection is torn
            // down through CleanDisconnectForShutdown.
            _connectTimer.AutoReset = false;
            _connectTimer.Interval = 5000;
            _connectTimer.Elapsed += _connectTimer_Elapsed;
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            lock (_rowsToDisplayLock)
            {
                MainWindow mainWindow = (MainWindow)Owner;
                ResourceManager rm = new System.Resources.ResourceManager("dravafen.hand.ui.win.Properties.Resources", typeof(dravafen.hand.ui.win.MainWindow).Assembly);

                // Since we are now trying to connect we need to stop scanning. Otherwise we will
                // start adding items back to the list and when the connect fails we will display them again.
                _refreshListTimer.Stop();

                // Disable the results list so that the user cannot try to connect on more than one.
                gridResults.IsEnabled = false;

                try
                {
                    ((Button)sender).Content = rm.GetString("HandSelect_Connecting");
                }
                catch (Exception ex)
                {
                    // Restores scanning and the list so the user can pick again after a failure.
                    _refreshListTimer.Start();
                    gridResults.IsEnabled = true;

                    Logger.Trace("HandSelect::Connect_Click(): Exception using btn");
                    return;
                }

                try
                {
                    // Each row's button has that row's ScanRow as its DataContext.
                    ScanRow scanRow = (ScanRow)((FrameworkElement)sender).DataContext;
                    Logger.Trace("HandSelect::ConnectClick(): Selected " + scanRow.MacAddress);
                    mainWindow.InitiateConnection(scanRow.MacAddress);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("The selected hand is no longer available", "Notification", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    _refreshListTimer.Start();
                    gridResults.IsEnabled = true;

                    Logger.Trace("HandSelect::Connect_Click(): Exception using scanRow");
                    return;
                }

                // Start a timer that will abort the connection if it doesnt complete in a reasonable amount of time.
                _connectTimer.Start();
            }
        }

        private void CloseApp_Click(object sender, RoutedEventArgs e)
        {
            Logger.Trace("HandSelect::CloseApp_Click()");

            MainWindow mainWindow = (MainWindow)Owner;

            // If we dont stop these timers they will continue even after the application ends.
            _refreshListTimer.Stop();
            _connectTimer.Stop();

            mainWindow.DismissHandSelectionDialog();
            mainWindow.ExitApplication();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.Trace("HandSelect::Window_loaded()");

            // AutoReset is false and each tick restarts the timer only after the list is rebuilt,
            // so ticks never overlap, however long one takes.
            _refreshListTimer.Elapsed += _refreshListTimer_Elapsed;
            _refreshListTimer.Interval = _interval;
            _refreshListTimer.AutoReset = false;
            _refreshListTimer.Start();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            Logger.Trace("HandSelect::Window_unloaded()");

            // Make sure we clean up the timer else it can fire when the app has ended
            if (_refreshListTimer.Enabled)
            {
                // Close also disposes the timer, so it cannot be restarted afterwards.
                _refreshListTimer.Close();
            }
        }


        /// <summary>
        /// Raised by the scan, possibly off the UI thread. It only touches _rowsToDisplay under the
        /// lock, and the grid shows new rows on the next timer tick.
        /// </summary>
        public void HandInterface_NotifyOfHandHandFoundWhileScanning(object sender, ObjectEventArgs e)
        {
            //grabbing local language for hands
            ResourceManager rm = new System.Resources.ResourceManager("dravafen.hand.ui.win.Properties.Resources", typeof(dravafen.hand.ui.win.MainWindow).Assembly);
            string _handL = rm.GetString("Left");
            string _handR = rm.GetString("Right");

            lock (_rowsToDisplayLock)
            {
                //Loop through all the hands we currently have in the list and check to see if this is a hand we already know about.
                foreach (ScanRow row in _rowsToDisplay)
                {
                    // Hands are matched by their localized descriptor text, not by MAC address. A
                    // match resets the row's age to zero.
                    if (row.Info.Equals(LocalizeDescriptor(e.Value.ToString(), _handL, _handR)))
                    {
                        row.LoopsSinceRefresh = 0;
                        return;
                    }
                }
            }

            //if we made it here we did not find this hand in the list so now we need to create a row for it and add it to the list.
            ScanRow _row = new ScanRow
            {
                Info = LocalizeDescriptor(e.Value.ToString(), _handL, _handR),
                MacAddress = ((ScanResult)e.Value).GetMacAddress().ToString(":"),
                LoopsSinceRefresh = 0
            };
            lock (_rowsToDisplayLock)
            {
                _rowsToDisplay.Add(_row);
            }
        }

        private void _refreshListTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //we are in a timer event handler so we could be on a different thread than the gui,
            //so we have to make sure we are on the gui thread.
            if (_guiThread == System.Threading.Thread.CurrentThread.GetHashCode())
            {
                _refreshListTimer_Elapsed2(sender, e);

            }
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    _refreshListTimer_Elapsed2(sender, e);
                });
            }
        }

        private void _refreshListTimer_Elapsed2(object sender, ElapsedEventArgs e)
        {
            // The results list is disabled while we are trying to connect. This prevents hands from being added
            // to the UI when the timer ticks during a connection attempt.
            if (gridResults.IsEnabled == false)
            {
                return;
            }

            lock (_rowsToDisplayLock)
            {

                // Increase the loop count for every entry
                foreach (ScanRow row in _rowsToDisplay)
                {
                    // Each tick ages every row by one; only a new sighting resets it.
                    row.LoopsSinceRefresh++;
                }

                //this removes any hands that have been lost
                _rowsToDisplay.RemoveAll(item => item.LoopsSinceRefresh > MAX_LOOP_LIFE);

                //clear current hands, We are using a list because sorting makes indicies vary
                gridResults.Items.Clear();

                //we want to sort it so hands don't swap "left" and "right"...
                _rowsToDisplay.Sort(delegate (ScanRow a, ScanRow b)
                {
                    // Sorting by MAC keeps the order the same between ticks, whatever order the
                    // sightings arrive in.
                    return a.MacAddress.CompareTo(b.MacAddress);
                });

                //adding whats left
                foreach (ScanRow row in _rowsToDisplay)
                {
                    gridResults.Items.Add(row);
                }
            }//end lock

            // The one-shot timer is re-armed here, which keeps the refresh going.
            _refreshListTimer.Interval = _interval;
            _refreshListTimer.Start();
        }

        private void _connectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //We are in a timer event handler, so we have to check
            //to see if we are on the gui thread that created this object or not...
            if (_guiThread == System.Threading.Thread.CurrentThread.GetHashCode())
            {
                _connectTimer_Elapsed2(sender, e);
            }
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    _connectTimer_Elapsed2(sender, e);
                });
            }
        }

        /// <summary>
        /// Always runs on the UI thread, either directly or through Dispatcher.Invoke.
        /// </summary>
        private void _connectTimer_Elapsed2(object sender, ElapsedEventArgs e)
        {
            ((MainWindow)Owner).HandInterface.CleanDisconnectForShutdown();
        }

        private string LocalizeDescriptor(string descriptor, string localLeft, string localRight)
        {

            // Only one side is replaced: a descriptor containing "Left" never has "Right"
            // replaced.
            if (descriptor.Contains("Left"))
            {
                descriptor = descriptor.Replace("Left", localLeft);
            }
            else if (descriptor.Contains("Right"))
            {
                descriptor = descriptor.Replace("Right", localRight);
            }

            return descriptor;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If we dont stop these timers they will continue even after the application ends.
            _refreshListTimer.Stop();
            _connectTimer.Stop();
        }
    }

    public class ScanRow
    {
        public int Id { get; set; }
        public string Info { get; set; }
        public string MacAddress { get; set; }
        public int LoopsSinceRefresh { get; set; }
    }
}
