/*
 * Loads one stored custom grip from HandInterface by id and copies its values into the editor's
 * controls: a range slider for each of five fingers, one for thumb rotation, two toggles and the
 * name box. For each slider, the two stored positions are converted with InvertAndScaleDown. The
 * larger result becomes HigherValue and the smaller becomes LowerValue, and a reverse flag records
 * which of the two was larger. The loading field is set true for the whole update.
 */
using dravafen.hand.interfaces;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for EditCustomGrip.xaml
    /// </summary>
    public partial class EditCustomGrip : UserControl
    {
        /// <summary>
        /// Awaits the library call and then fills the controls in a fixed order: little, ring,
        /// middle, index, thumb, rotation, then the toggles and the name.
        /// </summary>
        private async Task RefreshFromLib(int gripId)
        {
            // Because grip is dynamic, each member read below is resolved at run time, so a field
            // missing from the returned object throws only when its line runs.
            dynamic grip = await HandInterface.getCustomGripWithId(gripId);
            // An unknown id yields null and the method returns before touching any control or the
            // loading flag.
            if (grip == null)
                return;

            // loading is raised before the first control is changed and cleared only after the
            // last one, so any code reading it during this update sees true.
            loading = true;
            
            // Worked example: if the converted closed position is 70 and the converted open
            // position is 20, HigherValue gets 70, LowerValue gets 20, and ReverseGrip is checked.
            // If both convert to the same value, the else branch runs, both bounds are equal, and
            // ReverseGrip is unchecked.
            if (InvertAndScaleDown(grip.pinkyClosedPosition) > InvertAndScaleDown(grip.pinkyOpenPosition))
            {
                sliLittleLocation.HigherValue = InvertAndScaleDown(grip.pinkyClosedPosition);
                sliLittleLocation.LowerValue = InvertAndScaleDown(grip.pinkyOpenPosition);
                sliLittleLocation.ReverseGrip.IsChecked = true;
            } else 
            {
                sliLittleLocation.HigherValue = InvertAndScaleDown(grip.pinkyOpenPosition);
                sliLittleLocation.LowerValue = InvertAndScaleDown(grip.pinkyClosedPosition);
                sliLittleLocation.ReverseGrip.IsChecked = false;
            }
            // The close-only and hold-to-close settings are copied as they are, with no
            // conversion, and do not depend on which branch ran.
            sliLittleLocation.CloseOnly = grip.pinkyCloseOnlyOverride;
            sliLittleLocation.CloseAfterPulse = grip.pinkyMustHoldToClose;

            // The ring, middle, index and thumb blocks use the same comparison as the little
            // finger, each reading its own pair of fields.
            if (InvertAndScaleDown(grip.ringClosedPosition) > InvertAndScaleDown(grip.ringOpenPosition))
            {
                sliRingLocation.HigherValue = InvertAndScaleDown(grip.ringClosedPosition);
                sliRingLocation.LowerValue = InvertAndScaleDown(grip.ringOpenPosition);
                sliRingLocation.ReverseGrip.IsChecked = true;
            }
            else
            {
                sliRingLocation.HigherValue = InvertAndScaleDown(grip.ringOpenPosition);
                sliRingLocation.LowerValue = InvertAndScaleDown(grip.ringClosedPosition);
                sliRingLocation.ReverseGrip.IsChecked = false;
            }
            sliRingLocation.CloseOnly = grip.ringCloseOnlyOverride;
            sliRingLocation.CloseAfterPulse = grip.ringMustHoldToClose;

            if (InvertAndScaleDown(grip.middleClosedPosition) > InvertAndScaleDown(grip.middleOpenPosition))
            {
                sliMiddleLocation.HigherValue = InvertAndScaleDown(grip.middleClosedPosition);
                sliMiddleLocation.LowerValue = InvertAndScaleDown(grip.middleOpenPosition);
                sliMiddleLocation.ReverseGrip.IsChecked = true;
            }
            else
            {
                sliMiddleLocation.HigherValue = InvertAndScaleDown(grip.middleOpenPosition);
                sliMiddleLocation.LowerValue = InvertAndScaleDown(grip.middleClosedPosition);
                sliMiddleLocation.ReverseGrip.IsChecked = false;
            }
            sliMiddleLocation.CloseOnly = grip.middleCloseOnlyOverride;
            sliMiddleLocation.CloseAfterPulse = grip.middleMustHoldToClose;

            if (InvertAndScaleDown(grip.indexClosedPosition) > InvertAndScaleDown(grip.indexOpenPosition))
            {
                sliIndexLocation.HigherValue = InvertAndScaleDown(grip.indexClosedPosition);
                sliIndexLocation.LowerValue = InvertAndScaleDown(grip.indexOpenPosition);
                sliIndexLocation.ReverseGrip.IsChecked = true;
            }
            else
            {
                sliIndexLocation.HigherValue = InvertAndScaleDown(grip.indexOpenPosition);
                sliIndexLocation.LowerValue = InvertAndScaleDown(grip.indexClosedPosition);
                sliIndexLocation.ReverseGrip.IsChecked = false;
            }
            sliIndexLocation.CloseOnly = grip.indexCloseOnlyOverride;
            sliIndexLocation.CloseAfterPulse = grip.indexMustHoldToClose;

            if (InvertAndScaleDown(grip.thumbClosedPosition) > InvertAndScaleDown(grip.thumbOpenPosition))
            {
                sliThumbLocation.HigherValue = InvertAndScaleDown(grip.thumbClosedPosition);
                sliThumbLocation.LowerValue = InvertAndScaleDown(grip.thumbOpenPosition);
                sliThumbLocation.ReverseGrip.IsChecked = true;
            }
            else
            {
                sliThumbLocation.HigherValue = InvertAndScaleDown(grip.thumbOpenPosition);
                sliThumbLocation.LowerValue = InvertAndScaleDown(grip.thumbClosedPosition);
                sliThumbLocation.ReverseGrip.IsChecked = false;
            }
            sliThumbLocation.CloseOnly = grip.thumbCloseOnlyOverride;
            sliThumbLocation.CloseAfterPulse = grip.thumbMustHoldToClose;

            // For rotation, the lateral value takes the place of the closed position and the
            // opposition value takes the place of the open position in the same ordering rule.
            if (InvertAndScaleDown(grip.thumbLateralRotation) > InvertAndScaleDown(grip.thumbOppositionRotation))
            {
                sliRotation.HigherValue = InvertAndScaleDown(grip.thumbLateralRotation);
                sliRotation.LowerValue = InvertAndScaleDown(grip.thumbOppositionRotation);
                // The rotation slider exposes its reverse flag as ThumbReverseGrip, not
                // ReverseGrip.
                sliRotation.ThumbReverseGrip.IsChecked = true;
            }
            else
            {
                sliRotation.HigherValue = InvertAndScaleDown(grip.thumbOppositionRotation);
                sliRotation.LowerValue = InvertAndScaleDown(grip.thumbLateralRotation);
                sliRotation.ThumbReverseGrip.IsChecked = false;
            }
            sliRotation.CloseOnly = grip.thumbLatCloseOnlyOverride;
            sliRotation.CloseAfterPulse = grip.thumbLatMustHoldToClose;

            // The toggles and name are set last, after every slider has been filled.
            tglAntiSlip.IsChecked = grip.antiSlipEnabled;
            tglAutoopen.IsChecked = grip.autoOpenEnabled;
            txtGripName.Text = grip.customName;
            // loading is reset only here, at the end of the normal path.
            loading = false;
        }

    }
}
