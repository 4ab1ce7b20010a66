/*
 * A WPF user control for editing one custom grip. The constructor attaches every slider, toggle
 * and the name box to handlers that send each change straight to the matching
 * ISharedLibraryInterface setter. SetHandInterface has to run before the user touches any control,
 * because every handler reads HandInterface. BeginEditGrip calls RefreshFromLib with the loading
 * flag raised, so handler calls made during that read return early. After that it records the grip
 * as CurrentGripId. When the hand connects or finishes a read, LoadAllFromLib fetches the grip
 * list again and re-reads the current grip through the Dispatcher.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using dravafen.hand.ui.win.viewcontrols;
using dravafen.hand.interfaces.interfacemodels;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using log4net;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for EditCustomGrip.xaml
    /// </summary>
    public partial class EditCustomGrip : UserControl
    {
        private ISharedLibraryInterface HandInterface;
        private AvailableGrips AvailableGrips;
        /// <summary>
        /// Stays 0 until BeginEditGrip finishes. LoadAllFromLib treats any value not above zero as
        /// no grip being edited.
        /// </summary>
        private int CurrentGripId;
        /// <summary>
        /// While true, every change handler returns without calling the hand interface.
        /// BeginEditGrip keeps it true for as long as RefreshFromLib runs.
        /// </summary>
        private bool loading = false;
        private DateTime LastSliderChanged = DateTime.Now;

        public EditCustomGrip()
        {
            InitializeComponent();
            SensorControl.IsEnabled = false;
            // These handlers are attached before HandInterface exists, so SetHandInterface must be
            // called before the user can move a control.
            sliLittleLocation.ValueChanged += SliLittleLocation_ValueChanged;
            sliRingLocation.ValueChanged += SliRingLocation_ValueChanged;
            sliMiddleLocation.ValueChanged += SliMiddleLocation_ValueChanged;
            sliIndexLocation.ValueChanged += SliIndexLocation_ValueChanged;
            sliThumbLocation.ValueChanged += SliThumbLocation_ValueChanged;
            sliRotation.ValueChanged += SliRotation_ValueChanged;
            tglAntiSlip.ValueChanged += TglAntiSlip_ValueChanged;
            tglAutoopen.ValueChanged += TglAutoopen_ValueChanged;
            txtGripName.TextChanged += TxtGripName_TextChanged;
        }

        private void TxtGripName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (loading) return;
            // The name setter is keyed by CurrentGripId, so until BeginEditGrip completes the name
            // is sent with id 0.
            HandInterface.setCustomGripName(CurrentGripId, txtGripName.Text);
        }

        private void TglAutoopen_ValueChanged(bool value)
        {
            if (loading) return;
            // Unlike the name setter, this one takes only the flag and no grip id.
            HandInterface.setCustomAutoOpenEnabled(value);
        }

        private void TglAntiSlip_ValueChanged(bool value)
        {
            if (loading) return;
            HandInterface.setCustomAntiSlipEnabled(value);
        }

        private void SliRotation_ValueChanged(RangeSliderControl sender)
        {
            if (loading) return;
            // The mapping is the reverse of the finger sliders. Unchecked sends the higher end as
            // opposition rotation and the lower end as lateral rotation; checked swaps them. The
            // == true test treats a null IsChecked as unchecked.
            if (sliRotation.ThumbReverseGrip.IsChecked == true)
            {
                HandInterface.setCustomThumbOppositionRotation(InvertAndScaleUp(sender.LowerValue));
                HandInterface.setCustomThumbLateralRotation(InvertAndScaleUp(sender.HigherValue));
            }
            else
            {
                HandInterface.setCustomThumbOppositionRotation(InvertAndScaleUp(sender.HigherValue));
                HandInterface.setCustomThumbLateralRotation(InvertAndScaleUp(sender.LowerValue));
            }
            // Both close flags are sent on every change, whichever end of the slider moved.
            HandInterface.setCustomThumbLatCloseOnlyOverride(sender.CloseOnly);
            HandInterface.setCustomThumbLatMustHoldToClose(sender.CloseAfterPulse);
        }

        private void SliThumbLocation_ValueChanged(RangeSliderVerticalControl sender)
        {
            if (loading) return;
            // ReverseGrip swaps which end means closed. Unchecked sends the lower value as the
            // closed position and the higher as open; checked sends the higher as closed. Both
            // values go through InvertAndScaleUp first.
            if (sliThumbLocation.ReverseGrip.IsChecked == true)
            {
                HandInterface.setCustomThumbClosedPosition(InvertAndScaleUp(sender.HigherValue));
                HandInterface.setCustomThumbOpenPosition(InvertAndScaleUp(sender.LowerValue));
            }
            else
            {
                HandInterface.setCustomThumbClosedPosition(InvertAndScaleUp(sender.LowerValue));
                HandInterface.setCustomThumbOpenPosition(InvertAndScaleUp(sender.HigherValue));
            }
            HandInterface.setCustomThumbCloseOnlyOverride(sender.CloseOnly);
            HandInterface.setCustomThumbMustHoldToClose(sender.CloseAfterPulse);
        }

        private void SliIndexLocation_ValueChanged(RangeSliderVerticalControl sender)
        {
            if (loading) return;
            // Same mapping as the thumb slider, sent to the index setters.
            if (sliIndexLocation.ReverseGrip.IsChecked == true)
            {
                HandInterface.setCustomIndexClosedPosition(InvertAndScaleUp(sender.HigherValue));
                HandInterface.setCustomIndexOpenPosition(InvertAndScaleUp(sender.LowerValue));
            }
            else
            {
                HandInterface.setCustomIndexClosedPosition(InvertAndScaleUp(sender.LowerValue));
                HandInterface.setCustomIndexOpenPosition(InvertAndScaleUp(sender.HigherValue));
            }
            HandInterface.setCustomIndexCloseOnlyOverride(sender.CloseOnly);
            HandInterface.setCustomIndexMustHoldToClose(sender.CloseAfterPulse);
        }

        private void SliMiddleLocation_ValueChanged(RangeSliderVerticalControl sender)
        {
            if (loading) return;
            if (sliMiddleLocation.ReverseGrip.IsChecked == true)
            {
                HandInterface.setCustomMiddleClosedPosition(InvertAndScaleUp(sender.HigherValue));
                HandInterface.setCustomMiddleOpenPosition(InvertAndScaleUp(sender.LowerValue));
            }
            else
            {
                HandInterface.setCustomMiddleClosedPosition(InvertAndScaleUp(sender.LowerValue));
                HandInterface.setCustomMiddleOpenPosition(InvertAndScaleUp(sender.HigherValue));
            }
            HandInterface.setCustomMiddleCloseOnlyOverride(sender.CloseOnly);
            HandInterface.setCustomMiddleMustHoldToClose(sender.CloseAfterPulse);
        }

        private void SliRingLocation_ValueChanged(RangeSliderVerticalControl sender)
        {
            if (loading) return;
            if (sliRingLocation.ReverseGrip.IsChecked == true)
            {
                HandInterface.setCustomRingClosedPosition(InvertAndScaleUp(sender.HigherValue));
                HandInterface.setCustomRingOpenPosition(InvertAndScaleUp(sender.LowerValue));
            }
            else
            {
                HandInterface.setCustomRingClosedPosition(InvertAndScaleUp(sender.LowerValue));
                HandInterface.setCustomRingOpenPosition(InvertAndScaleUp(sender.HigherValue));
            }
            HandInterface.setCustomRingCloseOnlyOverride(sender.CloseOnly);
            HandInterface.setCustomRingMustHoldToClose(sender.CloseAfterPulse);
        }

        private void SliLittleLocation_ValueChanged(RangeSliderVerticalControl sender)
        {
            if (loading) return;
            if (sliLittleLocation.ReverseGrip.IsChecked == true)
            {
                // The little-finger slider uses the Pinky setters, with the same mapping as the
                // other fingers.
                HandInterface.setCustomPinkyClosedPosition(InvertAndScaleUp(sender.HigherValue));
                HandInterface.setCustomPinkyOpenPosition(InvertAndScaleUp(sender.LowerValue));
            }
            else
            {
                HandInterface.setCustomPinkyClosedPosition(InvertAndScaleUp(sender.LowerValue));
                HandInterface.setCustomPinkyOpenPosition(InvertAndScaleUp(sender.HigherValue));
            }
            HandInterface.setCustomPinkyCloseOnlyOverride(sender.CloseOnly);
            HandInterface.setCustomPinkyMustHoldToClose(sender.CloseAfterPulse);
        }

        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;
            SensorControl.SetHandInterface(handInterface);
            // Each call to SetHandInterface adds another subscription, so calling it twice makes
            // RefreshUi run twice for each event.
            HandInterface.ConnectedToHand += RefreshUi;
            handInterface.ReadingCompletedSuccessfully += RefreshUi;
        }

        private void RefreshUi(object sender, NullEventArgs e)
        {
            LoadAllFromLib();
        }

        public async void LoadAllFromLib()
        {
            try
            {
                // A failed fetch is swallowed and leaves AvailableGrips at its previous value,
                // which is null on the first load. The grip refresh below still runs.
                AvailableGrips = await HandInterface.GetAvailableGrips();
            }
            catch (Exception)
            {
            }
            // Skipped until BeginEditGrip has completed once, since CurrentGripId is still 0
            // before that.
            if (CurrentGripId > 0)
            {
                // The lambda is async, so this await ends when the lambda first yields, not when
                // RefreshFromLib finishes. Any exception it throws is swallowed inside the lambda.
                await Dispatcher.InvokeAsync(new Action(async () =>
                {
                    try
                    {
                        await RefreshFromLib(CurrentGripId);
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        public async void BeginEditGrip(int gripId)
        {
            // Raised before the read so that control changes it triggers are not sent back to the
            // hand.
            loading = true;
            await RefreshFromLib(gripId);
            loading = false;
            // Assigned only after the read, so a RefreshUi that arrives mid-load re-reads the
            // previously edited grip.
            CurrentGripId = gripId;
        }
    }
}
