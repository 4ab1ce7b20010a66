using System.Management;
using EdgeJs;
using dravafen.hand.interfaces;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        #region position and open speed

        public void setCustomMiddleOpenPosition(int position)
        {
            ((dynamic)libInstance).setCustomMiddleOpenPosition(position);
        }

        public void setCustomRingOpenPosition(int position)
        {
            ((dynamic)libInstance).setCustomRingOpenPosition(position);
        }

        public void setCustomPinkyOpenPosition(int position)
        {
            ((dynamic)libInstance).setCustomPinkyOpenPosition(position);
        }
        public void setCustomThumbOpenPosition(int position)
        {
            ((dynamic)libInstance).setCustomThumbOpenPosition(position);
        }

        public void setCustomThumbLateralRotation(int position)
        {
            ((dynamic)libInstance).setCustomThumbLateralRotation(position);
        }
        #endregion

        #region position and close speed

        public void setCustomIndexClosedPosition(int position)
        {
            ((dynamic)libInstance).setCustomIndexClosedPosition(position);
        }

        public void setCustomMiddleClosedPosition(int position)
        {
            ((dynamic)libInstance).setCustomMiddleClosedPosition(position);
        }
        public void setCustomRingClosedPosition(int position)
        {
            ((dynamic)libInstance).setCustomRingClosedPosition(position);
        }

        public void setCustomPinkyClosedPosition(int position)
        {
            ((dynamic)libInstance).setCustomPinkyClosedPosition(position);
        }

        public void setCustomThumbClosedPosition(int position)
        {
            ((dynamic)libInstance).setCustomThumbClosedPosition(position);
        }

        public void setCustomThumbOppositionRotation(int position)
        {
            ((dynamic)libInstance).setCustomThumbOppositionRotation(position);
        }

        #endregion

        #region fine control

        public void setCustomIndexFineControl(bool val)
        {
            ((dynamic)libInstance).setCustomIndexFineControl(val);
        }

        public void setCustomMiddleFineControl(bool val)
        {
            ((dynamic)libInstance).setCustomMiddleFineControl(val);
        }
        public void setCustomRingFineControl(bool val)
        {
            ((dynamic)libInstance).setCustomRingFineControl(val);
        }

        public void setCustomPinkyFineControl(bool val)
        {
            ((dynamic)libInstance).setCustomPinkyFineControl(val);
        }

        public void setCustomThumbFineControl(bool val)
        {
            ((dynamic)libInstance).setCustomThumbFineControl(val);
        }

        public void setCustomThumbLatFineControl(bool val)
        {
            ((dynamic)libInstance).setCustomThumbLatFineControl(val);
        }

        #endregion

        #region must hold to close/open

        public void setCustomIndexMustHoldToClose(bool val)
        {
            ((dynamic)libInstance).setCustomIndexMustHoldToClose(val);
        }

        public void setCustomMiddleMustHoldToClose(bool val)
        {
            ((dynamic)libInstance).setCustomMiddleMustHoldToClose(val);
        }

        public void setCustomRingMustHoldToClose(bool val)
        {
            ((dynamic)libInstance).setCustomRingMustHoldToClose(val);
        }

        public void setCustomPinkyMustHoldToClose(bool val)
        {
            ((dynamic)libInstance).setCustomPinkyMustHoldToClose(val);
        }

        public void setCustomThumbMustHoldToClose(bool val)
        {
            ((dynamic)libInstance).setCustomThumbMustHoldToClose(val);
        }
        #endregion

    }
}
