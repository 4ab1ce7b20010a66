/*
 * Implements setter members of ISharedLibraryInterface by forwarding each value to the libInstance
 * object. Every method passes its Object argument through unchanged, with no conversion,
 * validation or return value. The type and range each value must have are therefore decided by
 * libInstance, not here. Any exception thrown by libInstance reaches the caller, since nothing
 * here catches it.
 */
using System;
using dravafen.hand.interfaces;
using EdgeJs;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        /// <summary>
        /// A null or any boxed value reaches libInstance.setSensorSelect7 exactly as given. This
        /// method adds no check, so a wrong type shows up only as whatever libInstance does with
        /// it.
        /// </summary>
        public void setSensorSelect7(Object value)
        {
           libInstance.setSensorSelect7(value);
        }

        public void setSensorSelect8(Object value)
        {
            libInstance.setSensorSelect8(value);
        }

        /// <summary>
        /// The close and open threshold, gain and smoothing setters are separate calls in pairs.
        /// Setting one side does not change the other side's value through this class.
        /// </summary>
        public void setCloseNoiseThreshold(Object value)
        {
            libInstance.setCloseNoiseThreshold(value);
        }

        public void setOpenNoiseThreshold(Object value)
        {
            libInstance.setOpenNoiseThreshold(value);
        }

        public void setCloseSaturationThreshold(Object value)
        {
            libInstance.setCloseSaturationThreshold(value);
        }
        
        public void setOpenSaturationThreshold(Object value)
        {
            libInstance.setOpenSaturationThreshold(value);
        }
        
        public void setCloseGain(Object value)
        {
            libInstance.setCloseGain(value);
        }
        
        public void setOpenGain(Object value)
        {
            libInstance.setOpenGain(value);
        }
        
        public void setCloseSmoothing(Object value)
        {
            libInstance.setCloseSmoothing(value);
        }
        
        public void setOpenSmoothing(Object value)
        {
            libInstance.setOpenSmoothing(value);
        }
        
        public void setBatteryExhaustedThreshold(Object value)
        {
            libInstance.setBatteryExhaustedThreshold(value);
        }
        
        /// <summary>
        /// The global open and close speed and stall current setters are also independent calls.
        /// Any ordering rule between minimum and maximum speed would be enforced by libInstance,
        /// not here.
        /// </summary>
        public void setGlobalOpenMaxSpeed(Object value)
        {
            libInstance.setGlobalOpenMaxSpeed(value);
        }
        
        public void setGlobalOpenStallCurrent(Object value)
        {
            libInstance.setGlobalOpenStallCurrent(value);
        }
        
        public void setGlobalOpenMinSpeed(Object value)
        {
            libInstance.setGlobalOpenMinSpeed(value);
        }
        
        public void setGlobalCloseMaxSpeed(Object value)
        {
            libInstance.setGlobalCloseMaxSpeed(value);
        }
        
        public void setGlobalCloseStallCurrent(Object value)
        {
            libInstance.setGlobalCloseStallCurrent(value);
        }
        
        public void setGlobalCloseMinSpeed(Object value)
        {
            libInstance.setGlobalCloseMinSpeed(value);
        }
        
        /// <summary>
        /// Flag setters such as this one take Object rather than bool, so a caller may pass any
        /// value. How it is interpreted is left to libInstance.
        /// </summary>
        public void setIdleGripReturnEnabled(Object value)
        {
            libInstance.setIdleGripReturnEnabled(value);
        }
        
        public void setGlobalGripFlags2(Object value)
        {
            libInstance.setGlobalGripFlags2(value);
        }
        
        public void setGlobalGripFlags3(Object value)
        {
            libInstance.setGlobalGripFlags3(value);
        }
        
        public void setGlobalAntiSlipEnabled(Object value)
        {
            libInstance.setGlobalAntiSlipEnabled(value);
        }
        
        public void setIgnoreBatteryLevel(Object value)
        {
            libInstance.setIgnoreBatteryLevel(value);
        }
    }
}
