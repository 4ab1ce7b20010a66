using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace dravafen.hand.ui.win.viewcontrols {
  /// <summary>
  /// Interaction logic for ButtonAssignmentSlot.xaml
  /// </summary>
  public partial class ButtonAssignmentSlot {
    public AvailableGripButtonControl CurrentButton { get; set; }

    public delegate void GripAssignedDelegate(ButtonAssignmentSlot sender, AvailableGripButtonControl button);

    public delegate void GripUnassignedDelegate(ButtonAssignmentSlot sender);

    private string _ResourceProperty;

    private string _HintText;

    public event GripAssignedDelegate GripAssigned;

    public event GripUnassignedDelegate GripUnassigned;

    public string ResourceProperty {
      get {
        return _ResourceProperty;
      }
      set {
        _ResourceProperty = value;
        var res = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
        // The initializer's Path replaces "Content", so the label binds to the resource property
        // named by the given value on the shared localization provider.
        this.lblSlot.SetBinding(Label.ContentProperty, new Binding("Content") { Path = new PropertyPath(value), Source = res });
      }
    }

    public string HintText {
      get {
        return _HintText;
      }
      set {
        _HintText = value;
        // Null hides the hint entirely. Any other value is used as a property path on the
        // localization provider, as in ResourceProperty.
        if (value == null)
          hintText.Visibility = Visibility.Collapsed;
        else {
          var res = (ObjectDataProvider)Application.Current.Resources["LocalizationResources"];
          this.hintText.SetBinding(TextBlock.TextProperty, new Binding("Content") { Path = new PropertyPath(value), Source = res });
          hintText.Visibility = Visibility.Visible;
        }
      }
    }

    public int PositionIndex { get; set; }

    public int ButtonIndex { get; set; }

    public ButtonAssignmentSlot() {
      InitializeComponent();
    }

    /// <summary>
    /// Triggers all event handlers and gets UI in state to represent an assigned button.
    /// </summary>
    public void Assign(AvailableGripButtonControl button, bool isLoading = false) {
      CurrentButton = button;

      // Clearing first keeps at most one AvailableGripButtonControl in the panel.
      CleanUpUi();

      pnlSlot.Children.Add(button);

      // isLoading suppresses the event, so restoring saved assignments does not notify handlers as
      // if a user had made them.
      if (!isLoading && GripAssigned != null)
        GripAssigned(this, button);
    }

    /// <summary>
    /// Triggers all event handlers and gets UI in state to represent an unassigned button.
    /// </summary>
    public void Unassign(bool isLoading = false) {
      CurrentButton = null;

      CleanUpUi();

      // Same isLoading rule as Assign.
      if (!isLoading && GripUnassigned != null)
        GripUnassigned(this);
    }

    /// <summary>
    /// Enables or disables any interaction with this slot.
    /// </summary>
    public void SetSelectedable(bool selectable) {
      // With hit testing off, neither the slot nor its children receive mouse input.
      IsHitTestVisible = selectable;
    }

    /// <summary>
    /// Removes any buttons within the button side grid.
    /// </summary>
    private void CleanUpUi() {
      // Removals are collected first because changing Children while enumerating it throws.
      List<UIElement> toBeDeleted = new List<UIElement>();
      // Exact type match, so subclasses of AvailableGripButtonControl and other children stay.
      foreach (UIElement element in pnlSlot.Children)
        if (element.GetType() == typeof(AvailableGripButtonControl))
          toBeDeleted.Add(element);

      foreach (UIElement element in toBeDeleted)
        pnlSlot.Children.Remove(element);
    }
  }
}
