/*
 * Wraps a two-thumb range slider and a three-way mode choice (off, close only, close after pulse)
 * into one settings control. Any thumb move, mode change or thumb-reverse toggle raises the single
 * ValueChanged event with the control itself. A listener then reads LowerValue, HigherValue,
 * CloseOnly and CloseAfterPulse, which read the child controls directly and hold no state of their
 * own. The title is set through TitleResource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.Toolkit;

namespace dravafen.hand.ui.win.viewcontrols
{
    /// <summary>
    /// Interaction logic for RangeSliderControl.xaml
    /// </summary>
    public partial class RangeSliderControl : UserControl
    {
        public delegate void ValueChangedDelegate(RangeSliderControl sender);
        public event ValueChangedDelegate ValueChanged;

        public RangeSliderControl()
        {
            InitializeComponent();
            
            sliMain.HigherValueChanged += SliMain_ValueChanged;
            sliMain.LowerValueChanged += SliMain_ValueChanged;
            rbAfterPulse.Checked += Rb_Checked;
            rbCloseOnly.Checked += Rb_Checked;
            rbOff.Checked += Rb_Checked;
        }

        private void Rb_Checked(object sender, RoutedEventArgs e)
        {
            ValueChanged?.Invoke(this);
        }

        private void SliMain_ValueChanged(object sender, RoutedEventArgs e)
        {
            ValueChanged?.Invoke(this);
        }

        public string TitleResource
        {
            // There is no real getter. The set value is a property path into the
            // "LocalizationResources" provider, and the title label stays bound to it.
            get => null;        //remember: set-only because WPF
            set
            {
                var res = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
                lblTitle.SetBinding(Label.ContentProperty, new Binding() { Path = new PropertyPath(value), Source = res });
            }
        }

        private void sliMain_HigherValueChanged(object sender, RoutedEventArgs e)
        {
            // The cast truncates the slider value, so 42.7 is shown as "42".
            lblHigherValue.Content = ((int)sliMain.HigherValue).ToString();
        }

        private void sliMain_LowerValueChanged(object sender, RoutedEventArgs e)
        {
            lblLowerValue.Content = ((int)sliMain.LowerValue).ToString();
        }

        /// <summary>
        /// The getters cast to int, so fractional slider positions truncate. The setters write the
        /// whole number back.
        /// </summary>
        public int LowerValue { get => (int)sliMain.LowerValue;
            set => sliMain.LowerValue = value; }
        public int HigherValue { get => (int)sliMain.HigherValue;
            set => sliMain.HigherValue = value; }
        /// <summary>
        /// A null IsChecked reads as false.
        /// </summary>
        public bool CloseOnly { get => rbCloseOnly.IsChecked ?? false;
            // If this sets the option to false while the other is also unchecked, Off is checked,
            // so one mode always stays selected. Example: CloseOnly = false with AfterPulse
            // unchecked leaves rbOff checked.
            set { rbCloseOnly.IsChecked = value; if (rbCloseOnly.IsChecked == false && rbAfterPulse.IsChecked == false) rbOff.IsChecked = true; } } 
        public bool CloseAfterPulse { get => rbAfterPulse.IsChecked ?? false;
            set { rbAfterPulse.IsChecked = value; if (rbCloseOnly.IsChecked == false && rbAfterPulse.IsChecked == false) rbOff.IsChecked = true; } }

        private void ThumbReverseGrip_Checked(object sender, RoutedEventArgs e)
        {
            // Reuses the slider handler, so a thumb-reverse change is reported through the same
            // ValueChanged event.
            SliMain_ValueChanged (sender,  e);
        }

        private void ThumbReverseGrip_Unchecked(object sender, RoutedEventArgs e)
        {
            SliMain_ValueChanged(sender, e);
        }
    }
}
