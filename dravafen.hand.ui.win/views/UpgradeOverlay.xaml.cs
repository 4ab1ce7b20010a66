/*
 * WPF window that appends upgrade log text as it arrives and passes its close button back to the
 * MainWindow it was created with.
 */
using System.Windows;

namespace dravafen.hand.ui.win.views
{
    public partial class UpgradeOverlay : Window
    {
        private MainWindow mainWindow;

        public UpgradeOverlay(MainWindow mainWindow)
        {
            this.InitializeComponent();
            this.mainWindow = mainWindow;
        }

        public void WriteOutput(string outputText)
        {
            this.txtUpgradeLog.AppendText(outputText);
            // Scrolling after each append keeps the newest output in view.
            this.txtUpgradeLog.ScrollToEnd();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // This handler does not close the overlay itself; the main window handles dismissal.
            this.mainWindow.DismissUpdateView();
        }
    }
}
