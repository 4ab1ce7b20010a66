/*
 * Hosts a vertical range slider with a lower and a higher value, plus three radio buttons: off,
 * close only and close after pulse. Moving either slider value or checking any radio button raises
 * one ValueChanged event that carries the control itself. Subscribers then read the current state
 * through the int and bool properties. The title text is bound to an entry in the application's
 * localization resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Data;


namespace dravafen.hand.ui.win.viewcontrols
{
    public partial class RangeSliderVerticalControl : UserControl
    {
        public RangeSliderVerticalControl()
        {
            InitializeComponent();
            // Both slider events go to one handler, so subscribers get the same notification
            // whichever end of the range moved.
            sliMain.HigherValueChanged += new RoutedEventHandler(SliMain_ValueChanged);
            sliMain.LowerValueChanged += new RoutedEventHandler(SliMain_ValueChanged);
            rbAfterPulse.Checked += new RoutedEventHandler(Rb_Checked);
            rbCloseOnly.Checked += new RoutedEventHandler(Rb_Checked);
            rbOff.Checked += new RoutedEventHandler(Rb_Checked);
        }

        private void Rb_Checked(object sender, RoutedEventArgs e)
        {
            // The event is raised only when someone has subscribed, because invoking a null event
            // would throw.
            if (ValueChanged != null)
                ValueChanged(this);
        }

        void SliMain_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this);
        }

        public string TitleResource
        {
            get { return null; }
            set
            {
                // The assigned string becomes the binding path into the "LocalizationResources"
                // provider, so the title updates whenever that source's value changes.
                ObjectDataProvider provider = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
                lblTitle.SetBinding(TextBlock.TextProperty,
                    new Binding("Text") { Source = provider, Path = new PropertyPath(value) });
            }
        }

        private void sliMain_HigherValueChanged(object sender, RoutedEventArgs e)
        {
            // The int cast truncates the value, so a slider value of 7.9 shows as "7".
            lblHigherValue.Content = ((int)sliMain.HigherValue).ToString();
        }

        private void sliMain_LowerValueChanged(object sender, RoutedEventArgs e)
        {
            lblLowerValue.Content = ((int)sliMain.LowerValue).ToString();
        }

        public int LowerValue
        {
            get { return (int)sliMain.LowerValue; }
            set { sliMain.LowerValue = value; }
        }

        public int HigherValue
        {
            get { return (int)sliMain.HigherValue; }
            set { sliMain.HigherValue = value; }
        }

        public bool CloseOnly
        {
            // A null (indeterminate) IsChecked is reported as false.
            get { return (rbCloseOnly.IsChecked.HasValue ? rbCloseOnly.IsChecked.Value : false); }
            set
            {
                rbCloseOnly.IsChecked = value;
                // If neither closing option is left checked, rbOff is checked, so clearing
                // CloseOnly while after-pulse is unchecked selects off.
                if ((rbCloseOnly.IsChecked == false) && (rbAfterPulse.IsChecked == false))
                    rbOff.IsChecked = true;
            }
        }

        public bool CloseAfterPulse
        {
            get { return (rbAfterPulse.IsChecked.HasValue ? rbAfterPulse.IsChecked.Value : false); }
            set
            {
                rbAfterPulse.IsChecked = value;
                if ((rbCloseOnly.IsChecked == false) && (rbAfterPulse.IsChecked == false))
                    rbOff.IsChecked = true;
            }
        }

        public delegate void ValueChangedDelegate(RangeSliderVerticalControl sender);
        public event ValueChangedDelegate ValueChanged;

        private void ReverseGrip_Checked(object sender, RoutedEventArgs e)
        {
            // Reversing the grip counts as a value change for subscribers.
            this.SliMain_ValueChanged(sender, e);
        }

        private void ReverseGrip_Unchecked(object sender, RoutedEventArgs e)
        {
            this.SliMain_ValueChanged(sender, e);
        }
    }
}
