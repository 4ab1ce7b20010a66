/*
 * Forwards custom grip settings for each finger and the thumb to libInstance, as part of the
 * ISharedLibraryInterface implementation of EdgeSharedLibraryConnector. Every method passes its
 * single argument on unchanged and returns nothing. Any range checks, storage of the values and
 * error handling therefore come from libInstance. No method here keeps state or depends on call
 * order, so callers set each value with its own call.
 */
using System.Management;
using EdgeJs;
using dravafen.hand.interfaces;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        #region position and open speed

        /// <summary>
        /// Open-position setters take one int per digit and hand it straight through. No range is
        /// enforced here, so a value such as -5 or 1000 reaches libInstance exactly as given.
        /// </summary>
        public void setCustomMiddleOpenPosition(int position)
        {
            libInstance.setCustomMiddleOpenPosition(position);
        }

        public void setCustomRingOpenPosition(int position)
        {
            libInstance.setCustomRingOpenPosition(position);
        }

        public void setCustomPinkyOpenPosition(int position)
        {
            libInstance.setCustomPinkyOpenPosition(position);
        }
        public void setCustomThumbOpenPosition(int position)
        {
            libInstance.setCustomThumbOpenPosition(position);
        }

        /// <summary>
        /// Thumb lateral rotation is set alongside the open positions, while thumb opposition
        /// rotation is set with the closed positions below.
        /// </summary>
        public void setCustomThumbLateralRotation(int position)
        {
            libInstance.setCustomThumbLateralRotation(position);
        }
        #endregion

        #region position and close speed

        /// <summary>
        /// Closed-position setters mirror the open ones: one int per digit, passed through without
        /// change.
        /// </summary>
        public void setCustomIndexClosedPosition(int position)
        {
            libInstance.setCustomIndexClosedPosition(position);
        }

        public void setCustomMiddleClosedPosition(int position)
        {
            libInstance.setCustomMiddleClosedPosition(position);
        }
        public void setCustomRingClosedPosition(int position)
        {
            libInstance.setCustomRingClosedPosition(position);
        }

        public void setCustomPinkyClosedPosition(int position)
        {
            libInstance.setCustomPinkyClosedPosition(position);
        }

        public void setCustomThumbClosedPosition(int position)
        {
            libInstance.setCustomThumbClosedPosition(position);
        }

        public void setCustomThumbOppositionRotation(int position)
        {
            libInstance.setCustomThumbOppositionRotation(position);
        }

        #endregion

        #region fine control

        /// <summary>
        /// Fine-control flags are set per digit, with a separate flag for thumb lateral movement;
        /// true or false is forwarded as is.
        /// </summary>
        public void setCustomIndexFineControl(bool val)
        {
            libInstance.setCustomIndexFineControl(val);
        }

        public void setCustomMiddleFineControl(bool val)
        {
            libInstance.setCustomMiddleFineControl(val);
        }
        public void setCustomRingFineControl(bool val)
        {
            libInstance.setCustomRingFineControl(val);
        }

        public void setCustomPinkyFineControl(bool val)
        {
            libInstance.setCustomPinkyFineControl(val);
        }

        public void setCustomThumbFineControl(bool val)
        {
            libInstance.setCustomThumbFineControl(val);
        }

        public void setCustomThumbLatFineControl(bool val)
        {
            libInstance.setCustomThumbLatFineControl(val);
        }

        #endregion

        #region must hold to close/open

        /// <summary>
        /// Each must-hold-to-close setter forwards its flag only to the libInstance method of the
        /// same name, so digits are configured one at a time.
        /// </summary>
        public void setCustomIndexMustHoldToClose(bool val)
        {
            libInstance.setCustomIndexMustHoldToClose(val);
        }

        public void setCustomMiddleMustHoldToClose(bool val)
        {
            libInstance.setCustomMiddleMustHoldToClose(val);
        }

        public void setCustomRingMustHoldToClose(bool val)
        {
            libInstance.setCustomRingMustHoldToClose(val);
        }

        public void setCustomPinkyMustHoldToClose(bool val)
        {
            libInstance.setCustomPinkyMustHoldToClose(val);
        }

        public void setCustomThumbMustHoldToClose(bool val)
        {
            libInstance.setCustomThumbMustHoldToClose(val);
        }
        #endregion

    }
}
