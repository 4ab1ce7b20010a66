/*
 * Binds a single assignment slot to the hand's idle-return grip setting, in both directions.
 * Assigning or unassigning a grip in the slot writes the enabled flag and grip id to the hand.
 * Restore, connect and read-complete events from the interface reload the slot: a firmware check
 * decides whether the slot accepts selection, then the slot either shows a fresh button for the
 * stored grip or is emptied. Clicks and drags on that button are re-raised as this control's own
 * events, and grip renames reach it only when the ids match.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;
using dravafen.hand.interfaces.interfacemodels;

namespace dravafen.hand.ui.win.viewcontrols {
    public partial class IdleReturnAssignmentListControl : UserControl {
        /// <summary>
        /// Null until SetHandInterface runs, and the slot handlers and reload all use it, so that
        /// call must come before any grip is dropped into the slot or any refresh happens.
        /// </summary>
        private ISharedLibraryInterface HandInterface;
        private ButtonAssignmentSlot slot;
        public ButtonAssignmentSlot Slot {
            get {
                return slot;
            }
        }
        public event AssignedIdleReturnGripSelectedDelegate AssignedIdleReturnGripSelected;
        public IdleReturnAssignmentListControl()
        {
            InitializeComponent();
            // Slot1 is the only slot in the control, and it starts unselectable until loadHintText
            // confirms firmware support.
            this.slot = this.Slot1;
            slot.GripAssigned += Slot_GripAssigned;
            slot.GripUnassigned += Slot_GripUnassigned;
            Slot.SetSelectedable(false);
        }

        /// <summary>
        /// Clearing the slot turns idle return off and writes grip id 0 to the hand.
        /// </summary>
        private void Slot_GripUnassigned(ButtonAssignmentSlot sender)
        {
            HandInterface.setIdleGripReturnEnabled(false);
            HandInterface.setGlobalIdleReturnGrip(0);
        }

        private void Slot_GripAssigned(ButtonAssignmentSlot sender, AvailableGripButtonControl button)
        {
            
            HandInterface.setIdleGripReturnEnabled(true);
            HandInterface.setGlobalIdleReturnGrip(button.Grip.id);
        }

        public void SetHandInterface(ISharedLibraryInterface handInterface)
        {
            HandInterface = handInterface;
            handInterface.RestoreComplete += RefreshUi;
            handInterface.ConnectedToHand += RefreshUi;
            handInterface.ReadingCompletedSuccessfully += RefreshUi;

            HandInterface.EditedCustomGripName += HandInterface_EditedCustomGripName;

        }

        /// <summary>
        /// Only the grip currently shown in the slot is renamed; renames of other grips are
        /// ignored.
        /// </summary>
        private void HandInterface_EditedCustomGripName(object sender, IntStringEventArgs e)
        {
            
            var b = GetButtonsForGrip(e.Id);
            
                
            if (b == null)
            {
                return;
            }
            b.setName(e.Value);

        }

        private AvailableGripButtonControl GetButtonsForGrip(int id)
        {
            
            if (Slot.CurrentButton == null)
            {
                return null;
            }
            if (Slot.CurrentButton.Grip.id != id)
            {
                return null;
            }
            
            return Slot.CurrentButton;
          
        }

        private void RefreshUi(object sender, NullEventArgs e)
        {
            LoadAllFromLib();
        }


        /// <summary>
        /// loadHintText is not awaited, so the hint and selectability update may finish before or
        /// after the slot is filled. Every read failure is swallowed.
        /// </summary>
        private async void LoadAllFromLib()
        {
            loadHintText();
            bool enabled = false;
            try
            {
                // If this read throws, enabled stays false and the slot is emptied below, exactly
                // as when the hand reports idle return off.
                enabled = await HandInterface.getIdleGripReturnEnabled();
            }
            catch (Exception) { 
            }
            if (!enabled) {
                this.Dispatcher.Invoke(() => {
                    try
                    {
                        slot.Unassign(true);
                    }
                    catch (Exception)
                    {
                    }
                });
                return;
            }

            int grip = 0;
            AvailableGrips grips = null;
            AvailableGrip grip_model = null;
            
            try
            {
                grip = await HandInterface.getGlobalIdleReturnGrip();
                grips = await HandInterface.GetAvailableGrips();
                // FirstOrDefault yields null when the stored id is not among the available grips,
                // which also leads to Unassign below.
                grip_model = grips.Grips.Where(x => x.id == grip).FirstOrDefault();
            }
            catch (Exception)
            {
               
            }

            this.Dispatcher.Invoke(() => {
                try
                {
                    if (grip_model != null)
                    {
                        // A new button is built on every refresh and wired to this control's
                        // handlers, so its clicks and drags surface through
                        // AssignedIdleReturnGripSelected and ButtonDragStarted.
                        var button = new AvailableGripButtonControl();
                        button.Initialize(grip_model, false);
                        slot.Assign(button, true);
                        button.Click += b_Click;
                        button.DragStarted += B_DragStarted;

                    }                   
                    else
                    {
                        slot.Unassign(true);
                    }
                    
                }
                catch (Exception)
                {
                }
            });
        }

        private async void loadHintText()
        {
            var hasRelevantFirmware = false;
            string temp;
            try
            {
                temp = await HandInterface.getFirmwareVersion();
                var firmwareVersion = temp.Split('.');
                var major = Convert.ToInt32(firmwareVersion[0]);
                var minor = Convert.ToInt32(firmwareVersion[1]);
                // Support starts at 11.9: "11.9" and "12.0" pass, "11.8" fails. A version with no
                // minor part or non-numeric text throws, leaving the flag false.
                hasRelevantFirmware = major > 11 || (major == 11 && minor >= 9);
            }
            catch (Exception)
            {
            }
            Dispatcher.Invoke(() =>
            {
                try
                {
                    // Without support the slot shows the wrong-firmware hint and refuses
                    // selection; with support the hint is cleared.
                    Slot.HintText = hasRelevantFirmware ? null : "AssignGripsIdleReturnWrongFirmware";
                    Slot.SetSelectedable(hasRelevantFirmware);
                }
                catch (Exception)
                {
                }
            });
        }

        public delegate void AssignedIdleReturnGripSelectedDelegate(AvailableGripButtonControl selected);
        public delegate void ButtonDragStartedDelegate(AvailableGripButtonControl button, AvailableGrip grip);

        public event ButtonDragStartedDelegate ButtonDragStarted;

        private void B_DragStarted(AvailableGripButtonControl sender, AvailableGrip grip)
        {
            ButtonDragStarted?.Invoke(sender, grip);
        }

        private void b_Click(AvailableGripButtonControl control)
        {
            AssignedIdleReturnGripSelected?.Invoke(control);
        }




    }
}
