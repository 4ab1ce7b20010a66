/*
 * Shows and edits the five grip slots assigned to one hand button, mirroring what the shared hand
 * library holds. Each slot's assign or unassign event is forwarded to the library as a grip id for
 * (button, position), with 0 written on unassign. Library events for restore, connect and read
 * completion trigger a full reload that rebuilds every slot from the library's grip lists.
 * SetHandInterface must run before any slot event or refresh, since every library call goes
 * through the stored interface.
 */
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.interfaces.interfacemodels;
using System; using System.Linq; using System.Threading.Tasks; using System.Windows;
using System.Windows.Controls;

namespace dravafen.hand.ui.win.viewcontrols
{
    /// <summary>
    /// Interaction logic for ButtonAssignmentListControl.xaml
    /// </summary>
    public partial class ButtonAssignmentListControl : UserControl
    {
        public delegate void ButtonDragStartedDelegate(AvailableGripButtonControl button, AvailableGrip grip);
        public event ButtonDragStartedDelegate ButtonDragStarted;
        private ISharedLibraryInterface HandInterface;
        private ButtonAssignmentSlot[] slots;

        public ButtonAssignmentSlot[] Slots => slots;

        private int buttonPosition;

        public int ButtonPosition
        {
            get { return buttonPosition; }
            set {
                // Pushes the new index into every slot, so later slot events write to the right
                // button and later reloads read from it.
                buttonPosition = value;
                foreach(var b in slots)
                    b.ButtonIndex = value;
            }
        }


        public delegate void AssignedGripSelectedDelegate(AvailableGripButtonControl selected);
        public event AssignedGripSelectedDelegate AssignedGripSelected;

        public ButtonAssignmentListControl()
        {
            InitializeComponent();
            // Array order is the position order: LoadAllFromLib fills slots[i] from entry i of the
            // button's grip list.
            slots = new ButtonAssignmentSlot[] { Slot1, Slot2, Slot3, Slot4, Slot5 };
            foreach (var s in slots) {
                s.GripAssigned += Slot_GripAssigned;
                s.GripUnassigned += Slot_GripUnassigned;
            }
        }

        private void Slot_GripUnassigned(ButtonAssignmentSlot sender)
        {
            // Grip id 0 is what this control writes for an empty position.
            HandInterface.AssignGripToButton(sender.ButtonIndex, sender.PositionIndex, 0);
        }

        private void Slot_GripAssigned(ButtonAssignmentSlot sender, AvailableGripButtonControl button)
        {
            HandInterface.AssignGripToButton(sender.ButtonIndex, sender.PositionIndex, button.Grip.id);
     
        }

        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            this.HandInterface = handInterface;
            // All three events run the same full reload rather than an incremental update.
            handInterface.RestoreComplete += RefreshUi;
            handInterface.ConnectedToHand += RefreshUi;
            handInterface.ReadingCompletedSuccessfully += RefreshUi;
            HandInterface.EditedCustomGripName += HandInterface_EditedCustomGripName;
        }

        private void HandInterface_EditedCustomGripName(object sender, IntStringEventArgs e)
        {
            // Every slot currently showing this grip id is renamed, so a grip placed in two
            // positions updates in both.
            var buttons = GetButtonsForGrip(e.Id);
            foreach (var b in buttons) {
                b.setName(e.Value);
            }
        }

        private System.Collections.Generic.List<AvailableGripButtonControl> GetButtonsForGrip(int id)
        {
            System.Collections.Generic.List<AvailableGripButtonControl> list = new System.Collections.Generic.List<AvailableGripButtonControl>();
            // Empty slots have a null CurrentButton and are skipped.
            foreach (var sl in slots) {
                if (sl.CurrentButton != null && sl.CurrentButton.Grip.id == id)
                    list.Add(sl.CurrentButton);
            }
            return list;
        }

        private void RefreshUi(object sender, NullEventArgs e)
        {
            LoadAllFromLib();
        }

        private async void LoadAllFromLib()
        {
            AvailableGrips allGrips = null;
            dynamic grips = null;
            // If either call throws, grips stays null and the else branch below clears all five
            // slots. A failure of the first call also skips the second.
            try {
                allGrips = await HandInterface.GetAvailableGrips();
                grips = await HandInterface.GetGripsForButton(this.ButtonPosition);
            }
            catch (Exception) {
                //invalid grip asked for -> no grips defined for this button 
            }

            // Slot controls are rebuilt inside a Dispatcher call so they are changed on the UI
            // thread.
            this.Dispatcher.Invoke(()=> { 
                try {
                    if (grips != null && grips is Array) {
                        // Reads exactly five entries. If the array is shorter, or an entry doesn't
                        // cast to int, the exception is caught below, and slots already processed
                        // keep their new state.
                        for (int i = 0; i < 5; ++i) {
                            // An id with no match among the available grips leaves the slot empty.
                            // For example, an entry of 7 with no grip whose id is 7 unassigns that
                            // slot.
                            var grip = allGrips.Grips.Where(x => x.id == (int)grips[i]).FirstOrDefault();
                            if (grip != null) {
                                var btn = new AvailableGripButtonControl() {
                                    ButtonIndex = ButtonPosition,
                                    GripIndex = i + 1
                                };
                                btn.Initialize(grip);
                                slots[i].Assign(btn, true);
                                // Each reload creates new buttons. Their clicks and drags are
                                // re-raised through this control's own events.
                                btn.Click += b_Click;
                                btn.DragStarted += B_DragStarted;
                            }
                            else {
                                slots[i].Unassign(true);
                            }
                        }
                    }
                    else {
                        foreach (var slot in slots) slot.Unassign(true);
                    }
                }
                catch (Exception) {
                    //invalid grip asked for -> no grips defined for this button 
                }
            });
        }

        private void B_DragStarted(AvailableGripButtonControl sender, AvailableGrip grip)
        {
            ButtonDragStarted?.Invoke(sender, grip);
        }

        private void b_Click(AvailableGripButtonControl control)
        {
            AssignedGripSelected?.Invoke(control);
        }

        public void HideLabels()
        {
            Slot1.lblSlot.Visibility = System.Windows.Visibility.Hidden;
            Slot2.lblSlot.Visibility = System.Windows.Visibility.Hidden;
            Slot3.lblSlot.Visibility = System.Windows.Visibility.Hidden;
            Slot4.lblSlot.Visibility = System.Windows.Visibility.Hidden;
            Slot5.lblSlot.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
