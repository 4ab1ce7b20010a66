namespace dravafen.hand.ui.win.viewcontrols
{
    using System.Windows.Controls;

    using dravafen.hand.interfaces;

    /// <summary>
    /// Interaction logic for AssignGripsSensorGraphControl.xaml
    /// </summary>
    public partial class AssignGripsSensorGraphControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignGripsSensorGraphControl"/> class.
        /// </summary>
        public AssignGripsSensorGraphControl()
        {
            // Builds emgChart from the XAML, which SetHandInterface depends on.
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the hand interface.
        /// </summary>
        /// <param name="handInterface">The hand interface.</param>
        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            // The interface is handed straight to the chart; this control keeps no reference of
            // its own.
            this.emgChart.SetHandInterface(handInterface);
        }
    }
}
