namespace dravafen.hand.ui.win.viewcontrols
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using dravafen.hand.interfaces.interfacemodels;
    using dravafen.hand.ui.win.helpers;

    /// <summary>
    /// Interaction logic for AvailableGripButtonControl.xaml
    /// </summary>
    public partial class AvailableGripButtonControl : UserControl
    {
        /// <summary>
        /// Press position, taken relative to e.Source. Later moves and the release are compared
        /// against it.
        /// </summary>
        private Point _dragStartPoint;

        /// <summary>
        /// True from a single-click press until the release or the start of a drag. Both clear it,
        /// so one press yields at most one Click or one DragStarted.
        /// </summary>
        private bool _isMouseDown;


        /// <summary>
        /// The click delegate.
        /// </summary>
        /// <param name="control">
        /// The control.
        /// </param>
        public delegate void ClickDelegate(AvailableGripButtonControl control);

        /// <summary>
        /// Occurs when [Click].
        /// </summary>
        public event ClickDelegate Click;

        /// <summary>
        /// Gets or sets the index of the grip.
        /// </summary>
        /// <value>
        /// The index of the grip.
        /// </value>
        public int GripIndex { get; set; }

        /// <summary>
        /// Gets or sets the index of the button.
        /// </summary>
        /// <value>
        /// The index of the button.
        /// </value>
        public int ButtonIndex { get; set; }

        /// <summary>
        /// The grip.
        /// </summary>
        public AvailableGrip Grip;

        /// <summary>
        /// Initializes a new instance of the <see cref="AvailableGripButtonControl" /> class.
        /// </summary>
        public AvailableGripButtonControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes the specified grip.
        /// </summary>
        /// <param name="grip">The grip.</param>
        /// <param name="noBorder">if set to <c>true</c> [no border].</param>
        public void Initialize(AvailableGrip grip, bool noBorder = false)
        {
            this.Grip = grip;

            // Built-in grips take their name and icon from the id. Custom grips use their stored
            // name, a shared icon and a custom panel style.
            if (!this.Grip.isCustomGrip)
            {
                var localization = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
                // The localization key uses the id padded to three digits, e.g. id 7 gives
                // "Grip007Name". Because it is a binding, the text follows language changes.
                this.lblName.SetBinding(
                    TextBlock.TextProperty, 
                    new System.Windows.Data.Binding("Text")
                        {
                            Source = localization, 
                            Path = new PropertyPath("Grip" + this.Grip.id.ToString("000") + "Name")
                        });

                // A missing icon leaves the image empty instead of failing the whole control.
                try
                {
                    // Same three-digit id as the name key, e.g. GripIcon007.png.
                    this.imgIcon.Source = new BitmapImage(
                        new Uri(
                            "pack://application:,,,/JalmeVan;component/images/gripicons/GripIcon" + this.Grip.id.ToString("000") + ".png", 
                            UriKind.Absolute));
                }
                catch (Exception)
                {
                }
            }
            else
            {
                this.setNameInternal(this.Grip.customGripName);
                try
                {
                    this.imgIcon.Source = ImageHelper.LoadImage("images/gripicons/GripIconCustom.png");
                }
                catch (Exception)
                {
                }

                // FindResource throws if the style key is absent from the resources.
                this.pnlBorder.Style = ((Style)(this.FindResource("agAvailablePanelGripCustom")));
            }

            // Hidden, not Collapsed, so the spanner keeps its space whether or not the grip is
            // configurable.
            this.imgSpanner.Visibility = this.Grip.IsConfigurable ? Visibility.Visible : Visibility.Hidden;

            if (noBorder)
            {
                this.pnlBorder.BorderThickness = new Thickness(0);
            }

            // Handlers are attached here rather than in the constructor, so the control ignores
            // the mouse until Initialize has run. Each call adds them again.
            this.MouseDown += this.AvailableGripButtonControl_MouseDown;
            this.MouseMove += this.AvailableGripButtonControl_MouseMove;
            this.MouseUp += this.AvailableGripButtonControl_MouseUp;
        }

        /// <summary>
        /// Sets the name.
        /// </summary>
        /// <param name="cutomName">Name of the cutom.</param>
        public void setName(string cutomName)
        {
            // Null or empty names are ignored. Whitespace-only input passes, is trimmed to "" and
            // is then shown as the localized default name.
            if (!string.IsNullOrEmpty(cutomName) && cutomName.Length > 0)
            {
                this.Grip.customGripName = cutomName.Trim();
                this.setNameInternal(this.Grip.customGripName);
            }
        }

        /// <summary>
        /// Sets the name internal.
        /// </summary>
        /// <param name="cutomName">Name of the cutom.</param>
        private void setNameInternal(string cutomName)
        {
            // An empty name falls back to a binding on the localized "GripCustomName" text.
            if (!string.IsNullOrEmpty(cutomName) && cutomName.Length > 0)
            {
                // A local Text value replaces any earlier binding on the label.
                this.lblName.Text = cutomName.Trim();
            }
            else
            {
                var localization = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
                this.lblName.SetBinding(
                    TextBlock.TextProperty,
                    new System.Windows.Data.Binding("Text")
                    {
                        Source = localization,
                        Path = new PropertyPath("GripCustomName")
                    });
            }
        }

        /// <summary>
        /// Raises the click event for the specified control.
        /// </summary>
        /// <param name="control">The control.</param>
        private void AvailableGripButtonControl_Click(AvailableGripButtonControl control)
        {
            // Raises Click with this control and ignores the control argument.
            if (this.Click != null)
            {
                this.Click(this);
            }
        }

        /// <summary>
        /// Handles the MouseDown event of the AvailableGripButtonControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void AvailableGripButtonControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Double-click presses are ignored, so the second press neither arms a click nor
            // starts a drag.
            if (e.ClickCount != 1)
            {
                return;
            }
            this._dragStartPoint = e.GetPosition(e.Source as FrameworkElement);
            this._isMouseDown = true;
        }

        /// <summary>
        /// Handles the MouseUp event of the AvailableGripButtonControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void AvailableGripButtonControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is cleared before anything else, so each press produces at most one Click.
            bool wasPressed = this._isMouseDown;
            this._isMouseDown = false;
            // A release beyond the system drag distance is a drag, not a click. E.g. 10 px away
            // with a 4 px minimum raises no Click.
            if (wasPressed && !this.IsDragGesture(e.GetPosition(e.Source as FrameworkElement)))
            {
                if (this.Click != null)
                {
                    this.Click(this);
                }
            }
        }

        /// <summary>
        /// Handles the MouseMove event of the AvailableGripButtonControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void AvailableGripButtonControl_MouseMove(object sender, MouseEventArgs e)
        {
            // The first move past the threshold raises DragStarted once. Clearing the flag first
            // also stops the later MouseUp from raising Click.
            if (this._isMouseDown && this.IsDragGesture(e.GetPosition(e.Source as FrameworkElement)))
            {
                this._isMouseDown = false;
                this.DragStarted?.Invoke(this, this.Grip);
            }
        }

        /// <summary>
        /// The drag started delegate.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="grip">
        /// The grip.
        /// </param>
        public delegate void DragStartedDelegate(AvailableGripButtonControl sender, AvailableGrip grip);

        /// <summary>
        /// Occurs when [drag started].
        /// </summary>
        public event DragStartedDelegate DragStarted;

        /// <summary>
        /// Determines whether the specified point is drag gesture.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>
        ///   <c>true</c> if the specified point is drag gesture; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDragGesture(Point point)
        {
            // Movement must be strictly greater than the system minimum on either axis. A move of
            // exactly the minimum does not count.
            var hGesture = Math.Abs(point.X - this._dragStartPoint.X) > SystemParameters.MinimumHorizontalDragDistance;
            var vGesture = Math.Abs(point.Y - this._dragStartPoint.Y) > SystemParameters.MinimumVerticalDragDistance;

            return hGesture | vGesture;
        }

        /// <summary>
        /// Selects this instance.
        /// </summary>
        public void Select()
        {
            // Selection is shown only by swapping the border style. A missing style key throws.
            this.SelectedBorder.Style = ((Style)(this.FindResource("agAvailablePanelGripSelector")));
        }

        /// <summary>
        /// Deselects this instance.
        /// </summary>
        public void DeSelect()
        {
            this.SelectedBorder.Style = ((Style)(this.FindResource("agAvailablePanelGripSelectorHidden")));
        }
    }
}
