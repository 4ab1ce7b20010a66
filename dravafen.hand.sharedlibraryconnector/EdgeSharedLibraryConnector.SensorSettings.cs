/*
 * Forwards reads and writes of device settings to a dynamically typed library object held in
 * libInstance. Each getter calls the member of the same name on that object with null as its only
 * argument, awaits the result, and hands back whatever value comes out as an Object. Each setter
 * calls the matching member with the caller's value and returns at once without awaiting anything.
 * libInstance is dynamic, so member lookup happens only at run time, and it must be assigned
 * before any of these methods is called.
 */
using EdgeJs;
using dravafen.hand.interfaces;
using System;
using System.Threading.Tasks;
using System.Management;
using System.Security.Cryptography;
using log4net;
using log4net.Core;
using log4net.Appender;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector :ISharedLibraryInterface
    {

        /// <summary>
        /// Typed dynamic, so a misspelt or absent member name, or a null instance, shows up as a
        /// RuntimeBinderException at the call rather than as a compile error. Every getter and
        /// setter below goes through this one object.
        /// </summary>
        dynamic libInstance;
        LibInit libInit;
        LibBleHandler bleHandler;

        /// <summary>
        /// Starts false; none of the getters or setters here read or change it.
        /// </summary>
        bool Loaded = false;



        #region SharedLibraryInterface_get
        /// <summary>
        /// The dynamic result is awaited, so whatever the library member returns must be awaitable
        /// at run time. The awaited value is passed back as is, with no conversion or type check.
        /// The call always supplies null as its one argument, because the getter itself takes no
        /// input.
        /// </summary>
        public async Task<Object> getDualSensorMode()
        {
            return await this.libInstance.getDualSensorMode(null);
        }
        public async Task<Object> getSwapChannelAB()
        {
            return await this.libInstance.getSwapChannelAB(null);
        }
        public async Task<Object> getChannelAFSR()
        {
            return await this.libInstance.getChannelAFSR(null);
        }
        public async Task<Object> getChannelBFSR()
        {
            return await this.libInstance.getChannelBFSR(null);
        }
        public async Task<Object> getOpenProportionalDigitalControl()
        {
            return await this.libInstance.getOpenProportionalDigitalControl(null);
        }
        public async Task<Object> getCloseProportionalDigitalControl()
        {
            return await this.libInstance.getCloseProportionalDigitalControl(null);
        }
        /// <summary>
        /// Getters exist for SensorSelect6, 7 and 8, and each name is forwarded unchanged. The
        /// number in each method name must therefore match a member name on the library object
        /// exactly.
        /// </summary>
        public async Task<Object> getSensorSelect6()
        {
            return await this.libInstance.getSensorSelect6(null);
        }
        public async Task<Object> getSensorSelect7()
        {
            return await this.libInstance.getSensorSelect7(null);
        }
        public async Task<Object> getSensorSelect8()
        {
            return await this.libInstance.getSensorSelect8(null);
        }
        public async Task<Object> getCloseNoiseThreshold()
        {
            return await this.libInstance.getCloseNoiseThreshold(null);
        }
        public async Task<Object> getOpenNoiseThreshold()
        {
            return await this.libInstance.getOpenNoiseThreshold(null);
        }
        public async Task<Object> getCloseSaturationThreshold()
        {
            return await this.libInstance.getCloseSaturationThreshold(null);
        }
        public async Task<Object> getOpenSaturationThreshold()
        {
            return await this.libInstance.getOpenSaturationThreshold(null);
        }
        public async Task<Object> getCloseGain()
        {
            return await this.libInstance.getCloseGain(null);
        }
        public async Task<Object> getOpenGain()
        {
            return await this.libInstance.getOpenGain(null);
        }
        public async Task<Object> getCloseSmoothing()
        {
            return await this.libInstance.getCloseSmoothing(null);
        }
        public async Task<Object> getOpenSmoothing()
        {
            return await this.libInstance.getOpenSmoothing(null);
        }
        public async Task<Object> getBatteryExhaustedThreshold()
        {
            return await this.libInstance.getBatteryExhaustedThreshold(null);
        }
        public async Task<Object> getGlobalCloseMaxSpeed()
        {
            return await this.libInstance.getGlobalCloseMaxSpeed(null);
        }
        public async Task<Object> getGlobalCloseStallCurrent()
        {
            return await this.libInstance.getGlobalCloseStallCurrent(null);
        }
        public async Task<Object> getGlobalCloseMinSpeed()
        {
            return await this.libInstance.getGlobalCloseMinSpeed(null);
        }
        public async Task<Object> getIdleGripReturnEnabled()
        {
            return await this.libInstance.getIdleGripReturnEnabled(null);
        }
        public async Task<Object> getGlobalGripFlags2()
        {
            return await this.libInstance.getGlobalGripFlags2(null);
        }
        public async Task<Object> getGlobalGripFlags3()
        {
            return await this.libInstance.getGlobalGripFlags3(null);
        }
        public async Task<Object> getGlobalEMGTrigger()
        {
            return await this.libInstance.getGlobalEMGTrigger(null);
        }
        public async Task<Object> getGlobalGripFlags8()
        {
            return await this.libInstance.getGlobalGripFlags8(null);
        }
        public async Task<Object> getGlobalIdleReturnGrip()
        {
            return await this.libInstance.getGlobalIdleReturnGrip(null);
        }
        public async Task<Object> getBatteryWarningThreshold()
        {
            return await this.libInstance.getBatteryWarningThreshold(null);
        }
        public async Task<Object> getSoftPincerOverrideForce()
        {
            return await this.libInstance.getSoftPincerOverrideForce(null);
        }
        public async Task<Object> getFutureSpeakerVolume()
        {
            return await this.libInstance.getFutureSpeakerVolume(null);
        }
        #endregion



        #region SharedLibraryInterface_set


        /// <summary>
        /// Setters return before the library has finished. If the member returns a task, that task
        /// is dropped. Callers therefore cannot tell when the write has taken effect, and errors
        /// raised inside that task do not reach them. A binding failure, such as a missing member
        /// or a null libInstance, still throws here synchronously.
        /// </summary>
        public void setDualSensorMode(Object value)
        {
            this.libInstance.setDualSensorMode(value);
        }
        public void setSwapChannelAB(Object value)
        {
            this.libInstance.setSwapChannelAB(value);
        }
        public void setChannelAFSR(Object value)
        {
            this.libInstance.setChannelAFSR(value);
        }
        public void setChannelBFSR(Object value)
        {
            this.libInstance.setChannelBFSR(value);
        }
        public void setOpenProportionalDigitalControl(Object value)
        {
            this.libInstance.setOpenProportionalDigitalControl(value);
        }
        public void setCloseProportionalDigitalControl(Object value)
        {
            this.libInstance.setCloseProportionalDigitalControl(value);
        }
        /// <summary>
        /// Like the other setters, this passes value through unchanged. The class applies no range
        /// or type check before the library member receives it.
        /// </summary>
        public void setSensorSelect6(Object value)
        {
            this.libInstance.setSensorSelect6(value);
        }






        #endregion

    }
}
