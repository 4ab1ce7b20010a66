/*
 * Sends grip preview positions from the preview slider to the hand interface and converts between
 * inverted 0–255 and 0–100 scales. While the slider moves, the shared LastSliderChanged timestamp
 * limits sends to one per 100 ms, and stopping the drag always sends the final position.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using dravafen.hand.interfaces;
using dravafen.hand.ui.win.viewcontrols;

namespace dravafen.hand.ui.win.views
{
    /// <summary>
    /// Interaction logic for EditCustomGrip.xaml
    /// </summary>
    public partial class EditCustomGrip : UserControl
    {
        private int InvertAndScaleDown(int value)
        {
            // Maps 0 to 100, 255 to 0, and 128 to 49.
            return (int)((Math.Abs((value - 255)) / 255d) * 100d);
        }

        private int InvertAndScaleUp(int value)
        {
            // Maps 0 to 255, 100 to 0, and 50 to 127.
            return (int)((Math.Abs((value - 100)) / 100d) * 255d);
        }

        private void SliderControl_ValueChanged(int value)
        {
            if (DateTime.Now.Subtract(LastSliderChanged).TotalMilliseconds > 100)
            {
                LastSliderChanged = DateTime.Now;
                // A slider value of 50 becomes 127.
                int FinalPosition = (int)(sliderPreview.Value * 2.55);
                HandInterface.SendGripPreviewWithPosition(FinalPosition);
            }
        }

        private void sliderPreview_DragStopped(int value)
        {
            int FinalPosition = (int)(sliderPreview.Value * 2.55);
            // Sends without the throttle check, so the last position is not dropped.
            HandInterface.SendGripPreviewWithPosition(FinalPosition);
        }

        private void SensorControl_Loaded(object sender, RoutedEventArgs e)
        {
                
        }
    }
}
