/*
 * Lets the user assign hand grips to the slots of two buttons and an idle-return slot, preview and
 * try grips, and tune open/close smoothing and gain. SetHandInterface must run first: it stores
 * the interface, fills the available-grip buttons and subscribes to hand events, which reload
 * sliders and slots and move the selection. Clicks on available or assigned grips share one
 * selection, CurrentlySelectedGrip, which is deselected before each new pick and drives the
 * preview box and video. Dragging a grip creates a hit-test-invisible copy that follows the mouse,
 * highlights the slot under it and is dropped into that slot on mouse-up.
 */
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.interfacemodels;
using dravafen.hand.ui.win.viewcontrols;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.sharedlibraryconnector;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for AssignGrips.xaml
    /// </summary>
    public partial class AssignGrips : UserControl
    {
        /// <summary>
        /// Set only by SetHandInterface; the handlers that call the hand dereference it without a
        /// null check.
        /// </summary>
        ISharedLibraryInterface HandInterface;
        /// <summary>
        /// Ordered list of the two button slot lists, searched by ButtonPosition when the hand
        /// reports a current button.
        /// </summary>
        ButtonAssignmentListControl[] SlotLists;

        /// <summary>
        /// True while LoadAllFromLib pushes hand values into the sliders, so the slider handlers do
        /// not send those same values back to the hand.
        /// </summary>
        private bool IsLoading;
        /// <summary>
        /// Id last shown in the preview box, used by RebuildAvailableGrips to refresh a custom name
        /// that is currently on display.
        /// </summary>
        int currentPreviewGripId = 0;

        /// <summary>
        /// The one highlighted grip button across available grips, slots and the idle-return slot;
        /// every selection path deselects it first.
        /// </summary>
        AvailableGripButtonControl CurrentlySelectedGrip = null;

        // drag/drop stuff
        AvailableGripButtonControl CurrentDragButton = null;
        /// <summary>
        /// Size of pnlGripAssignment when the drag began, used to keep the dragged copy inside the
        /// panel.
        /// </summary>
        Size DragLimits;
        /// <summary>
        /// Slot border currently shown with the hover style; it is the drop target on mouse-up and
        /// is reset to the normal style when the pointer leaves it.
        /// </summary>
        Border CurrentDropTarget = null;

        public AssignGrips()
        {
            InitializeComponent();
            Button1Slots.HideLabels();
            // Both lists get the same handlers, so selection and dragging behave alike for button
            // 1 and button 2.
            SlotLists = new ButtonAssignmentListControl[] { Button1Slots, Button2Slots };
            foreach (ButtonAssignmentListControl l in SlotLists)
            {
                l.AssignedGripSelected += new ButtonAssignmentListControl.AssignedGripSelectedDelegate(c_AssignedGripSelected);
                l.ButtonDragStarted += ButtonSlots_ButtonDragStarted;
            }

            this.IdleReturnButtonSlot.AssignedIdleReturnGripSelected += IdleReturnButtonSlot_AssignedIdleReturnGripSelected;
            this.IdleReturnButtonSlot.ButtonDragStarted += ButtonSlots_ButtonDragStarted;
            btnShowMoreSettings.Visibility = Visibility.Collapsed;
            SensorControl.IsEnabled = false;
            // Seeds the tag with an idle VideoManager so updateGripPreviewBox can always cast the
            // tag before any video has played.
            videoPreview.Tag = new VideoManager(false, 0);
            videoPreview.MediaEnded += VideoPreview_MediaEnded;
            videoPreview.MediaFailed += VideoPreview_MediaFailed;
        }

        /// <summary>
        /// Selecting in the idle-return slot only updates the preview; unlike
        /// c_AssignedGripSelected it sends no preview to the hand.
        /// </summary>
        private void IdleReturnButtonSlot_AssignedIdleReturnGripSelected(AvailableGripButtonControl selected)
        {
            if (CurrentlySelectedGrip != null)
                CurrentlySelectedGrip.DeSelect();

            this.CurrentlySelectedGrip = selected;
            this.CurrentlySelectedGrip.Select();
            updateGripPreviewBox(selected.Grip, true);
        }

        private void c_AssignedGripSelected(AvailableGripButtonControl selected)
        {
            if (this.CurrentlySelectedGrip != null)
                this.CurrentlySelectedGrip.DeSelect();

            this.CurrentlySelectedGrip = selected;
            this.CurrentlySelectedGrip.Select();
            
            // Tells the hand which button and position is chosen, then shows the grip in the
            // preview box in selected mode.
            HandInterface.SendGripPreviewWithButtonAndPosition(selected.ButtonIndex, selected.GripIndex);

            updateGripPreviewBox(selected.Grip, true);

        }

        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;
            SensorControl.SetHandInterface(handInterface);

            // Builds the grip buttons before subscribing, so later events find the controls
            // already initialized.
            RebuildAvailableGrips();

            

            HandInterface.CurrentButtonIndexDidChange += new EventHandler<IntEventArgs>(HandInterface_CurrentButtonDidChange);
            HandInterface.PreviewGripChanged += new EventHandler<IntEventArgs>(HandInterface_PreviewGripChanged);
            HandInterface.CurrentGripDidChange += new EventHandler<IntEventArgs>(HandInterface_CurrentGripDidChange);
            // Restore, connection and successful reading all trigger a full reload from the hand
            // through RefreshUi.
            HandInterface.RestoreComplete += new EventHandler<NullEventArgs>(RefreshUi);
            HandInterface.ConnectedToHand += RefreshUi;
            handInterface.ReadingCompletedSuccessfully += RefreshUi;
            HandInterface.EditedCustomGripName += new EventHandler<IntStringEventArgs>(HandInterface_EditedCustomGripName);
            
            Button1Slots.SetHandInterface(handInterface);
            Button2Slots.SetHandInterface(handInterface);
            IdleReturnButtonSlot.SetHandInterface(handInterface);
        }
        
        void HandInterface_EditedCustomGripName(object sender, IntStringEventArgs e)
        {
            // Dispatcher.Invoke runs the rename on the UI thread whichever thread raises the
            // event; the control is found by id through GetButtonForGrip.
            this.Dispatcher.Invoke(new Action(() =>
            {
                var gripButton = GetButtonForGrip(e.Id);
                gripButton.setName(e.Value);
            }));
        }
         

        void RefreshUi(object sender, NullEventArgs e)
        {
            LoadAllFromLib();
        }

        /// <summary>
        /// Rebuilds grip buttons, then reads smoothing and gain from the hand and applies them to
        /// the sliders, and finally restores the current button and position selection.
        /// </summary>
        async void LoadAllFromLib()
        {
            RebuildAvailableGrips();
            try
            {
                var closeSmoothing = (double)await HandInterface.getCloseSmoothing();
                var openSmoothing = (double)await HandInterface.getOpenSmoothing();
                var closeGain = (double)await HandInterface.getCloseGain();
                var openGain = (double)await HandInterface.getOpenGain();
                // Maps the hand's gain value onto the slider scale: a value of 2 becomes 2 * 25 +
                // 50 = 100, and 0 becomes 50; the slider handlers reverse this.
                closeGain = closeGain * 25 + 50;
                openGain = openGain * 25 + 50;
                // Set before the sliders change so their ValueChanged handlers skip sending values
                // back; cleared after the whole load, including on failure.
                this.IsLoading = true;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        this.sliOpenSmoothing.Value = openSmoothing;
                        sliCloseSmoothing.Value = closeSmoothing;
                        sliCloseGain.Value = closeGain;
                        sliOpenGain.Value = openGain;
                    }
                    catch (Exception ex)
                    {
                        ;
                    }
                }));
                var buttonIndex = await HandInterface.GetCurrentButtonIndex();
                // Selection is restored only when the hand reports both a button and an index; the
                // values are repackaged as Value = button and Value2 = position.
                if (!(buttonIndex.button == null || buttonIndex.index == null))
                {
                    var position = buttonIndex.index;
                    var args = new IntEventArgs();
                    args.Value2 = position;
                    args.Value = buttonIndex.button;
                    HandInterface_CurrentButtonDidChange(null, args);
                }
            }
            catch (Exception ex)
            {

            }

            this.IsLoading = false;

        }

        /// <summary>
        /// Waits for the grip list before looking up the button for the previewed id, then shows
        /// that grip unselected and offers Edit only for configurable grips.
        /// </summary>
        async void HandInterface_PreviewGripChanged(object sender, IntEventArgs e)
        {
            await HandInterface.GetAvailableGrips();
            await this.Dispatcher.InvokeAsync(new Action(() =>
            {
                AvailableGrip grip = GetButtonForGrip(e.Value).Grip;
                updateGripPreviewBox(grip, false);
                btnEditGrip.Visibility = grip.IsConfigurable ? Visibility.Visible : Visibility.Hidden;
            }));
            
        }

        /// <summary>
        /// Follows the hand's current grip only while nothing is selected here; an id of 0 means no
        /// grip and is ignored.
        /// </summary>
        private void HandInterface_CurrentGripDidChange(object sender, IntEventArgs e)
        {

            if (this.CurrentlySelectedGrip == null)
            {
                if (e.Value == 0)
                    return;
                // Starts the preview update without awaiting it, then selects the matching grip
                // button on the UI thread if one exists.
                HandInterface_PreviewGripChanged(sender, e);

                this.Dispatcher.InvokeAsync(new Action(() =>
                {
                    if (this.GetButtonForGrip(e.Value) != null)
                    {
                        this.GetButtonForGrip(e.Value).Select();
                        this.CurrentlySelectedGrip = this.GetButtonForGrip(e.Value);
                    }

                }));
            }
        }

        /// <summary>
        /// Value is the button number and Value2 the 1-based slot position; an unknown button
        /// leaves everything unchanged, while position 0 only clears the selection.
        /// </summary>
        void HandInterface_CurrentButtonDidChange(object sender, IntEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                var slotList = SlotLists.Where(x => x.ButtonPosition == e.Value).FirstOrDefault();
                if (slotList == null)
                    return;

                if (this.CurrentlySelectedGrip != null)
                    this.CurrentlySelectedGrip.DeSelect();

                this.CurrentlySelectedGrip = null;

                if (e.Value2 == 0)
                    return;
                
                // Converts the 1-based position to the list index, so position 1 reads Slots[0].
                ButtonAssignmentSlot slot = slotList.Slots[e.Value2-1];

                if (slot.CurrentButton == null)
                    return;

                slot.CurrentButton.Select();
                this.CurrentlySelectedGrip = slot.CurrentButton;

                updateGripPreviewBox(slot.CurrentButton.Grip, true);
                // A grip shown from a slot is in selected mode, so the Edit button is hidden.
                btnEditGrip.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Handles clicks on grips placed in slots by drag and drop; clicks during a drag, or on a
        /// button no longer in a slot, are ignored.
        /// </summary>
        void slotButton_Click(AvailableGripButtonControl control)
        {
            if (CurrentDragButton != null)
                return;

            if (control.Parent == null)
                return;

            if (this.CurrentlySelectedGrip != null)
                this.CurrentlySelectedGrip.DeSelect();

            this.CurrentlySelectedGrip = control;
            control.Select();
            // Climbs the slot layout, button to Grid to Border to ButtonAssignmentSlot, to read
            // the slot's position; the same chain is used when dragging out of a slot.
            var index = ((ButtonAssignmentSlot)((Border)((Grid)this.CurrentlySelectedGrip.Parent).Parent).Parent).PositionIndex;
            // Defaults to button 1 and switches to 2 only when the control sits inside
            // Button2Slots.
            var button = 1;
            if (this.CurrentlySelectedGrip.IsDescendantOf(Button1Slots))
                button = 1;
            else if (this.CurrentlySelectedGrip.IsDescendantOf(Button2Slots))
                button = 2;
            HandInterface.SendGripPreviewWithButtonAndPosition(button, index);
        }

        /// <summary>
        /// Selecting an available grip only previews it locally in unselected mode; the hand is
        /// contacted only if the user presses Try.
        /// </summary>
        void availableButton_Click(AvailableGripButtonControl control)
        {
            try
            {
                if (this.CurrentlySelectedGrip != null)
                    this.CurrentlySelectedGrip.DeSelect();

                this.CurrentlySelectedGrip = control;
                control.Select();
                updateGripPreviewBox(control.Grip, false);
                btnEditGrip.Visibility = control.Grip.IsConfigurable ? Visibility.Visible : Visibility.Hidden;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Fetches the hand's grips and re-initializes the named button for each non-zero id, so
        /// custom names and state follow the hand after each reload.
        /// </summary>
        async void RebuildAvailableGrips()
        {
            var grips = await HandInterface.GetAvailableGrips();

            this.Dispatcher.Invoke(new Action(() =>
            {
                for (int i = 0; i < grips.Grips.Length; i++)
                {
                    AvailableGrip grip = grips.Grips[i];
                    if (grip.id != 0)
                    {
                        AvailableGripButtonControl control = this.GetButtonForGrip(grip.id);
                        // Updates the preview label directly when the grip shown there is a custom
                        // grip, so a renamed custom grip is reflected immediately.
                        if (grip.isCustomGrip == true && currentPreviewGripId == grip.id)
                        {
                            this.lblPreviewGripName.Content = grip.customGripName;
                        }
                        control.Initialize(grip, true);
                        // Handlers are removed before being added because this method runs on
                        // every reload; without that each reload would add another call per event.
                        control.DragStarted -= b_DragStarted;
                        control.DragStarted += new AvailableGripButtonControl.DragStartedDelegate(b_DragStarted);
                        control.Click -= availableButton_Click;
                        control.Click += new AvailableGripButtonControl.ClickDelegate(availableButton_Click);
                    }                    
                }
            }));
        }

        /// <summary>
        /// Controls are looked up by their XAML name, so id 7 finds "grip7"; an id with no such
        /// named control gives null.
        /// </summary>
        AvailableGripButtonControl GetButtonForGrip(int id)
        {
            return (AvailableGripButtonControl)this.FindName("grip" + id.ToString());
        }

        /// <summary>
        /// Starts a drag by placing a fresh, hit-test-invisible copy of the grip in the panel; any
        /// copy left from an earlier drag is removed first.
        /// </summary>
        void b_DragStarted(AvailableGripButtonControl sender, AvailableGrip grip)
        {
            if (CurrentDragButton != null)
                this.pnlGripAssignment.Children.Remove(CurrentDragButton);
            DragLimits = pnlGripAssignment.RenderSize;
            CurrentDragButton = new AvailableGripButtonControl();
            CurrentDragButton.Initialize(grip, false);
            // Keeps the copy out of hit testing so the pointer's hit test sees the slot beneath it
            // and not the copy itself.
            CurrentDragButton.IsHitTestVisible = false;
            CurrentDragButton.HorizontalAlignment = HorizontalAlignment.Left;
            CurrentDragButton.VerticalAlignment = VerticalAlignment.Top;
            this.pnlGripAssignment.Children.Add(CurrentDragButton);
            // Capturing the mouse keeps move and up events coming while the pointer is over other
            // elements.
            CurrentDragButton.CaptureMouse();
        }

        /// <summary>
        /// Moves the dragged copy with the pointer and marks the slot border under the pointer as
        /// the drop target.
        /// </summary>
        private void pnlGripAssignment_MouseMove(object sender, MouseEventArgs e)
        {
            if (CurrentDragButton == null)
                return;

            Point p = Mouse.GetPosition(this.pnlGripAssignment);
            Transform t = ((ContainerVisual)VisualTreeHelper.GetChild(this.vwboxMain, 0)).Transform;

            // Offsets the copy from the pointer and clamps it to the panel: with the pointer at
            // (50, 20) the raw position (-30, -10) becomes (0, 0), and on a 600-wide panel x is
            // capped at 600 - 125 = 475.
            double x = p.X - 80;
            double y = p.Y - 30;

            if (x < 0)
                x = 0;
            if (y < 0)
                y = 0;
            if (x > DragLimits.Width - 125)
                x = DragLimits.Width - 125;
            if (y > DragLimits.Height - 50)
                y = DragLimits.Height - 50;

            CurrentDragButton.Margin = new Thickness(x, y, 0, 0);

            HitTestResult result = null;
            // Hit-tests the configuration panel at the pointer, skipping hidden or
            // non-hit-testable branches and stopping at the first visual found.
            VisualTreeHelper.HitTest(this.pnlCurrentConfiguration, new HitTestFilterCallback(delegate(DependencyObject target)
            {
                UIElement element = target as UIElement;
                if (element != null)
                {
                    if (!element.IsHitTestVisible || !element.IsVisible)
                    {
                        // Skip further hit-testing on this Visual branch, but continue hit-testing others
                        return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                    }
                }

                return HitTestFilterBehavior.Continue;
            }), delegate(HitTestResult target)
                    {
                        result = target;

                        // Stop hit-testing
                        return HitTestResultBehavior.Stop;
                    }, new PointHitTestParameters(Mouse.GetPosition(this.pnlCurrentConfiguration)));

            // Only a Border can become a drop target; hitting anything else clears the current
            // highlight.
            if (result != null && result.VisualHit != null && result.VisualHit.GetType() == typeof(Border))
            {
                Border targetBorder = ((Border)result.VisualHit);
                // Moving onto a different border restores the previous target's normal style
                // before the new one is judged.
                if (CurrentDropTarget != null && targetBorder != CurrentDropTarget)
                {
                    CurrentDropTarget.Style = (Style)this.FindResource("agCurrentPanelButtonSlot");
                    CurrentDropTarget = null;
                }

                // When the pointer is over a button already placed in a slot, its inner border is
                // replaced by the enclosing slot border, so occupied slots are targets too.
                if (targetBorder.Parent != null && targetBorder.Parent.GetType() == typeof(AvailableGripButtonControl))
                {
                    AvailableGripButtonControl control = ((AvailableGripButtonControl)targetBorder.Parent);
                    if (control.Parent != null && control.Parent.GetType() == typeof(Grid))
                    {
                        Grid grid = (Grid)control.Parent;
                        if (grid.Parent != null && grid.Parent.GetType() == typeof(Border))
                        {
                            Border slot = (Border)grid.Parent;
                            if (slot.Parent != null && slot.Parent.GetType() == typeof(ButtonAssignmentSlot))
                            {
                                targetBorder = slot;
                            }
                        }
                    }
                }

                // Only borders whose parent is a ButtonAssignmentSlot get the hover style and
                // become the drop target.
                if (targetBorder.Parent != null && targetBorder.Parent.GetType() == typeof(ButtonAssignmentSlot))
                {
                    targetBorder.Style = (Style)this.FindResource("agCurrentPanelButtonSlotHover");
                    CurrentDropTarget = targetBorder;
                }
            }
            else if (CurrentDropTarget != null)
            {
                CurrentDropTarget.Style = (Style)this.FindResource("agCurrentPanelButtonSlot");
                CurrentDropTarget = null;
            }
        }

        /// <summary>
        /// On release during a drag, a new button for the dragged grip is assigned to the
        /// highlighted slot, if there is one, and the temporary copy is always discarded.
        /// </summary>
        private void pnlGripAssignment_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (CurrentDragButton != null)
            {
                AvailableGrip grip = CurrentDragButton.Grip;
                if (CurrentDropTarget != null)
                {
                    //add our button
                    AvailableGripButtonControl button = new AvailableGripButtonControl();
                    button.Initialize(grip, false);
                    // Dropped buttons get the slot click and drag handlers, so they can later be
                    // selected or dragged out again.
                    button.Click += new AvailableGripButtonControl.ClickDelegate(slotButton_Click);
                    ((ButtonAssignmentSlot)CurrentDropTarget.Parent).Assign(button, false);
                    CurrentDropTarget.Style = (Style)this.FindResource("agCurrentPanelButtonSlot");

                    button.DragStarted += new AvailableGripButtonControl.DragStartedDelegate(button_DragStarted);
                }

                //ALWAYS remove our temporary button
                this.pnlGripAssignment.Children.Remove(CurrentDragButton);
                CurrentDragButton = null;
            }
        }

        /// <summary>
        /// Dragging a button out of a slot first unassigns it from its slot, then starts a normal
        /// drag with the same grip.
        /// </summary>
        void button_DragStarted(AvailableGripButtonControl sender, AvailableGrip grip)
        {
            if (sender.Parent == null)
                return;

            ((ButtonAssignmentSlot)((Border)((Grid)((AvailableGripButtonControl)sender).Parent).Parent).Parent).Unassign(false);
            this.b_DragStarted(null, grip);
        }

        private void btnTryGrip_Click(object sender, RoutedEventArgs e)
        {
            if (this.CurrentlySelectedGrip == null)
                return;
            // Asks the hand to preview the selected grip by its id.
            HandInterface.SendGripPreviewWithGripId(this.CurrentlySelectedGrip.Grip.id);
        }

        private void btnShowMoreSettings_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the extra settings panel and rebinds the button text to the matching
            // localization key, showing the hide label while the panel is open.
            var resources = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
            var between = pnlMoreSettings.Visibility == Visibility.Visible;
            var text = between == true ? "AssignGripsShowMoreSettingsLabel" : "AssignGripsHideMoreSettingsLabel";
            pnlMoreSettings.Visibility = between == true ? Visibility.Collapsed : Visibility.Visible;
            btnShowMoreSettings.SetBinding(ContentProperty, new Binding("Content")
            {
                Source = resources,
                Path = new PropertyPath(text),
            });
        }

        private void btnEditGrip_Click(object sender, RoutedEventArgs e)
        {
            if (this.CurrentlySelectedGrip != null)
            {
                HandInterface.BeginEditGrip(this.CurrentlySelectedGrip.Grip.id);
            }
        }


        private void ButtonSlots_ButtonDragStarted(AvailableGripButtonControl button, AvailableGrip grip)
        {
            this.button_DragStarted(button, grip);
        }

        /// <summary>
        /// Records the id, sets the title and Try button for selected or preview mode, and swaps
        /// the video only when a different grip is requested.
        /// </summary>
        private void updateGripPreviewBox(AvailableGrip grip, bool isSelected)
        {
            currentPreviewGripId = grip.id;

            var text = isSelected ? "AssignGripsSelectedTitle" : "AssignGripsPreviewTitle";
            // Try is offered only in preview mode; a selected grip is already sent to the hand.
            btnTryGrip.Visibility = isSelected ? Visibility.Hidden : Visibility.Visible;
            updateGripPreviewName(grip);
            var resources = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
            lblPreviewType.SetBinding(ContentProperty, new Binding("Content")
            {
                Source = resources,
                Path = new PropertyPath(text),
            });

            // The tag holds the VideoManager for the current video; a new source is set only when
            // that manager does not report playing this grip's id.
            if (((VideoManager)videoPreview.Tag).IsPlayingForGripId(grip.id) == false)
            {
                 
                var manager = new VideoManager(true, grip.id);
                videoPreview.Source = manager.GetVideoUri();
                videoPreview.Tag = manager;
            }   
        }
         
        private void VideoPreview_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Resetting the tag after playback lets the next request for the same grip load its
            // video again.
            videoPreview.Tag = new VideoManager(false, 0);
        }

        private void VideoPreview_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            return;
        }

        private void updateGripPreviewName(AvailableGrip grip)
        {
            
            var resources = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
            // Custom grips with a name show that name; all others bind to a localization key built
            // from the id, such as "Grip005Name" for id 5.
            if (grip.isCustomGrip == true && !string.IsNullOrEmpty(grip.customGripName))
            {
                this.lblPreviewGripName.Content = grip.customGripName;
            }
            else
            {
                var text = "Grip" + grip.id.ToString("000") + "Name" ;
                lblPreviewGripName.SetBinding(ContentProperty, new Binding("Content")
                {
                    Source = resources,
                    Path = new PropertyPath(text),
                });
            }
        }

        private void SliderOpenSmoothing_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider s = (Slider)sender;
            // Rounds to the nearest half: 1.3 becomes Math.Round(2.6) / 2 = 1.5. Setting Value
            // raises this handler once more with the already rounded value, which then stays
            // unchanged.
            s.Value = Math.Round(s.Value * 2, MidpointRounding.AwayFromZero) / 2;

            if (sender != null && SmoothingRangeValue != null)
                SmoothingRangeValue.Content = s.Value.ToString();

            if ((IsLoading == false) && (HandInterface != null))
            {
                HandInterface.setOpenSmoothing(s.Value);
            }

        }

        private void SliderCloseSmoothing_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider s = (Slider)sender;
            // Same half-step rounding as the open smoothing slider.
            s.Value = Math.Round(s.Value * 2, MidpointRounding.AwayFromZero) / 2;

            if (sender != null && SmoothingGrabValue != null)
                SmoothingGrabValue.Content = s.Value.ToString();

            if ((IsLoading == false) && (HandInterface != null))
            {
                HandInterface.setCloseSmoothing(s.Value);
            }
        }

        private void SliderOpenGain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider s = (Slider)sender;
            if (sender != null && GainReleaseValue != null)
                GainReleaseValue.Content = s.Value.ToString() + "%";

            if ((IsLoading == false) && (HandInterface != null))
            {
                // Reverses the load mapping with integer division: 100 gives (int)50 / 25 = 2,
                // while 80 gives 30 / 25 = 1, so values between steps fall to the lower step.
                var sent = ((int)(s.Value - 50) / 25);
                HandInterface.setOpenGain(sent);
            }
        }

        private void SliderCloseGain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider s = (Slider)sender;
            if (sender != null && GainGrabValue != null)
                GainGrabValue.Content = s.Value.ToString() + "%";
            if ((IsLoading == false) && (HandInterface != null))
            {
                // Same conversion as the open gain slider.
                var sent = ((int)(s.Value - 50) / 25);
                HandInterface.setCloseGain(sent);
            }
        }

        /// <summary>
        /// Hidden keeps the idle-return controls' layout space, unlike Collapsed.
        /// </summary>
        public void ShowIdleReturnControls(bool bShow)
        {
            if(bShow == true)
            {
                this.IdleReturnControls.Visibility = Visibility.Visible;
            }
            else
            {
                this.IdleReturnControls.Visibility = Visibility.Hidden;
            }
        }
    }
}
