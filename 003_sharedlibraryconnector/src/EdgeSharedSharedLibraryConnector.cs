using System;
using System.Threading.Tasks;

using log4net;
using log4net.Config;
using System.Dynamic;
using EdgeJs;
using System.Runtime.CompilerServices;
using dravafen.hand.interfaces;
namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {

        public void setIgnoreAllEMGSignals(bool value)
        {
            libInstance.setIgnoreAllEMGSignals(value);
        }



        public void setEnableEEPROMCounters(bool value)
        {
            libInstance.setEnableEEPROMCounters(value);
        }



        public void setGlobalIdleReturnTimer(int value)
        {
            libInstance.setGlobalIdleReturnTimer(value);
        }




        public void setGlobalAntiSlipTriggerOnLongCloseEnabled(dynamic value)
        {
            libInstance.setGlobalAntiSlipTriggerOnLongCloseEnabled(value);
        }



        public void setGlobalEcoMode(dynamic value)
        {
            libInstance.setGlobalEcoMode(value);
        }



        public void setGlobalEMGTrigger(dynamic value)
        {
            libInstance.setGlobalEMGTrigger(value);
        }



        public void setGlobalGripFlags8(dynamic value)
        {
            libInstance.setGlobalGripFlags8(value);
        }



        public void setGlobalIdleReturnGrip(dynamic value)
        {
            libInstance.setGlobalIdleReturnGrip(value);
        }



        public void setGlobalIdleReturnTimer(dynamic value)
        {
            libInstance.setGlobalIdleReturnTimer(value);
        }



        public void setCPUTemperatureThreshold(dynamic value)
        {
            libInstance.setCPUTemperatureThreshold(value);
        }



        public void setCPUHumidityThreshold(dynamic value)
        {
            libInstance.setCPUHumidityThreshold(value);
        }



        public void setBatteryWarningThreshold(dynamic value)
        {
            libInstance.setBatteryWarningThreshold(value);
        }



        public void setSoftPincerOverrideForce(dynamic value)
        {
            libInstance.setSoftPincerOverrideForce(value);
        }



        public void setFutureSpeakerVolume(dynamic value)
        {
            libInstance.setFutureSpeakerVolume(value);
        }





        public async Task<dynamic> getSensorCount()
        {
            var outputWrapper = await libInstance.getSensorCount();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getOneSensorMode()
        {
            var outputWrapper = await libInstance.getOneSensorMode();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getOneSensorRegripTimer()
        {
            var outputWrapper = await libInstance.getOneSensorRegripTimer();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getOneSensorAutoRevert()
        {
            var outputWrapper = await libInstance.getOneSensorAutoRevert();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getFineControlFlag1()
        {
            var outputWrapper = await libInstance.getFineControlFlag1();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getFineControlFlag2()
        {
            var outputWrapper = await libInstance.getFineControlFlag2();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getFineControlFlag3()
        {
            var outputWrapper = await libInstance.getFineControlFlag3();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getFineControlFlag4()
        {
            var outputWrapper = await libInstance.getFineControlFlag4();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getFineControlFlag5()
        {
            var outputWrapper = await libInstance.getFineControlFlag5();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getFineControlFlag6()
        {
            var outputWrapper = await libInstance.getFineControlFlag6();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getFineControlFlag7()
        {
            var outputWrapper = await libInstance.getFineControlFlag7();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getFineControlFlag8()
        {
            var outputWrapper = await libInstance.getFineControlFlag8();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getHoldOpenPeriod()
        {
            var outputWrapper = await libInstance.getHoldOpenPeriod();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getDoublePulsePeriod()
        {
            var outputWrapper = await libInstance.getDoublePulsePeriod();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getLongCoContraction()
        {
            var outputWrapper = await libInstance.getLongCoContraction();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getLongHoldOpen()
        {
            var outputWrapper = await libInstance.getLongHoldOpen();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getCoContractionPeriod()
        {
            var outputWrapper = await libInstance.getCoContractionPeriod();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getAntiSlipDeadZone()
        {
            var outputWrapper = await libInstance.getAntiSlipDeadZone();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getAntiSlipPulsePeriod()
        {
            var outputWrapper = await libInstance.getAntiSlipPulsePeriod();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getAntiSlipPulseCurrent()
        {
            var outputWrapper = await libInstance.getAntiSlipPulseCurrent();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getMouseSensorForLeftClick1()
        {
            var outputWrapper = await libInstance.getMouseSensorForLeftClick1();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getMouseSensorForLeftClick2()
        {
            var outputWrapper = await libInstance.getMouseSensorForLeftClick2();
            return outputWrapper.__wrapped;
        }



        public async Task<dynamic> getMouseSensorForLeftClick3()
        {
            var outputWrapper = await libInstance.getMouseSensorForLeftClick3();
            return outputWrapper.__wrapped;
        }

    }
}
