/*
 * Forwards writes of global settings and a set of reads to the libInstance object, adding no
 * checks or conversion of its own. Setters pass their argument straight through and return.
 * Getters call the matching member with a null argument and await its result. Every member
 * dereferences libInstance, so it must be set before any call.
 */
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



        /// <summary>
        /// Two overloads share this name: a caller passing a statically typed int lands here, other
        /// static types go to the dynamic overload below, and both forward to the same libInstance
        /// member.
        /// </summary>
        public void setGlobalIdleReturnTimer(int value)
        {
            libInstance.setGlobalIdleReturnTimer(value);
        }




        /// <summary>
        /// A dynamic parameter makes the libInstance call bind at run time, so a mismatched
        /// argument type shows up only when the call runs, not at compile time.
        /// </summary>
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





        /// <summary>
        /// Each getter passes null as libInstance's only argument and awaits what the call returns.
        /// The dynamic result goes back unchanged, and any exception from the awaited call reaches
        /// the caller.
        /// </summary>
        public async Task<dynamic> getOneSensorAutoRevert()
        {
            return await libInstance.getOneSensorAutoRevert(null);
        }



        public async Task<dynamic> getFineControlFlag1()
        {
            return await libInstance.getFineControlFlag1(null);
        }



        public async Task<dynamic> getFineControlFlag2()
        {
            return await libInstance.getFineControlFlag2(null);
        }



        public async Task<dynamic> getLongHoldOpen()
        {
            return await libInstance.getLongHoldOpen(null);
        }



        public async Task<dynamic> getCoContractionPeriod()
        {
            return await libInstance.getCoContractionPeriod(null);
        }



        public async Task<dynamic> getAntiSlipDeadZone()
        {
            return await libInstance.getAntiSlipDeadZone(null);
        }



        /// <summary>
        /// The numbered getters differ only in which libInstance member they call; nothing checks
        /// or maps the value returned.
        /// </summary>
        public async Task<dynamic> getMouseSensorForLeftClick2()
        {
            return await libInstance.getMouseSensorForLeftClick2(null);
        }



        public async Task<dynamic> getMouseSensorForLeftClick3()
        {
            return await libInstance.getMouseSensorForLeftClick3(null);
        }

    }
}
