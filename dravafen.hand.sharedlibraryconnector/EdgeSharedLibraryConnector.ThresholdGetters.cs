/*
 * Forwards three parameterless getters to libInstance, awaiting each call made with a null
 * argument and returning its result untyped as object.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Eventing.Reader;
using System.Management;
using System.Threading.Tasks;
using System.Timers;
using EdgeJs;
using dravafen.hand.firmware;
using dravafen.hand.interfaces;
using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        /// <summary>
        /// No conversion happens here, so callers must cast or inspect the returned object
        /// themselves; the other two getters below behave the same way.
        /// </summary>
        public async Task<object> getGlobalIdleReturnTimer()
        {
            return await libInstance.getGlobalIdleReturnTimer(null);
        }

        public async Task<object> getCPUTemperatureThreshold()
        {
            return await libInstance.getCPUTemperatureThreshold(null);
        }

        public async Task<object> getCPUHumidityThreshold()
        {
            return await libInstance.getCPUHumidityThreshold(null);
        }

    }
}
