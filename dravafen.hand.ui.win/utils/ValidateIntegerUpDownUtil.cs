/*
 * Keeps an IntegerUpDown value non-empty and snapped down to a multiple of its Increment.
 */
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace dravafen.hand.ui.win.utils
{
    public class ValidateIntegerUpDownUtil
    {
        public static void validateInput(IntegerUpDown sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue == null)
            {
                sender.Value = (int)e.OldValue;
            }
            else
            {
                // For example, Value 17 with Increment 5 gives 17 - 2 = 15.
                sender.Value = sender.Value - (sender.Value % sender.Increment);
            }
        }
    }
}
