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
            dynamic varval = await this.libInstance.getDualSensorMode();
            return varval;
        }
        public async Task<Object> getSwapChannelAB()
        {
            dynamic varval = await this.libInstance.getSwapChannelAB();
            return varval;
        }
        public async Task<Object> getChannelAFSR()
        {
            dynamic varval = await this.libInstance.getChannelAFSR();
            return varval;
        }
        public async Task<Object> getChannelBFSR()
        {
            dynamic varval = await this.libInstance.getChannelBFSR();
            return varval;
        }
        public async Task<Object> getOpenProportionalDigitalControl()
        {
            dynamic varval = await this.libInstance.getOpenProportionalDigitalControl();
            return varval;
        }
        public async Task<Object> getCloseProportionalDigitalControl()
        {
            dynamic varval = await this.libInstance.getCloseProportionalDigitalControl();
            return varval;
        }
        public async Task<Object> getSensorSelect6()
        {
            dynamic varval = await this.libInstance.getSensorSelect6();
            return varval;
        }
        public async Task<Object> getSensorSelect7()
        {
            dynamic varval = await this.libInstance.getSensorSelect7();
            return varval;
        }
        public async Task<Object> getSensorSelect8()
        {
            dynamic varval = await this.libInstance.getSensorSelect8();
            return varval;
        }
        public async Task<Object> getCloseNoiseThreshold()
        {
            dynamic varval = await this.libInstance.getCloseNoiseThreshold();
            return varval;
        }
        public async Task<Object> getOpenNoiseThreshold()
        {
            dynamic varval = await this.libInstance.getOpenNoiseThreshold();
            return varval;
        }
        public async Task<Object> getCloseSaturationThreshold()
        {
            dynamic varval = await this.libInstance.getCloseSaturationThreshold();
            return varval;
        }
        public async Task<Object> getOpenSaturationThreshold()
        {
            dynamic varval = await this.libInstance.getOpenSaturationThreshold();
            return varval;
        }
        public async Task<Object> getCloseGain()
        {
            dynamic varval = await this.libInstance.getCloseGain();
            return varval;
        }
        public async Task<Object> getOpenGain()
        {
            dynamic varval = await this.libInstance.getOpenGain();
            return varval;
        }
        public async Task<Object> getCloseSmoothing()
        {
            dynamic varval = await this.libInstance.getCloseSmoothing();
            return varval;
        }
        public async Task<Object> getOpenSmoothing()
        {
            dynamic varval = await this.libInstance.getOpenSmoothing();
            return varval;
        }
        public async Task<Object> getBatteryExhaustedThreshold()
        {
            dynamic varval = await this.libInstance.getBatteryExhaustedThreshold();
            return varval;
        }
        public async Task<Object> getGlobalOpenMaxSpeed()
        {
            dynamic varval = await this.libInstance.getGlobalOpenMaxSpeed();
            return varval;
        }
        public async Task<Object> getGlobalOpenStallCurrent()
        {
            dynamic varval = await this.libInstance.getGlobalOpenStallCurrent();
            return varval;
        }
        public async Task<Object> getGlobalOpenMinSpeed()
        {
            dynamic varval = await this.libInstance.getGlobalOpenMinSpeed();
            return varval;
        }
        public async Task<Object> getGlobalCloseMaxSpeed()
        {
            dynamic varval = await this.libInstance.getGlobalCloseMaxSpeed();
            return varval;
        }
        public async Task<Object> getGlobalCloseStallCurrent()
        {
            dynamic varval = await this.libInstance.getGlobalCloseStallCurrent();
            return varval;
        }
        public async Task<Object> getGlobalCloseMinSpeed()
        {
            dynamic varval = await this.libInstance.getGlobalCloseMinSpeed();
            return varval;
        }
        public async Task<Object> getIdleGripReturnEnabled()
        {
            dynamic varval = await this.libInstance.getIdleGripReturnEnabled();
            return varval;
        }
        public async Task<Object> getGlobalGripFlags2()
        {
            dynamic varval = await this.libInstance.getGlobalGripFlags2();
            return varval;
        }
        public async Task<Object> getGlobalGripFlags3()
        {
            dynamic varval = await this.libInstance.getGlobalGripFlags3();
            return varval;
        }
        public async Task<Object> getGlobalAntiSlipEnabled()
        {
            dynamic varval = await this.libInstance.getGlobalAntiSlipEnabled();
            return varval;
        }
        public async Task<Object> getIgnoreBatteryLevel()
        {
            dynamic varval = await this.libInstance.getIgnoreBatteryLevel();
            return varval;
        }
        public async Task<Object> getIgnoreAllEMGSignals()
        {
            dynamic varval = await this.libInstance.getIgnoreAllEMGSignals();
            return varval;
        }
        public async Task<Object> getEnableEEPROMCounters()
        {
            dynamic varval = await this.libInstance.getEnableEEPROMCounters();
            return varval;
        }
        public async Task<Object> getGlobalAntiSlipTriggerOnLongCloseEnabled()
        {
            dynamic varval = await this.libInstance.getGlobalAntiSlipTriggerOnLongCloseEnabled();
            return varval;
        }
        public async Task<Object> getGlobalEcoMode()
        {
            dynamic varval = await this.libInstance.getGlobalEcoMode();
            return varval;
        }
        public async Task<Object> getGlobalEMGTrigger()
        {
            dynamic varval = await this.libInstance.getGlobalEMGTrigger();
            return varval;
        }
        public async Task<Object> getGlobalGripFlags8()
        {
            dynamic varval = await this.libInstance.getGlobalGripFlags8();
            return varval;
        }
        public async Task<Object> getGlobalIdleReturnGrip()
        {
            dynamic varval = await this.libInstance.getGlobalIdleReturnGrip();
            return varval;
        }
        public async Task<Object> getGlobalIdleReturnTimer()
        {
            dynamic varval = await this.libInstance.getGlobalIdleReturnTimer();
            return varval;
        }
        public async Task<Object> getCPUTemperatureThreshold()
        {
            dynamic varval = await this.libInstance.getCPUTemperatureThreshold();
            return varval;
        }
        public async Task<Object> getCPUHumidityThreshold()
        {
            dynamic varval = await this.libInstance.getCPUHumidityThreshold();
            return varval;
        }
        public async Task<Object> getBatteryWarningThreshold()
        {
            dynamic varval = await this.libInstance.getBatteryWarningThreshold();
            return varval;
        }
        public async Task<Object> getSoftPincerOverrideForce()
        {
            dynamic varval = await this.libInstance.getSoftPincerOverrideForce();
            return varval;
        }
        public async Task<Object> getFutureSpeakerVolume()
        {
            dynamic varval = await this.libInstance.getFutureSpeakerVolume();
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
