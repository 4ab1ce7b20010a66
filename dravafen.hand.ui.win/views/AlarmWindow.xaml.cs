/*
 * Code-behind for an alarm popup whose two mouse handlers forward the user's action to the owning
 * MainWindow. Owner must be a MainWindow before either handler runs, or the handler throws.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for AlarmWindow.xaml
    /// </summary>
    public partial class AlarmWindow : Window
    {
        public AlarmWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The diagnostics display is left to the owner window rather than handled here.
        /// </summary>
        private void AlarmBubbleDiagnostics_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Owner).ShowAlarmDiagnostics();
        }
        private void DismissIcon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((MainWindow)Owner).DismissAlarmBubble(false);
        }
    }
}
