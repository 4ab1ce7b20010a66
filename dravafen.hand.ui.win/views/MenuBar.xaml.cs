/*
 * Runs the application's top menu bar. It applies and saves the display language, shows the
 * product version, and reflects the connection, battery, auto-save and sync state that the hand
 * interface raises as events. SetHandInterface must run before any button, auto-save or navigation
 * handler, because it stores the interface and main window those handlers use. Interface events
 * can arrive off the UI thread, so their handlers move UI work onto the Dispatcher, either with
 * BeginInvoke or by calling directly when already on the window's main thread and Invoke
 * otherwise. EnableNavigation2 decides load/save enablement, keeping both buttons off while
 * auto-save is checked.
 */
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.ui.win.localization;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using StringResources = dravafen.hand.ui.win.Properties.Resources;

namespace dravafen.hand.ui.win.views
{
	/// <summary>
	/// Interaction logic for MenuBar.xaml
	/// </summary>
	public partial class MenuBar : UserControl
	{
		/// <summary>
		/// Set only by SetHandInterface and null until then, so the load, save and auto-save
		/// checkbox handlers depend on that call having happened first.
		/// </summary>
		private ISharedLibraryInterface HandInterface;
		private MainWindow mainWindow;

		public bool ConfigInSync
		{
			get { return configInSync; }
			set { configInSync = value; }
		}
		/// <summary>
		/// Backing field for ConfigInSync; updateSyncIcon writes it, while AnimateSyncIcon leaves
		/// it unchanged.
		/// </summary>
		private bool configInSync;
		/// <summary>
		/// Localization data provider taken from the application resources when the control is
		/// created; the sync label bindings read its Content through a property path that names the
		/// string.
		/// </summary>
		ObjectDataProvider res = (System.Windows.Data.ObjectDataProvider)App.Current.Resources["LocalizationResources"];
		/// <summary>
		/// Fills the language list, applies the stored or derived culture before selecting the
		/// matching entry, and sets up the version and build labels.
		/// </summary>
		public MenuBar()
		{
			InitializeComponent();

			ddlLanguage.ItemsSource = LocalizationProvider.Languages;

			//make a change based on setting
			String culture = Get_AppDefault_for_culture();
			((App)Application.Current).SetCulture(culture);
			// If no language's Code equals the culture, for example a stored value that is not in
			// the list, no item is selected.
			foreach (Language l in ddlLanguage.Items)
			{
				if (l.Code == culture)
				{
					ddlLanguage.SelectedItem = l;
					break;
				}
			}

			// Shows the ProductVersion of the executing assembly's file with a leading v, so a
			// product version of 1.2.3 appears as v1.2.3.
			lblVersion.Content = $"v{FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion}";

			SubMenuAdvancedSettings.Visibility = Visibility.Hidden;

			// Binds rather than assigns, so the label reads the BuildConfigUser string through the
			// localization provider.
			lblBuildConfigOption.SetBinding(Label.ContentProperty, new Binding("Content")
			{
				Source = ((ObjectDataProvider)App.Current.Resources["LocalizationResources"]),
				Path = new PropertyPath("BuildConfigUser")
			});
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Stores the interface and window and subscribes to their events; calling it a second time
		/// subscribes the handlers again, so each event would then run them twice.
		/// </summary>
		public void SetHandInterface(ISharedLibraryInterface handInterface, MainWindow w)
		{
			mainWindow = w;
			mainWindow.ViewChanged += w_ViewChanged;
			handInterface.ConfigOutOfSync += handInterface_ConfigOutOfSync;
			handInterface.BatteryLevelChanged += handInterface_BatteryLevelChanged;
			handInterface.PollingStarted += handInterface_PollingStarted;
			handInterface.PollingStopped += handInterface_PollingStopped;

			handInterface.AutoSaveEnabled += HandInterface_AutoSaveEnabled;
			handInterface.AutoSaveDisabled += HandInterface_AutoSaveDisabled;
			HandInterface = handInterface;
		}

		/// <summary>
		/// Runs asynchronously on the UI thread; unchecking the box before EnableNavigation2(true)
		/// lets that call turn the load and save buttons back on.
		/// </summary>
		private void HandInterface_AutoSaveDisabled(object sender, NullEventArgs e)
		{
			this.Dispatcher.BeginInvoke(new System.Action(() =>
			{ 
				chkAutoSaveEnabled.IsChecked = false;
				EnableNavigation2(true);

			}), null);
		}

		/// <summary>
		/// The box is checked before EnableNavigation2(true), so navigation comes back but load and
		/// save stay disabled.
		/// </summary>
		private void HandInterface_AutoSaveEnabled(object sender, NullEventArgs e)
		{
			this.Dispatcher.BeginInvoke(new System.Action(() =>
			{
				chkAutoSaveEnabled.IsChecked = true;
				EnableNavigation2(true);

			}), null);
		}

		/// <summary>
		/// Only passes the user's choice to the interface; button state is changed by the auto-save
		/// event handlers above, not here.
		/// </summary>
		private void AutoSaveDisabled(object sender, RoutedEventArgs e)
		{
			HandInterface.SetAutoSaveEnabled(false);
		}

		private void AutoSaveEnabled(object sender, RoutedEventArgs e)
		{
			HandInterface.SetAutoSaveEnabled(true);
		}

		/// <summary>
		/// Only the out-of-sync change comes from this event; the in-sync state is set by callers
		/// of updateSyncIcon.
		/// </summary>
		private void handInterface_ConfigOutOfSync(object sender, dravafen.hand.interfaces.eventargs.NullEventArgs e)
		{
			this.Dispatcher.BeginInvoke(new System.Action(() =>
			{
				updateSyncIcon(false);
			}), null);
		}

		/// <summary>
		/// Follows the same rule as EnableNavigation2 for these two buttons: enabling still leaves
		/// them off while auto-save is checked, and a null IsChecked counts as unchecked.
		/// </summary>
		public void EnableLoadSaveButtons(bool enable)
		{
			if (enable)
			{
				if (chkAutoSaveEnabled.IsChecked == true)
				{
					btnLoadFromHand.IsEnabled = false;
					btnSaveToHand.IsEnabled = false;
				}
				else
				{
					btnLoadFromHand.IsEnabled = true;
					btnSaveToHand.IsEnabled = true;
				}
			}
			else
			{
				btnLoadFromHand.IsEnabled = false;
				btnSaveToHand.IsEnabled = false;
			}
		}

		/// <summary>
		/// Clearing RenderTransform removes the rotating transform AnimateSyncIcon attaches, so the
		/// icon stops spinning once a final state is shown.
		/// </summary>
		public void updateSyncIcon(bool inSync)
		{
			configInSync = inSync;

			syncImage.Visibility = inSync ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
			unsyncImage.Visibility = inSync ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
			lblSynced.Visibility = System.Windows.Visibility.Visible;
			syncImage.RenderTransform = null;

			// Picks the name of the localized string; the binding is rebuilt on each call because
			// its path changes.
			var path = inSync ? "MenuStatusSynced" : "MenuStatusUnsynced";
			lblSynced.SetBinding(Label.ContentProperty, new Binding("Content")
			{
				Source = (ObjectDataProvider)res,
				Path = new PropertyPath(path)
			});
		}

		/// <summary>
		/// Invoke blocks the raising thread until the UI update finishes, unlike the BeginInvoke
		/// used by the auto-save and out-of-sync handlers.
		/// </summary>
		private void handInterface_PollingStopped(object sender, NullEventArgs e)
		{
			this.Dispatcher.Invoke(new System.Action(() =>
			{
				imgConnected.Visibility = Visibility.Hidden;
			}));
		}
		private void handInterface_PollingStarted(object sender, NullEventArgs e)
		{
			this.Dispatcher.Invoke(new System.Action(() =>
			{
				imgConnected.Visibility = Visibility.Visible;
				lblbatteryLevel.Visibility= Visibility.Visible;
			}));
		}

		/// <summary>
		/// Calls the worker directly when MainThreadID equals the current thread's hash code;
		/// otherwise it waits on Dispatcher.Invoke.
		/// </summary>
		private void handInterface_BatteryLevelChanged(object sender, IntEventArgs e)
		{
			if (mainWindow.MainThreadID == Thread.CurrentThread.GetHashCode())
			{
				handInterface_BatteryLevelChanged2(e);
				return;
			}
			this.Dispatcher.Invoke(new System.Action(() =>
			{
				handInterface_BatteryLevelChanged2(e);
			}));
		}

		/// <summary>
		/// The value serves as the percentage text and as the bar height in device-independent
		/// units. Values of 50 and above are green, 21 to 49 yellow, and 20 or below red, so 35
		/// gives a 35-unit yellow bar labelled 35%.
		/// </summary>
		private void handInterface_BatteryLevelChanged2(IntEventArgs e)
		{

			lblbarvalue.Height = e.Value;
			lblbarvalue.Background = Brushes.Black;
			lblbatteryLevel.Content = (e.Value.ToString()+"%");
			if (e.Value >= 50)
			{
				lblbarvalue.Background = Brushes.Green;

			}
			else if(e.Value<50 && e.Value > 20)
			{
				lblbarvalue.Background = Brushes.Yellow;

			}
			else
			{
				lblbarvalue.Background = Brushes.Red;
			}
		}

		private void w_ViewChanged(MainWindow.ViewNames view)
		{
		}
		
		/// <summary>
		/// Applies the chosen culture at once and writes it to the exe configuration, so the
		/// constructor restores it on the next start.
		/// </summary>
		private void ddlLanguage_SelectionChanged(object sender, SelectionChangedEventArgs ram)
		{
			Language item = (Language)ddlLanguage.SelectedItem;
			((App)Application.Current).SetCulture(item.Code);
			Set_AppDefault_for_culture(item.Code);
		}

		/// <summary>
		/// Awaits the interface call so the UI thread stays free, then hands the result to the main
		/// window.
		/// </summary>
		private async void btnLoadFromHand_Click(object sender, RoutedEventArgs ram)
		{
			mainWindow.processLoadSaveResult(await HandInterface.LoadFromHand());
		}

		private async void btnSaveToHand_Click(object sender, RoutedEventArgs ram)
		{
			mainWindow.processLoadSaveResult(await HandInterface.WriteToHand());
		}

		private void btnDisconnect_Click(object sender, RoutedEventArgs e)
		{
			mainWindow.HandleUserDisconnectByUser();
		}
		
		/// <summary>
		/// Shows the sync icon spinning, binds the label to the localized string named by path, and
		/// disables load and save. The angle runs from 360 to 0 each second, turning
		/// counter-clockwise and repeating until updateSyncIcon clears the transform.
		/// </summary>
		public void AnimateSyncIcon(String path)
		{
			btnLoadFromHand.IsEnabled = false;
			btnSaveToHand.IsEnabled = false;
			syncImage.Visibility = Visibility.Visible;
			unsyncImage.Visibility = Visibility.Hidden;
			lblSynced.Visibility = Visibility.Visible;

			lblSynced.SetBinding(Label.ContentProperty, new Binding("Content")
			{
				Source = (ObjectDataProvider)res,
				Path = new PropertyPath(path)
			});

			DoubleAnimation rotationAngleIconAnimation = new DoubleAnimation(360, 0, new Duration(TimeSpan.FromSeconds(1)));
			RotateTransform rtIcon = new RotateTransform();
			syncImage.RenderTransform = rtIcon;
			// A centre origin of (0.5, 0.5) makes the image turn about its middle instead of its
			// top-left corner.
			syncImage.RenderTransformOrigin = new Point(0.5, 0.5);
			rotationAngleIconAnimation.RepeatBehavior = RepeatBehavior.Forever;
			rtIcon.BeginAnimation(RotateTransform.AngleProperty, rotationAngleIconAnimation);
		}
		private void lblCustomGrips_MouseDown(object sender, MouseButtonEventArgs e)
		{
			mainWindow.NavigateToView(MainWindow.ViewNames.customgrips);
		}


		/// <summary>
		/// Public entry point that any thread can call; it makes the same main-thread check as the
		/// battery handler.
		/// </summary>
		public void EnableNavigation(bool enable)
		{
			if (mainWindow.MainThreadID == Thread.CurrentThread.GetHashCode())
			{
				EnableNavigation2(enable);
				return;
			}
			this.Dispatcher.Invoke(new System.Action(() =>
			{
				EnableNavigation2(enable);
			}));
		}


		/// <summary>
		/// Disabling turns off the menu, language list, auto-save box, disconnect button and
		/// load/save buttons, and greys the auto-save text. Enabling restores them, except that
		/// load and save stay off while auto-save is checked.
		/// </summary>
		private void EnableNavigation2(bool enable)
		{
			MainMenuOptions.IsEnabled = enable;

			ddlLanguage.IsEnabled = enable;
			
			if (enable)
			{
				chkAutoSaveEnabled.IsEnabled = true;
				

				if (chkAutoSaveEnabled.IsChecked == true)
				{
					btnLoadFromHand.IsEnabled = false;
					btnSaveToHand.IsEnabled = false;
				}
				else
				{
					btnLoadFromHand.IsEnabled = true;
					btnSaveToHand.IsEnabled = true;
				}
				btnDisconnect.IsEnabled = true;

				chkAutoSaveEnabled.Foreground = Brushes.White;
			}
			else
			{
					btnLoadFromHand.IsEnabled = false;
					btnSaveToHand.IsEnabled = false;
				chkAutoSaveEnabled.IsEnabled = false;
				btnDisconnect.IsEnabled = false;

				chkAutoSaveEnabled.Foreground = Brushes.LightGray;
			}
			
		}
		/// <summary>
		/// Thread-aware wrapper over DisplaySyncBubble2, which can also be called directly on the
		/// UI thread.
		/// </summary>
		public void DisplaySyncBubble(Brush foreground, String messageID)
		{
			if (mainWindow.MainThreadID == Thread.CurrentThread.GetHashCode())
			{
				DisplaySyncBubble2(foreground, messageID);
				return;
			}
			this.Dispatcher.Invoke(new System.Action(() =>
			{
				DisplaySyncBubble2(foreground, messageID);
			}));
		}
		/// <summary>
		/// Places the popup to the right of this control, offset from the sync label's position
		/// inside it by 20 down and by the popup width less 80 across. A label at (100, 10) with a
		/// 200-wide popup gives offsets (220, 30).
		/// </summary>
		public void DisplaySyncBubble2(Brush foreground, String messageID)
		{
			SyncBubblePopup.Placement = PlacementMode.Right;
			SyncBubblePopup.PlacementTarget = this;
			Point p = lblSynced.TranslatePoint(new Point(0, 0), this);
			SyncBubblePopup.VerticalOffset = p.Y + 20;
			SyncBubblePopup.HorizontalOffset = p.X + SyncBubblePopup.Width - 80;
			SyncBubblePopupLabel.Foreground = foreground;
			// A new ResourceManager reads strings for the current UI culture; a messageID with no
			// entry yields null content.
			ResourceManager l = new ResourceManager("dravafen.hand.ui.win.Properties.Resources", typeof(MainWindow).Assembly);
			SyncBubblePopupLabel.Content = l.GetString(messageID);
			Storyboard s = this.FindResource("popupFadeInStoryboard") as Storyboard;
			s.Begin();
		}
		/// <summary>
		/// Starts the fade-out storyboard found in this control's resources; FindResource throws if
		/// the key is missing.
		/// </summary>
		private void FadeInComplete(object sender, EventArgs e)
		{
			Storyboard s = this.FindResource("popupFadeOutStoryboard") as Storyboard;
			s.Begin();
		}
		
		/// <summary>
		/// Hides both icons first, so exactly one of the on and off icons is visible afterwards.
		/// </summary>
		public void ShowAlarm(bool show)
		{
			imgAlarmOff.Visibility = System.Windows.Visibility.Hidden;
			imgAlarmOn.Visibility = System.Windows.Visibility.Hidden;
			if (show)
			{
				imgAlarmOn.Visibility = Visibility.Visible;
			}
			else
			{
				imgAlarmOff.Visibility = Visibility.Visible;
			}
		}
        /// <summary>
        /// Reads the culture key from the exe's appSettings and normalizes lower-case en-us and
        /// de-de; any other stored value is returned unchanged. Without the key it maps the current
        /// culture's language, so en-AU gives en-NZ, en-CA gives en-GB, fr-BE gives fr-FR, and
        /// unknown languages give en-US.
        /// </summary>
        private string Get_AppDefault_for_culture()
        {
            try
            {
                string key = "culture";
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                var appsettings = config.AppSettings.Settings;
                if (appsettings[key] != null) // Key exists
                {
                    if (appsettings[key].Value == "en-us") return "en-US";
                    if (appsettings[key].Value == "de-de") return "de-DE";
                    return appsettings[key].Value;
                }
                else // Key doesn't exist, so derive it from the current culture.
                {
                    // An empty culture name, as with the invariant culture, splits into one empty
                    // part and falls through to en-US.
                    string[] cultures = System.Globalization.CultureInfo.CurrentCulture.Name.Split('-');
                    if (cultures.Length == 0) return "en-US";
                    if (cultures[0] == "en")
                    {
                        if (cultures.Length > 1)
                        {
                            if (cultures[1] == "NZ") return "en-NZ";
                            if (cultures[1] == "AU") return "en-NZ";
                            if (cultures[1] == "GB") return "en-GB";
                            if (cultures[1] == "CA") return "en-GB";
                            return "en-US";
                        }
                        return "en-US";
                    }
                    if (cultures[0] == "de") return "de-DE";
                    if (cultures[0] == "es") return "es-ES";
                    if (cultures[0] == "fr") return "fr-FR";
                    if (cultures[0] == "pt") return "pt-PT";
                    if (cultures[0] == "it") return "it-IT";
                    return "en-US";
                }
            }
            catch (System.Configuration.ConfigurationErrorsException)
            {
                return "en-US";
            }
        }

        /// <summary>
        /// Adds or updates the culture key, saves only modified settings, and refreshes the section
        /// so later reads in this process see the new value; configuration errors are ignored.
        /// </summary>
        private void Set_AppDefault_for_culture(string culture)
        {
            try
            {
                string key = "culture";
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                var appsettings = config.AppSettings.Settings;
                if (appsettings[key] == null) // Key doesn't exist. So create a new key with along with its default value.
                {
                    appsettings.Add(key, culture);
                }
                else // Key exists
                {
                    appsettings[key].Value = culture;
                }
                config.Save(System.Configuration.ConfigurationSaveMode.Modified);
                System.Configuration.ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
            }
            catch (System.Configuration.ConfigurationErrorsException)
            {
                return;
            }
        }

		private void MenuLabel_MouseEnter(object sender, MouseEventArgs e)
		{
			((Label)sender).Foreground = Brushes.LightYellow;
		}

		private void MenuLabel_MouseLeave(object sender, MouseEventArgs e)
		{
			((Label)sender).Foreground = Brushes.White;
		}

		/// <summary>
		/// Returns the alarm-off icon's top-left in main-window coordinates shifted 22 right, with
		/// Y fixed at 80, so an icon at (500, 12) gives (522, 80). It uses the off icon even while
		/// the on icon is shown.
		/// </summary>
		public Point GetAlarmAimPoint()
		{
			Image ai = imgAlarmOff;
			Point p = ai.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0));
			return new Point(p.X + 22, 80);
		}

