using System.Globalization;
using System.Threading;
using System.Windows;
using dravafen.hand.sharedlibraryconnector;
using dravafen.hand.ui.win.localization;

namespace dravafen.hand.ui.win
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The connector is initialised before the window exists, so the window's constructor
            // can subscribe to a ready interface.
            var connector = new EdgeSharedLibraryConnector();
            connector.Init();
            new MainWindow(connector).Show();
        }

        /// <summary>
        /// Sets both the formatting culture and the UI culture of the calling thread only, then
        /// tells LocalizationProvider. An unknown culture name makes the CultureInfo constructor
        /// throw.
        /// </summary>
        public void SetCulture(string culture)
        {
            CultureInfo cultureInfo = new CultureInfo(culture);
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            LocalizationProvider.ChangeCulture(cultureInfo);
        }
    }
}
