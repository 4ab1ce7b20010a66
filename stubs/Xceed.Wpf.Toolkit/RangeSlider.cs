// Stand-in for the Extended WPF Toolkit's RangeSlider (not served by NuGet here): two sliders side by
// side, the lower value kept at or below the higher, with the events the views attach.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class RangeSlider : Grid
    {
        public static readonly RoutedEvent LowerValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(LowerValueChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RangeSlider));

        public static readonly RoutedEvent HigherValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(HigherValueChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RangeSlider));

        private readonly Slider lower = new Slider { Maximum = 100 };
        private readonly Slider higher = new Slider { Maximum = 100 };

        public RangeSlider()
        {
            Children.Add(lower);
            Children.Add(higher);
            // The two ranges are separate Slider controls, one per row when horizontal or one per
            // column when vertical. The toolkit's RangeSlider is a single track with two thumbs.
            Orientation = Orientation.Horizontal;
            lower.ValueChanged += (s, e) =>
            {
                if (higher.Value < lower.Value)
                    higher.Value = lower.Value;
                RaiseEvent(new RoutedEventArgs(LowerValueChangedEvent, this));
            };
            higher.ValueChanged += (s, e) =>
            {
                if (lower.Value > higher.Value)
                    lower.Value = higher.Value;
                RaiseEvent(new RoutedEventArgs(HigherValueChangedEvent, this));
            };
        }

        public event RoutedEventHandler LowerValueChanged
        {
            add => AddHandler(LowerValueChangedEvent, value);
            remove => RemoveHandler(LowerValueChangedEvent, value);
        }

        public event RoutedEventHandler HigherValueChanged
        {
            add => AddHandler(HigherValueChangedEvent, value);
            remove => RemoveHandler(HigherValueChangedEvent, value);
        }

        public double Minimum
        {
            get => lower.Minimum;
            set => lower.Minimum = higher.Minimum = value;
        }

        public double Maximum
        {
            get => lower.Maximum;
            set => lower.Maximum = higher.Maximum = value;
        }

        public double LowerValue
        {
            get => lower.Value;
            set => lower.Value = value;
        }

        public double HigherValue
        {
            get => higher.Value;
            set => higher.Value = value;
        }

        public Orientation Orientation
        {
            get => lower.Orientation;
            set
            {
                lower.Orientation = higher.Orientation = value;
                bool vertical = value == Orientation.Vertical;
                RowDefinitions.Clear();
                ColumnDefinitions.Clear();
                for (int i = 0; i < 2; i++)
                {
                    if (vertical)
                        ColumnDefinitions.Add(new ColumnDefinition());
                    else
                        RowDefinitions.Add(new RowDefinition());
                }
                SetColumn(higher, vertical ? 1 : 0);
                SetRow(higher, vertical ? 0 : 1);
            }
        }
    }
}
