/*
 * Main window of a WPF desktop client that talks to a hand device through an
 * ISharedLibraryInterface, switches between tabbed views and shows popups for notifications,
 * errors, alarms, hand selection and upgrade progress. The constructor gives the interface to each
 * child control and subscribes to its events. Those events may arrive on worker threads and drive
 * the window through selection, reading, sync, disconnect and upgrade. Most popup methods come in
 * pairs: the entry method compares the current thread's hash code with the one captured in the
 * constructor and, if it differs, runs its "2" twin through the dispatcher. Shared fields such as
 * handSelectPending, isUpgrading and sessionSyncEventCount link handlers that otherwise run
 * independently, so the order in which the interface raises events matters.
 */
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.ui.win.helpers;
using dravafen.hand.ui.win.views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace dravafen.hand.ui.win
{

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Signature for ViewChanged, which NavigateToView raises with the view it has just made
        /// visible, after the layout update.
        /// </summary>
        public delegate void ViewChangedDelegate(ViewNames view);
        public event ViewChangedDelegate ViewChanged;
        /// <summary>
        /// Counts ConfigInSync events in the current selection session and only ever holds 0 or 1.
        /// DisplayHandSelectionDialog2 resets it to 0 and handInterface_ConfigInSync swaps it to 1,
        /// so only the first sync after each hand selection does the one-time setup.
        /// </summary>
        private int sessionSyncEventCount = 0;
        /// <summary>
        /// Set when the selection dialog is requested while a notification or error popup is open;
        /// HideNotificationPopup2 and DismissErrors2 clear it and open the dialog once their popup
        /// has closed.
        /// </summary>
        private bool handSelectPending = false;       //  Use to signal if a 'Selection Hand' is pending to be displayed
        /// <summary>
        /// Tracks the connection phase. Only AppShutdown is tested, by the disconnect handler,
        /// which then skips reopening hand selection; the other values are set for the trace log.
        /// </summary>
        private AppState State = AppState.AppStartup;
        public ISharedLibraryInterface HandInterface;
        private UpgradeOverlay UpgradeView;
        /// <summary>
        /// True from UpgradeStarting until the dispatcher runs the UpgradeFinished callback; while
        /// it is set, a disconnect leaves the UI and the menu icons alone.
        /// </summary>
        private bool isUpgrading = false;
        /// <summary>
        /// FIFO queue of notifications not yet shown. The one on screen has already been removed,
        /// so an empty list with the popup open still means one is showing.
        /// </summary>
        private List<Notification> notifications = new List<Notification>();
        /// <summary>
        /// Once set, later calls to CleanUp return at once, although both ExitApplication and
        /// Window_Closing call it.
        /// </summary>
        private bool cleanupCalled = false;
        /// <summary>
        /// Hash code of the thread that built the window, which is the UI thread; each marshalling
        /// check compares Thread.CurrentThread.GetHashCode() against it, and it is also passed to
        /// HandSelect.
        /// </summary>
        private int mainThreadID = 0;
        /// <summary>
        /// One-shot timer that starts the hand scan off the UI thread; the same instance is reused
        /// each time the selection dialog opens.
        /// </summary>
        private System.Timers.Timer scanTimer = new System.Timers.Timer();
        private AlarmWindow alarmPopupWindow = null;
        /// <summary>
        /// Point, relative to this window's top-left corner, that the alarm bubble should point at;
        /// it is read from the menu bar before any existing bubble is closed.
        /// </summary>
        private Point alarmBubbleAimPoint;
        public int MainThreadID { get => mainThreadID; set => mainThreadID = value; }
        /// <summary>
        /// Null when no selection dialog is open; hand-found events from the scanner are forwarded
        /// to it.
        /// </summary>
        private HandSelect handSelectPopupWindow = null;

        private enum AppState
        {
            AppStartup,
            AppShutdown,
            WaitingForUser_HandSelection,
            WaitingForComms_ReadingStarted,
            WaitingForComms_ReadingComplete
        }

        /// <summary>
        /// Each value maps to one tab in NavigateToView; home selects the grip assignment tab.
        /// </summary>
        public enum ViewNames
        {
            home,
            favourites,
            training,
            customgrips,
            advancedsettings,
            backup,
            diagnostics,
            globalgrip,
            upgrade
        }

        /// <summary>
        /// P/Invoke binding for the Setup API entry that runs an INF section described by the
        /// command-line string, which is marshalled as a UTF-16 string.
        /// </summary>
        [DllImport("Setupapi.dll", EntryPoint = "InstallHinfSectionW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern void InstallHinfSectionW([In] IntPtr hwnd, [In] IntPtr ModuleHandle, [In, MarshalAs(UnmanagedType.LPWStr)] string CmdLineBuffer, int nCmdShow);

        /// <summary>
        /// Must run on the UI thread, because the thread hash code captured here becomes the
        /// reference every marshalling helper uses. Each listed child control gets the interface
        /// before navigation and before the event subscriptions, so handlers raised later find the
        /// controls ready.
        /// </summary>
        public MainWindow(ISharedLibraryInterface handInterface)
        {
            InitializeComponent();
            MainThreadID = Thread.CurrentThread.GetHashCode();

            HandInterface = handInterface;
            cMenuBar.SetHandInterface(handInterface, this);
            cAssignGrips.SetHandInterface(handInterface);
            cEditCustomGrip.SetHandInterface(handInterface);
            cTraining.SetHandInterface(handInterface);
            cBackup.SetHandInterface(handInterface);
            cAdvancedSettings.SetHandInterface(handInterface);
            cDiagnostics.SetHandInterface(handInterface);
            cGlobalGrip.SetHandInterface(handInterface);
            cUpgrade.SetHandInterface(handInterface);
            // Always Set to Home
            NavigateToView(ViewNames.home);

            // These subscriptions last for the window's life. The handlers may be raised on non-UI
            // threads, which is why most of them go through the dispatcher.
            handInterface.ErrorRaised += HandInterface_ErrorRaised;

            handInterface.ConfigInSync += handInterface_ConfigInSync;
            handInterface.ConnectedToHand += HandInterface_ConnectedToHand;
            handInterface.DisconnectedFromHand += HandInterface_DisconnectedFromHand;
            handInterface.EditingGripStarted += HandInterface_EditingGripStarted;
            handInterface.ReadingStarted += HandInterface_ReadingStarted;
            handInterface.WritingStarted += HandInterface_WritingStarted;
            handInterface.NotifyRaised += HandInterface_NotifyRaised;
            handInterface.NotificationDismissed += HandInterface_NotificationDismissed;
            handInterface.AlarmTriggered += handInterface_AlarmTriggered;
            handInterface.AlarmStopped += handInterface_AlarmStopped;
            handInterface.UpgradeStarting += HandInterface_UpgradeStarting;
            handInterface.UpgradeMessage += HandInterface_UpgradeMessage;
            handInterface.UpgradeFinished += HandInterface_UpgradeFinished;
            handInterface.DongleIssue += HandInterface_DongleIssue;
            handInterface.NotifyOfHandHandFoundWhileScanning += HandInterface_NotifyOfHandHandFoundWhileScanning;

            // Games and diagnostics lock menu navigation while they run; the matching end events
            // unlock it.
            handInterface.GameStarted += HandInterface_GameStarted;
            handInterface.GameEnd += HandInterface_GameEnded;
            handInterface.DiagnosticsStarted += HandInterface_DiagnosticsStarted;
            handInterface.DiagnosticsEnded += HandInterface_DiagnosticsEnded;
            
        }

        /// <summary>
        /// Navigation stays disabled until the next ConfigInSync event turns it back on after a new
        /// connection syncs.
        /// </summary>
        public void HandleUserDisconnectByUser()
        {
            Logger.Trace(">MainWindow::HandleUserDisconnectByUser()");
            HandInterface.CleanDisconnect(); // Close the connection to the USB port, and to the Hand

            cMenuBar.EnableNavigation(false); // Block page navigation while we search for the Hand ...
            Logger.Trace("<MainWindow::HandleUserDisconnectByUser()");
        }

        #region Notification and Error popups

        /// <summary>
        /// Shows the event text as a notification title with no message and no button, using
        /// DisplayNotification's defaults.
        /// </summary>
        private void HandInterface_OverlayTriggered(object sender, StringEventArgs e)
        {
            Logger.Trace(">MainWindow::HandInterface_OverlayTriggered(): " + e.Value);
            DisplayNotification(e.Value);
            Logger.Trace("<MainWindow::HandInterface_OverlayTriggered(): " + e.Value);
        }
        /// <summary>
        /// Reports an aborted connection with a closable notification; the strings passed are
        /// localisation resource keys, not display text.
        /// </summary>
        private void HandInterface_DongleIssue(object sender, NullEventArgs e)
        {
            Logger.Trace("MainWindow::HandInterface_DongleIssue()");
            //  Show a popup asking to tunr off an on again
            DisplayNotification("ConnectAbortedHeader", "ConnectAbortedMessage", (int)Notification.ACTION_CODE.CLOSE);
        }

        /// <summary>
        /// isUpgrading is set before the overlay opens, so a disconnect during the upgrade neither
        /// disables menus nor reopens hand selection. The main window is disabled while the
        /// overlay, created on the dispatcher, takes input.
        /// </summary>
        private void HandInterface_UpgradeStarting(object sender, NullEventArgs e)
        {
            Logger.Trace("MainWindow::HandInterface_UpgradeStarting()");
            isUpgrading = true;
            EnableUserInterface(false);

            DisplayUpgradeProgressWindow();
        }

        private void HandInterface_UpgradeMessage(object sender, StringEventArgs e)
        {
            // Upgrade output may arrive from a worker thread, so it is written on the dispatcher.
            // Messages that arrive before the overlay exists or after it is dismissed are only
            // logged.
            Dispatcher.Invoke(() =>
            {
                if (UpgradeView == null)
                {
                    Logger.Trace("HandInterface_UpgradeMessage: UpgradeView == null");
                    return;
                }
                UpgradeView.WriteOutput(e.Value);
            });
        }

        private void HandInterface_UpgradeFinished(object sender, StringEventArgs e)
        {
            Logger.Trace("MainWindow::HandInterface_UpgradeStarted()");
            Dispatcher.Invoke(() =>
            {
                if (UpgradeView == null)
                {
                    Logger.Trace("MainWindow::HandInterface_UpgradeStarted(): UpgradeView == null");
                }
                else
                {
                    // A null or empty result is taken as success and shows the standard completion
                    // text; any other string is shown as the final message. In both cases the
                    // close button is made visible so the user can dismiss the overlay.
                    if (String.IsNullOrEmpty(e.Value))
                    {
                        UpgradeView.WriteOutput("\r\n\r\n" + "**Upgrade Complete, please reboot the Hand to finish the upgrade process**");

                    }
                    else
                    {
                        UpgradeView.WriteOutput(e.Value);

                    }
                    UpgradeView.btnClose.Visibility = Visibility.Visible;
                }
                // Cleared inside the dispatcher callback even when no overlay exists, so later
                // disconnects are handled normally again.
                isUpgrading = false;
            });
        }

        /// <summary>
        /// Loads the grip into the editor before switching tabs, so the custom grip view already
        /// shows it when it appears.
        /// </summary>
        private void HandInterface_EditingGripStarted(object sender, IntEventArgs e)
        {
            Logger.Trace("MainWindow::HandInterface_EditingGripStarted()");
            cEditCustomGrip.BeginEditGrip(e.Value);
            NavigateToView(ViewNames.customgrips);
        }

        private void HandInterface_ConnectedToHand(object sender, NullEventArgs e)
        {
            Logger.Trace("MainWindow::HandInterface_ConnectedToHand()");
        }

        private void HandInterface_ReadingStarted(object sender, NullEventArgs e)
        {
            Logger.Trace(">MainWindow::HandInterface_ReadingStarted(): ");
            // Runs synchronously on the dispatcher: once reading begins the selection popup is
            // closed, the sync icon animates and the state moves on to reading complete.
            Dispatcher.Invoke(() =>
            {
                DismissHandSelectionDialog();

                cMenuBar.AnimateSyncIcon("MenuStatusReading");
                State = AppState.WaitingForComms_ReadingComplete;
            });
            Logger.Trace("<MainWindow::HandInterface_ReadingStarted(): ");
        }

        private void HandInterface_DisconnectedFromHand(object sender, IntEventArgs e)
        {
            Logger.Trace(">MainWindow::HandInterface_DisconnectedFromHand(): ");

            Dispatcher.Invoke(() =>
            {
                // During an upgrade the whole reset is skipped. Otherwise the UI is disabled and
                // all three sync indicators in the menu bar are hidden.
                if (!isUpgrading)
                {
                    EnableUserInterface(false);

                    cMenuBar.syncImage.Visibility = Visibility.Hidden;
                    cMenuBar.unsyncImage.Visibility = Visibility.Hidden; cMenuBar.lblSynced.Visibility = Visibility.Hidden;


                    // During shutdown CleanUp has already disconnected, so the selection dialog
                    // must not reopen. Otherwise the idle return controls are hidden and the user
                    // is asked to pick a hand again.
                    if (State != AppState.AppShutdown)
                    {
                        // Hide the UI args
                        cAssignGrips.ShowIdleReturnControls(false);
                        ShowConnect();
                    }

                }

            });
            Logger.Trace("<MainWindow::HandInterface_DisconnectedFromHand(): ");
        }
        /// <summary>
        /// An async void event handler. The blocking interface calls run as thread pool tasks so
        /// the UI thread is not held, and the UI changes are queued back with BeginInvoke.
        /// </summary>
        private async void handInterface_ConfigInSync(object sender, NullEventArgs e)
        {
            Logger.Trace(">MainWindow::HandInterface_ConfigInSync()");
            String firmwareVersion = "";
            bool firstTimeThrough = false;
            bool eepromCountersEnabled = false;


            // This event is fired twice - so might have to process this event if it's the first time through
            firstTimeThrough = Interlocked.CompareExchange(ref this.sessionSyncEventCount, 1, 0) == 0;

            // CompareExchange swaps 0 to 1 and returns the old value, so the first sync after a
            // selection sees 0 and later ones see 1. Only that first pass reads the firmware
            // version, the auto save flag and the counter setting; later passes keep the defaults,
            // and the UI block returns before using them.
            if (firstTimeThrough)
            {
                try
                {
                    var result = await Task.Run(() =>
                    {
                        return HandInterface.getFirmwareVersion();
                    });

                    // The interface returns the version as an object, and it is cast to String
                    // here.
                    firmwareVersion = (String)result;
                }
                catch (ThreadAbortException ex)
                {
                    Console.WriteLine("Thread Abort Exception" + ex);
                }

                bool autoSaveEnabled = await Task.Run(() =>
                {
                    return HandInterface.IsAutoSaveEnabled();
                });
                // Auto save is turned on if the hand reports it off; the UI block below then shows
                // the checkbox as enabled and checked.
                if (!autoSaveEnabled)
                {
                    HandInterface.SetAutoSaveEnabled(true);
                }


                eepromCountersEnabled = await Task.Run(() =>
                {
                    return HandInterface.getEnableEEPROMCounters();
                });

            }


            // The dispatcher operation is awaited, so the exit trace is written only after the
            // menu has been updated.
            await this.Dispatcher.BeginInvoke(new Action(() =>
            {
                cMenuBar.DisplaySyncBubble(Brushes.Black, "MenuStatusSyncedMessage");
                cMenuBar.updateSyncIcon(true);
                // Later syncs only refresh the bubble, the icon and navigation. Enabling the UI
                // and the firmware checks below happen once per session.
                if (!firstTimeThrough) { cMenuBar.EnableNavigation(true); return; }

                cMenuBar.chkAutoSaveEnabled.IsEnabled = true;
                cMenuBar.chkAutoSaveEnabled.IsChecked = true;


                EnableUserInterface(true); //enable hand mode widgets
                cMenuBar.EnableNavigation(true);

                // Check firmware version, and hide certain idle return options on old firmware
                String[] versionParts = firmwareVersion.Split('.');
                // The version text must be at least "major.minor" with numeric parts. Example:
                // "11.8.2" gives major 11 and minor 8, so the newer idle return controls are
                // shown; "11.7" shows the older set; "12.0" shows the newer set.
                int major = Convert.ToInt32(versionParts[0]);
                int minor = Convert.ToInt32(versionParts[1]);

                // idle return changed in firmware version 11.8       
                bool useMore6GripsAndIRTypes13 = false;
                if (major >= 12)                           // assume future firmwares are compatible
                {
                    useMore6GripsAndIRTypes13 = true;
                }
                else if (major == 11 && minor >= 8)
                {
                    useMore6GripsAndIRTypes13 = true;
                }
                cAssignGrips.ShowIdleReturnControls(useMore6GripsAndIRTypes13);
                cGlobalGrip.ShowIdleReturnControls(useMore6GripsAndIRTypes13);

                // The counter warning goes through the notification queue, so it waits behind any
                // notification already open.
                if (!eepromCountersEnabled)
                {
                    DisplayNotification("WarningEepromCountersDisabledTitle", "WarningEepromCountersDisabledMessage", (int)Notification.ACTION_CODE.CLOSE);
                }
            }));
            Logger.Trace("<MainWindow::HandInterface_ConfigInSync()");
        }

        /// <summary>
        /// Queues the writing animation on the dispatcher and awaits the operation, so the handler
        /// completes only after the icon has been updated.
        /// </summary>
        private async void HandInterface_WritingStarted(object sender, NullEventArgs e)
        {
            Logger.Trace("MainWindow::HandInterface_WritingStarted() ");
            await this.Dispatcher.BeginInvoke(new Action(() =>
            {
                cMenuBar.AnimateSyncIcon("MenuStatusWriting");
            }), null);
        }

        /// <summary>
        /// DisplayError2 maps the error code to resource strings.
        /// </summary>
        private void HandInterface_ErrorRaised(object sender, IntEventArgs e)
        {
            Logger.Trace("MainWindow::handInterface_ErrorRaised() ");
            DisplayError(e.Value);
        }
        private void handInterface_AlarmTriggered(object sender, NullEventArgs e)
        {
            Logger.Trace("MainWindow::handInterface_AlarmTriggered() ");
            // A new alarm replaces any bubble already open; AlarmStopped closes the bubble and
            // also clears the menu's alarm indicator.
            DisplayAlarmBubble();
        }

        private void handInterface_AlarmStopped(object sender, NullEventArgs e)
        {
            Logger.Trace("MainWindow::handInterface_AlarmStopped() ");
            DismissAlarmBubble(true);
        }


        /// <summary>
        /// Title and message are resource keys, and every notification raised this way gets a close
        /// button.
        /// </summary>
        private void HandInterface_NotifyRaised(object sender, NotifyEventArgs e)
        {
            Logger.Trace("MainWindow::HandInterface_NotifiyRaised(): " + e.TitleResource + ": " + e.MessageResource);

            // For the moment this is only really used for the message to confirm that a reset to factory defaults has taken place.
            DisplayNotification(e.TitleResource, e.MessageResource, (int)Notification.ACTION_CODE.CLOSE);
        }

        /// <summary>
        /// Handles a dismissal from the interface the same way as a button press: the next queued
        /// notification is shown, or the popup closes.
        /// </summary>
        private void HandInterface_NotificationDismissed(object sender, StringEventArgs e)
        {
            Logger.Trace("MainWindow::HandInterface_NotificationDismissed()");

            HideNotificationPopup();
        }


        /// <summary>
        /// Forwarded to the selection popup on the UI thread without blocking the scanner. The null
        /// check is made inside the queued callback because the popup may close before it runs;
        /// with no popup open, the hand found is dropped.
        /// </summary>
        private void HandInterface_NotifyOfHandHandFoundWhileScanning(object sender, ObjectEventArgs e)
        {
            Logger.Trace("Event - NotifyOfHandHandFoundWhileScanning");
            Dispatcher.InvokeAsync(() =>
            {
                if (handSelectPopupWindow != null)
                {
                    handSelectPopupWindow.HandInterface_NotifyOfHandHandFoundWhileScanning(sender, e);
                }
            });
        }

        private void HandInterface_DiagnosticsStarted(object sender, ObjectEventArgs e)
        {
            Logger.Trace("Event - DiagnosticsStarted");
            cMenuBar.EnableNavigation(false);
        }

        private void HandInterface_DiagnosticsEnded(object sender, ObjectEventArgs e)
        {
            Logger.Trace("Event - DiagnosticsEnd");
            cMenuBar.EnableNavigation(true);
        }

        private void HandInterface_GameStarted(object sender, ObjectEventArgs e)
        {
            Logger.Trace("Event - GameStarted");
            cMenuBar.EnableNavigation(false);
        }

        private void HandInterface_GameEnded(object sender, ObjectEventArgs e)
        {
            Logger.Trace("Event - GameEnded");
            cMenuBar.EnableNavigation(true);
        }

        #endregion
        #region Hand Selection Popup code
        /// <summary>
        /// Can be called from any thread; the dialog itself is always built on the UI thread.
        /// </summary>
        private void DisplayHandSelectionDialog()
        {
            if (MainThreadID == Thread.CurrentThread.GetHashCode())
            {
                DisplayHandSelectionDialog2();
            }
            else
            {
                Dispatcher.Invoke(() =>
                {
                    DisplayHandSelectionDialog2();
                });
            }
        }
        /// <summary>
        /// Any dialog already open is closed first, so repeated calls never stack two selection
        /// windows. If a notification or error is showing, the request is only recorded and the
        /// method returns before the scan starts.
        /// </summary>
        private void DisplayHandSelectionDialog2()
        {
            Logger.Trace("MainWindow::DisplayHandSelectionDialog2()");

            if (handSelectPopupWindow != null)
            {
                handSelectPopupWindow.Close();
                handSelectPopupWindow = null;
            }

            if (NotificationPopup.IsOpen || ErrorPopup.IsOpen)
            {
                Logger.Trace("MainWindow::DisplayHandSelectionDialog2(): handSelectPending set to true");
                // If there is a notification or error box open, queue the connect message so it is shown
                // once they are dismissed
                handSelectPending = true;
                return;
            }

            handSelectPopupWindow = new HandSelect(MainThreadID);
            handSelectPopupWindow.Owner = this;
            SetHandSelectionDialogLocation();

            // Resetting the counter starts a new session, so the next ConfigInSync after this
            // selection does the one-time setup again.
            Interlocked.Exchange(ref this.sessionSyncEventCount, 0);

            handSelectPopupWindow.Show();


            //  Start selection
            scanTimer.Interval = 100;
            // With AutoReset false the timer fires once, 100 ms after Start. Removing and then
            // adding the handler keeps exactly one subscription however many times the dialog
            // opens.
            scanTimer.AutoReset = false;
            scanTimer.Elapsed -= ScanTimer_Elapsed;
            scanTimer.Elapsed += ScanTimer_Elapsed;
            scanTimer.Start();
        }
        /// <summary>
        /// The timer has no synchronizing object, so this runs on a thread pool thread and the
        /// blocking scan does not freeze the UI. Scan failures are logged and are not retried here.
        /// </summary>
        private void ScanTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Trace("MainWindow::ScanTimer_Elapsed()");
            try
            {
                HandInterface.ScanForAvailableHands(); // This is blocking for 1000ms
            } catch (Exception ex)
            {
                Logger.Trace("MainWindow::ScanTimer_Elapsed(): "+ex.Message);
            }
        }
        /// <summary>
        /// Centres the dialog on the main window. Example: window Top 100 and Height 600 with
        /// dialog Height 200 give Top = 100 + 300 - 100 = 300; Left is worked out the same way from
        /// the widths.
        /// </summary>
        private void SetHandSelectionDialogLocation()
        {
            if (handSelectPopupWindow != null)
            {
                handSelectPopupWindow.Top = Top + (Height / 2) - (handSelectPopupWindow.Height / 2);
                handSelectPopupWindow.Left = Left + (Width / 2) - (handSelectPopupWindow.Width / 2);
            }
        }

        /// <summary>
        /// Unlike DisplayHandSelectionDialog, this does not marshal, so callers must already be on
        /// the UI thread, as the reading started handler is.
        /// </summary>
        public void DismissHandSelectionDialog()
        {
            Logger.Trace("MainWindow::DismissHandSelectionDialog()");
            if (handSelectPopupWindow != null)
            {
                handSelectPopupWindow.Close();
                handSelectPopupWindow = null;
            }
        }
        #endregion

        #region Notification (User Info) Popup Code

        /// <summary>
        /// Can be called from any thread. Title and message are localisation resource keys, and the
        /// action defaults to showing no button.
        /// </summary>
        public void DisplayNotification(String title, String message = null, int action = (int)Notification.ACTION_CODE.NONE)
        {
            if (MainThreadID == Thread.CurrentThread.GetHashCode())
            {
                DisplayNotification2(title, message, action);
            } else
            {
                Dispatcher.Invoke(() =>
                {
                    DisplayNotification2(title, message, action);
                });  
            }
        }
        /// <summary>
        /// Appends to the queue; if the popup is already open, the new item waits until the current
        /// one is dismissed.
        /// </summary>
        private void DisplayNotification2(String title, String message, int action)
        {
            notifications.Add(new Notification(title, message, action));
            if (!NotificationPopup.IsOpen)
            {
                DisplayFirstNotification();
            }
        }

        /// <summary>
        /// Takes the oldest notification off the queue and binds the popup to its resource keys. An
        /// empty title key leaves the header with the binding from the previous notification, while
        /// an empty message key collapses the message area.
        /// </summary>
        private void DisplayFirstNotification()
        {
            if (notifications.Count == 0)
            {
                NotificationPopup.IsOpen = false;
                return;
            }
            Notification notification = notifications.ElementAt(0);
            notifications.RemoveAt(0);
            if (!String.IsNullOrEmpty(notification.TitleId))
            {
                NotificationHeader.SetBinding(ContentProperty, new Binding("Content")
                {
                    Source = Application.Current.Resources["LocalizationResources"],
                    Path = new PropertyPath(notification.TitleId)
                });
            }
            if (!String.IsNullOrEmpty(notification.MessageId))
            {
                NotificationMessage.SetBinding(TextBlock.TextProperty, new Binding("Text")
                {
                    Source = Application.Current.Resources["LocalizationResources"],
                    Path = new PropertyPath(notification.MessageId)
                });
                NotificationMessage.Visibility = Visibility.Visible;
            }
            else
            {
                NotificationMessage.Visibility = Visibility.Collapsed;
            }

            // NONE and any unrecognised code hide the button; only CLOSE shows it, with its label
            // taken from the NotifyClose resource.
            switch (notification.ActionCode)
            {
                case (int)Notification.ACTION_CODE.NONE:
                    NotificationBtnAction.Visibility = Visibility.Collapsed;
                    break;
                case (int)Notification.ACTION_CODE.CLOSE:
                    NotificationBtnAction.SetBinding(ContentProperty, new Binding("Content")
                    {
                        Source = Application.Current.Resources["LocalizationResources"],
                        Path = new PropertyPath("NotifyClose")
                    });
                    NotificationBtnAction.Visibility = Visibility.Visible;
                    break;
                default:
                    NotificationBtnAction.Visibility = Visibility.Collapsed;
                    break;
            }
            NotificationPopup.IsOpen = true;
        }

        private void NotificationBtn_Click(object sender, RoutedEventArgs e)
        {
            HideNotificationPopup();
        }

        /// <summary>
        /// Can be called from any thread; it shows the next queued notification, or closes the
        /// popup when the queue is empty.
        /// </summary>
        public void HideNotificationPopup()
        {
            if (MainThreadID == Thread.CurrentThread.GetHashCode())
            {
                HideNotificationPopup2();
            }
            else
            {
                Dispatcher.Invoke(() =>
                {
                    HideNotificationPopup2();
                });
            }
        }

        /// <summary>
        /// The popup stays open while queued notifications are cycled, so a deferred hand selection
        /// runs only after the last one is gone. DisplayHandSelectionDialog2 checks the error popup
        /// itself and defers again if an error is still showing.
        /// </summary>
        private void HideNotificationPopup2()
        {
            if (notifications.Count == 0)
            {
                NotificationPopup.IsOpen = false;
                if (handSelectPending == true)
                {
                    handSelectPending = false;
                    DisplayHandSelectionDialog2();
                }
            } else
            {
                DisplayFirstNotification();
            }
        }
        #endregion

        #region Error Popup Code

        /// <summary>
        /// Can be called from any thread. Errors are not queued, so a new error replaces the one on
        /// screen.
        /// </summary>
        public void DisplayError(int errorCode, String overrideMessage = null)
        {
            if (MainThreadID == Thread.CurrentThread.GetHashCode())
            {
                DisplayError2(errorCode, overrideMessage);
            } else
            {
                Dispatcher.Invoke(() =>
                {
                    DisplayError2(errorCode, overrideMessage);
                });
            }
        } 

        /// <summary>
        /// The popup is closed first so the new text appears in a freshly opened popup. Keys are
        /// built from the code padded to four digits: code 42 gives "Error0042Title" and
        /// "Error0042". An override message replaces only the body; the title still comes from the
        /// code.
        /// </summary>
        public void DisplayError2(int errorCode, String overrideMessage)
        {
            ErrorPopup.IsOpen = false;

            System.Resources.ResourceManager resManager = new System.Resources.ResourceManager("dravafen.hand.ui.win.Properties.Resources", this.GetType().Assembly);
            try
            {
                ErrorPopupHeader.Content = resManager.GetString("Error" + errorCode.ToString("0000") + "Title");
                if (overrideMessage != null)
                {
                    ErrorPopupMessage.Text = overrideMessage;
                }
                else
                {
                    ErrorPopupMessage.Text = resManager.GetString("Error" + errorCode.ToString("0000"));
                }
                Logger.Trace(string.Format("MainWindow::DisplayError2() = {0}", ErrorPopupMessage.Text));
            }
            catch (Exception)
            {
                // Generic title and message used when the resource lookup throws.
                ErrorPopupHeader.Content = resManager.GetString("ErrorUnknownTitle");
                ErrorPopupMessage.Text = resManager.GetString("ErrorUnknown");
            }

            ErrorPopup.IsOpen = true;
        }
        /// <summary>
        /// Can be called from any thread. Closing an error also releases a hand selection request
        /// that was deferred while it was open.
        /// </summary>
        public void DismissErrors()
        {
            if (MainThreadID == Thread.CurrentThread.GetHashCode())
            {
                DismissErrors2();
            } else
            {
                Dispatcher.Invoke(() =>
                {
                    DismissErrors2();
                });
            }
        }
        /// <summary>
        /// The deferred dialog opens only if no notification is showing, because
        /// DisplayHandSelectionDialog2 checks both popups again.
        /// </summary>
        public void DismissErrors2()
        {
            ErrorPopup.IsOpen = false;
            if (handSelectPending == true)
            {
                handSelectPending = false;
                DisplayHandSelectionDialog2();
            }
        }
        private void ErrorPopupDismiss_Click(object sender, RoutedEventArgs e)
        {
            DismissErrors();
        }

        private void ErrorPopupImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DismissErrors();
        }

        /// <summary>
        /// Order matters: dismissing first may open a deferred dialog, and RetryConnection then
        /// opens a fresh one. That call closes any dialog opened by the dismissal, so only one
        /// remains.
        /// </summary>
        private void ErrorPopupBtnTryAgain_Click(object sender, RoutedEventArgs e)
        {
            DismissErrors();

            ((MainWindow)Application.Current.MainWindow).RetryConnection();
        }

        #endregion

        #region Alarm Bubble code
        /// <summary>
        /// Can be called from any thread.
        /// </summary>
        private void DisplayAlarmBubble()
        {
            if (MainThreadID == Thread.CurrentThread.GetHashCode())
            {
                DisplayAlarmBubble2();
            }
            else
            {
                Dispatcher.Invoke(() =>
                {
                    DisplayAlarmBubble2();
                });
            }
        }
        /// <summary>
        /// The aim point is read before the old bubble closes. The old bubble is closed with
        /// alarmOff false, so the menu's alarm indicator stays on while the new bubble opens.
        /// </summary>
        private void DisplayAlarmBubble2()
        {
            // capture the screen location that the bubble should pointer towards before dismissung the existing
            alarmBubbleAimPoint = cMenuBar.GetAlarmAimPoint();

            DismissAlarmBubble2(false);

            alarmPopupWindow = new AlarmWindow();
            alarmPopupWindow.Owner = this;
            SetAlarmBubbleLocation();

            alarmPopupWindow.Show();

            cMenuBar.ShowAlarm(true);
        }
        /// <summary>
        /// Centres the bubble horizontally on the aim point and puts its top edge at the point's
        /// height. Example: Left 10, aim X 400 and bubble width 300 give 10 + 400 - 150 = 260.
        /// </summary>
        private void SetAlarmBubbleLocation()
        {
            if (alarmPopupWindow != null)
            {
                alarmPopupWindow.Left = Left + alarmBubbleAimPoint.X - alarmPopupWindow.Width / 2;
                alarmPopupWindow.Top = Top + alarmBubbleAimPoint.Y;
            }
        }
        /// <summary>
        /// alarmOff true also clears the menu's alarm indicator; false closes only the bubble
        /// window.
        /// </summary>
        public void DismissAlarmBubble(bool alarmOff)
        {
            if (MainThreadID == Thread.CurrentThread.GetHashCode())
            {
                DismissAlarmBubble2(alarmOff);
            }
            else
            {
                Dispatcher.Invoke(() =>
                {
                    DismissAlarmBubble2(alarmOff);
                });
            }
        }
        private void DismissAlarmBubble2(bool alarmOff)
        {
            if (alarmPopupWindow != null)
            {
                alarmPopupWindow.Close();
                alarmPopupWindow = null;
            }
            if (alarmOff)
            {
                cMenuBar.ShowAlarm(false);
            }
        }

        /// <summary>
        /// Leaves the alarm indicator on, since the user is only going to inspect the alarm in
        /// diagnostics.
        /// </summary>
        private void AlarmBubbleDiagnostics_Click(object sender, RoutedEventArgs e)
        {
            DismissAlarmBubble(false);

            NavigateToView(ViewNames.diagnostics);
        }

        /// <summary>
        /// Calls the UI-thread variant directly, so this must be called on the UI thread.
        /// </summary>
        public void ShowAlarmDiagnostics()
        {
            DismissAlarmBubble2(false);

            NavigateToView(ViewNames.diagnostics);
        }

        /// <summary>
        /// Clicking the bubble image acknowledges the alarm and clears the indicator.
        /// </summary>
        private void AlarmBubbleImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DismissAlarmBubble(true);
        }

        #endregion


        /// <summary>
        /// Settings menu selections go straight to navigation.
        /// </summary>
        public void ProcessSettingsSelection(ViewNames viewName)
        {
            NavigateToView(viewName);
        }

        #region Hand Upgrade UI

        /// <summary>
        /// Each call builds a new overlay and replaces the reference, so only the latest overlay
        /// receives upgrade output and is closed by DismissUpdateView.
        /// </summary>
        public void DisplayUpgradeProgressWindow()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                UpgradeView = new UpgradeOverlay(this);
                UpgradeView.Owner = this;
                UpgradeView.Show();
            }));
        }

        #endregion


        // Load the UI and the dongle connection
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Order: show home, disable the UI until a hand syncs, check for the dongle (which may
            // shut the app down), then open hand selection.
            NavigateToView(ViewNames.home);
            EnableUserInterface(false);

            AskForDongleIfMissing();

            // After the interface is loaded, try to connect to the hand
            ShowConnect();
        }

        /// <summary>
        /// Closing the window runs the same shutdown as ExitApplication.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Logger.Trace(String.Format("{0} {1} {2}", State.ToString(), DateTime.Now.ToString("hh:mm:ss:fff"), "Window_Closing"));
            CleanUp();
        }

        /// <summary>
        /// The popups are separate owned windows, so they are moved by code when the main window
        /// moves; on resize only the selection dialog is re-centred.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            this.SetAlarmBubbleLocation();
            this.SetHandSelectionDialogLocation();
        }

        private void Window_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            this.SetHandSelectionDialogLocation();
        }
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Re-centres the selection dialog when the window is restored or maximised; minimising
            // is ignored.
            if (this.WindowState != WindowState.Minimized)
            {
                this.SetHandSelectionDialogLocation();
            }
        }

        private void EnableUserInterface(bool enable)
        {
            // Disabling the whole window blocks input to every child control.
            this.IsEnabled = enable;
        }



        /// <summary>
        /// Can be called from any thread, since DisplayHandSelectionDialog marshals as needed.
        /// </summary>
        public void ShowConnect()
        {
            State = AppState.WaitingForUser_HandSelection;
            DisplayHandSelectionDialog();
        }

        private void RetryConnection()
        {
            ShowConnect();
        }

        /// <summary>
        /// result must be null or a boxed bool, because any other type makes the unboxing cast
        /// throw. Null or false counts as failure: the load and save buttons are re-enabled, the
        /// icons and label show the menu's current sync state, any render transform on the sync
        /// icon is cleared, and a red failure bubble appears. On true, only the label is made
        /// visible.
        /// </summary>
        public void processLoadSaveResult(object result)
        {
            cMenuBar.lblSynced.Visibility = Visibility.Visible;

            if (result == null || (bool)result == false)
            {
                cMenuBar.EnableLoadSaveButtons(true);
                cMenuBar.syncImage.Visibility =
                               ((cMenuBar.ConfigInSync) ? Visibility.Visible : Visibility.Hidden);
                cMenuBar.unsyncImage.Visibility =
                               ((cMenuBar.ConfigInSync) ? Visibility.Hidden : Visibility.Visible);

                String syncStatus = (cMenuBar.ConfigInSync) ? "MenuStatusSynced" : "MenuStatusUnsynced";
                cMenuBar.lblSynced.SetBinding(ContentProperty, new Binding("Content")
                {
                    Source = Application.Current.Resources["LocalizationResources"],
                    Path = new PropertyPath(syncStatus)
                });



                cMenuBar.syncImage.RenderTransform = null;
                cMenuBar.DisplaySyncBubble(Brushes.Red, "MenuStatusSyncedFailed");
            }
        }

        /// <summary>
        /// Does nothing if no overlay exists. Otherwise it closes and forgets the overlay on the
        /// dispatcher, then reopens hand selection.
        /// </summary>
        public void DismissUpdateView()
        {
            if (UpgradeView == null)
            {
                return;
            }
            Dispatcher.Invoke(() =>
            {
                UpgradeView.Close();
                GridMain.Children.Remove(UpgradeView);
                UpgradeView = null;

                DisplayHandSelectionDialog();
            });
        }

        /// <summary>
        /// Every tab is collapsed first, so exactly one tab is visible after a matching case. A
        /// value with no case leaves all tabs collapsed but still raises ViewChanged.
        /// </summary>
        public void NavigateToView(ViewNames name)
        {

            tabAssignGrips.Visibility = Visibility.Collapsed;
            tabFavourites.Visibility = Visibility.Collapsed;
            tabTraining.Visibility = Visibility.Collapsed;
            tabCustomGrips.Visibility = Visibility.Collapsed;
            tabAdvancedSettings.Visibility = Visibility.Collapsed;
            tabBackup.Visibility = Visibility.Collapsed;
            tabDiagnostics.Visibility = Visibility.Collapsed;
            tabGlobalGripSettings.Visibility = Visibility.Collapsed;
            tabUpgrade.Visibility = Visibility.Collapsed;

            switch (name)
            {
                case ViewNames.home:
                    tabsMain.SelectedItem = tabAssignGrips;
                    tabAssignGrips.IsEnabled = true;
                    tabAssignGrips.Visibility = Visibility.Visible;
                    break;

                case ViewNames.favourites:
                    tabsMain.SelectedItem = tabFavourites;
                    tabFavourites.IsEnabled = true;
                    tabFavourites.Visibility = Visibility.Visible;
                    break;

                case ViewNames.training:
                    tabsMain.SelectedItem = tabTraining;
                    tabTraining.IsEnabled = true;
                    tabTraining.Visibility = Visibility.Visible;
                    break;

                case ViewNames.customgrips:
                    tabsMain.SelectedItem = tabCustomGrips;
                    tabCustomGrips.IsEnabled = true;
                    tabCustomGrips.Visibility = Visibility.Visible;
                    break;

                case ViewNames.advancedsettings:
                    tabsMain.SelectedItem = tabAdvancedSettings;
                    tabAdvancedSettings.IsEnabled = true;
                    tabAdvancedSettings.Visibility = Visibility.Visible;
                    break;

                case ViewNames.backup:
                    tabsMain.SelectedItem = tabBackup;
                    tabBackup.IsEnabled = true;
                    tabBackup.Visibility = Visibility.Visible;
                    break;

                case ViewNames.diagnostics:
                    tabsMain.SelectedItem = tabDiagnostics;
                    tabDiagnostics.IsEnabled = true;
                    tabDiagnostics.Visibility = Visibility.Visible;
                    break;


                case ViewNames.globalgrip:
                    tabsMain.SelectedItem = tabGlobalGripSettings;
                    tabGlobalGripSettings.IsEnabled = true;
                    tabGlobalGripSettings.Visibility = Visibility.Visible;
                    break;

                case ViewNames.upgrade:
                    tabsMain.SelectedItem = tabUpgrade;
                    tabUpgrade.IsEnabled = true;
                    tabUpgrade.Visibility = Visibility.Visible;
                    break;

                    
            }

            // The layout is updated before ViewChanged, so listeners see the new tab already
            // measured and arranged.
            this.UpdateLayout();
            ViewChanged?.Invoke(name);
        }



        public void ExitApplication()
        {
            CleanUp();
        }

        /// <summary>
        /// The state is set to shutdown before disconnecting, so the DisconnectedFromHand handler
        /// does not reopen hand selection while the app closes.
        /// </summary>
        private void CleanUp()
        {
            if (cleanupCalled)
            {
                return;
            }

            State = AppState.AppShutdown;
            HandInterface.CleanDisconnectForShutdown(); // Close the connection to the USB port, and to the Hand
            Application.Current.Shutdown();
            cleanupCalled = true;
        }

        /// <summary>
        /// Drops any existing connection before connecting to the chosen hand; the state is set
        /// first so the trace records it. Diagnostics results from the previous hand are cleared
        /// afterwards.
        /// </summary>
        public void InitiateConnection(String macAddress)
        {
            HandInterface.CleanDisconnectForShutdown(); // Close the connection to the USB port, and to the Hand

            State = AppState.WaitingForComms_ReadingStarted;


            Logger.Trace(String.Format("{0} MAC address={1} clicked", State.ToString(), macAddress));

            HandInterface.ConnectToHand(macAddress); // Start the connection process - It ordinarily returns quickly
            cDiagnostics.gridResults.ItemsSource = null; // Clear the diagnostics grid

        }

        /// <summary>
        /// Returns at once when the dongle is found. Otherwise, answering No shows a message and
        /// shuts the app down, while answering Yes carries on without checking again.
        /// </summary>
        private void AskForDongleIfMissing()
        {
            if (HandInterface.BlueGigaBlePresent() == true)
            {
                return;
            }

            if (MessageBox.Show("Is the BlueGiga BLE dongle pluged in?", "Query", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                _ = MessageBox.Show("Plug in the BlueGiga BLE dongle, then restart this program", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                Application.Current.Shutdown();
            }
        }
    }
}