		/// <summary>
		/// The menu handlers only ask the main window to switch views; this title maps to the home
		/// view.
		/// </summary>
		private void MenuAssignGripsTitle_Click(object sender, RoutedEventArgs e)
		{
			mainWindow.NavigateToView(MainWindow.ViewNames.home);
		}

		private void MenuTrainingTitle_Click(object sender, RoutedEventArgs e)
		{
			mainWindow.NavigateToView(MainWindow.ViewNames.training);
		}

		private void SubMenuAdvancedSettings_Click(object sender, RoutedEventArgs e)
		{
			mainWindow.NavigateToView(MainWindow.ViewNames.advancedsettings);
		}

		private void SubMenuReports_Click(object sender, RoutedEventArgs e)
		{
			mainWindow.NavigateToView(MainWindow.ViewNames.diagnostics);
		}

		private void SubMenuGlobalSettings_Click(object sender, RoutedEventArgs e)
		{
			mainWindow.NavigateToView(MainWindow.ViewNames.globalgrip);
		}

		private void SubMenuUpgrades_Click(object sender, RoutedEventArgs e)
		{
			mainWindow.NavigateToView(MainWindow.ViewNames.upgrade);
		}

		private void SubMenuBackup_Click(object sender, RoutedEventArgs e)
		{
			mainWindow.NavigateToView(MainWindow.ViewNames.backup);
		}
	}
}
