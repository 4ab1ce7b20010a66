/*
 * Wraps a slider in an integer-valued control: the Minimum, Maximum, Step and Value properties
 * pass straight through to the inner slider, truncating its double values to int on the way out.
 * Each slider change refreshes a value label and then raises ValueChanged, while DragStopped fires
 * only when a drag finishes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace dravafen.hand.ui.win.viewcontrols {
  /// <summary>
  /// Interaction logic for SliderControl.xaml
  /// </summary>
  public partial class SliderControl {
    public delegate void ValueChangedDelegate(int value);

    public event ValueChangedDelegate ValueChanged;

    public event ValueChangedDelegate DragStopped;

    public SliderControl() {
      InitializeComponent();
    }

    public int Maximum {
      get {
        return (int)(sliMain.Maximum);
      }
      set {
        sliMain.Maximum = value;
      }
    }

    public int Minimum {
      get {
        return (int)(sliMain.Minimum);
      }
      set {
        sliMain.Minimum = value;
      }
    }

    public int Step {
      get {
        return sliMain.Interval;
      }
      set {
        sliMain.Interval = value;
      }
    }

    /// <summary>
    /// The cast truncates toward zero, so a slider value of 3.7 is shown and reported as 3. The
    /// label is updated before subscribers are notified.
    /// </summary>
    private void sliMain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
      lblValue.Content = ((int)(sliMain.Value)).ToString();
      if (ValueChanged != null)
        ValueChanged((int)(sliMain.Value));
    }

    public int Value {
      get {
        return (int)(sliMain.Value);
      }
      set {
        sliMain.Value = value;
      }
    }

    public Thickness Border {
      get {
        return brdrMain.BorderThickness;
      }
      set {
        brdrMain.BorderThickness = value;
      }
    }

    /// <summary>
    /// This is write-only. True copies the slider's current limits into the end labels, so set
    /// Minimum and Maximum first. False leaves the labels untouched.
    /// </summary>
    public bool HideOpenCloseLabels {
      set {
        if (value) {
          lblMin.Content = sliMain.Minimum.ToString();
          lblMax.Content = sliMain.Maximum.ToString();
        }
      }
    }

    /// <summary>
    /// This reports the final truncated value once per drag, whereas ValueChanged fires on every
    /// intermediate change.
    /// </summary>
    private void sliMain_DragCompleted(object sender, RoutedEventArgs e) {
      if (DragStopped != null)
        DragStopped((int)(sliMain.Value));
    }
  }
}
