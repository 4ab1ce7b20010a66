/*
 * Wraps a toggle button in a user control, reporting each check or uncheck through the
 * ValueChanged event as a plain bool and exposing its state as IsChecked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace dravafen.hand.ui.win.viewcontrols
{
    /// <summary>
    /// Interaction logic for ToggleButtonControl.xaml
    /// </summary>
    public partial class ToggleButtonControl : UserControl
    {
        public ToggleButtonControl()
        {
            InitializeComponent();
            // Both events go to one handler, which reads the current state, so subscribers get
            // true on check and false on uncheck.
            tgl.Checked += new RoutedEventHandler(tgl_Checked);
            tgl.Unchecked += new RoutedEventHandler(tgl_Checked);
        }
        public delegate void ValueChangedDelegate(bool value);
        public event ValueChangedDelegate ValueChanged;

        void tgl_Checked(object sender, RoutedEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(tgl.IsChecked.HasValue ? tgl.IsChecked.Value : false);
        }

        public bool IsChecked
        {
            get
            {
               // An indeterminate (null) state reads as false.
               if (!tgl.IsChecked.HasValue)
                   return false;
               else
                   return tgl.IsChecked.Value;
            }
            set { tgl.IsChecked = value; }
        }
    }
}
