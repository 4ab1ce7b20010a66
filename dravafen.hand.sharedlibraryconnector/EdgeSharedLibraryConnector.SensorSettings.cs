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

        dynamic libInstance;
        LibInit libInit;
        LibBleHandler bleHandler;

        bool Loaded = false;



        #region SharedLibraryInterface_get
        public async Task<Object> getDualSensorMode()
        {
            dynamic varval = await this.libInstance.getDualSensorMode(null);
            return varval;
        }
        public async Task<Object> getSwapChannelAB()
        {
            dynamic varval = await this.libInstance.getSwapChannelAB(null);
            return varval;
        }
        public async Task<Object> getChannelAFSR()
        {
            dynamic varval = await this.libInstance.getChannelAFSR(null);
            return varval;
        }
        public async Task<Object> getChannelBFSR()
        {
            dynamic varval = await this.libInstance.getChannelBFSR(null);
            return varval;
        }
        public async Task<Object> getOpenProportionalDigitalControl()
        {
            dynamic varval = await this.libInstance.getOpenProportionalDigitalControl(null);
            return varval;
        }
        public async Task<Object> getCloseProportionalDigitalControl()
        {
            dynamic varval = await this.libInstance.getCloseProportionalDigitalControl(null);
            return varval;
        }
        public async Task<Object> getSensorSelect6()
        {
            dynamic varval = await this.libInstance.getSensorSelect6(null);
            return varval;
        }
        public async Task<Object> getSensorSelect7()
        {
            dynamic varval = await this.libInstance.getSensorSelect7(null);
            return varval;
        }
        public async Task<Object> getSensorSelect8()
        {
            dynamic varval = await this.libInstance.getSensorSelect8(null);
            return varval;
        }
        public async Task<Object> getCloseNoiseThreshold()
        {
            dynamic varval = await this.libInstance.getCloseNoiseThreshold(null);
            return varval;
        }
        public async Task<Object> getOpenNoiseThreshold()
        {
            dynamic varval = await this.libInstance.getOpenNoiseThreshold(null);
            return varval;
        }
        public async Task<Object> getCloseSaturationThreshold()
        {
            dynamic varval = await this.libInstance.getCloseSaturationThreshold(null);
            return varval;
        }
        public async Task<Object> getOpenSaturationThreshold()
        {
            dynamic varval = await this.libInstance.getOpenSaturationThreshold(null);
            return varval;
        }
        public async Task<Object> getCloseGain()
        {
            dynamic varval = await this.libInstance.getCloseGain(null);
            return varval;
        }
        public async Task<Object> getOpenGain()
        {
            dynamic varval = await this.libInstance.getOpenGain(null);
            return varval;
        }
        public async Task<Object> getCloseSmoothing()
        {
            dynamic varval = await this.libInstance.getCloseSmoothing(null);
            return varval;
        }
        public async Task<Object> getOpenSmoothing()
        {
            dynamic varval = await this.libInstance.getOpenSmoothing(null);
            return varval;
        }
        public async Task<Object> getBatteryExhaustedThreshold()
        {
            dynamic varval = await this.libInstance.getBatteryExhaustedThreshold(null);
            return varval;
        }
        public async Task<Object> getGlobalCloseMaxSpeed()
        {
            dynamic varval = await this.libInstance.getGlobalCloseMaxSpeed(null);
            return varval;
        }
        public async Task<Object> getGlobalCloseStallCurrent()
        {
            dynamic varval = await this.libInstance.getGlobalCloseStallCurrent(null);
            return varval;
        }
        public async Task<Object> getGlobalCloseMinSpeed()
        {
            dynamic varval = await this.libInstance.getGlobalCloseMinSpeed(null);
            return varval;
        }
        public async Task<Object> getIdleGripReturnEnabled()
        {
            dynamic varval = await this.libInstance.getIdleGripReturnEnabled(null);
            return varval;
        }
        public async Task<Object> getGlobalGripFlags2()
        {
            dynamic varval = await this.libInstance.getGlobalGripFlags2(null);
            return varval;
        }
        public async Task<Object> getGlobalGripFlags3()
        {
            dynamic varval = await this.libInstance.getGlobalGripFlags3(null);
            return varval;
        }
        public async Task<Object> getGlobalEMGTrigger()
        {
            dynamic varval = await this.libInstance.getGlobalEMGTrigger(null);
            return varval;
        }
        public async Task<Object> getGlobalGripFlags8()
        {
            dynamic varval = await this.libInstance.getGlobalGripFlags8(null);
            return varval;
        }
        public async Task<Object> getGlobalIdleReturnGrip()
        {
            dynamic varval = await this.libInstance.getGlobalIdleReturnGrip(null);
            return varval;
        }
        public async Task<Object> getBatteryWarningThreshold()
        {
            dynamic varval = await this.libInstance.getBatteryWarningThreshold(null);
            return varval;
        }
        public async Task<Object> getSoftPincerOverrideForce()
        {
            dynamic varval = await this.libInstance.getSoftPincerOverrideForce(null);
            return varval;
        }
        public async Task<Object> getFutureSpeakerVolume()
        {
            dynamic varval = await this.libInstance.getFutureSpeakerVolume(null);
            return varval;
        }
        #endregion



        #region SharedLibraryInterface_set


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
        public void setSensorSelect6(Object value)
        {
            this.libInstance.setSensorSelect6(value);
        }






        #endregion

    }
}
