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
        public async Task<object> getGlobalIdleReturnTimer()
        {
            object result = await libInstance.getGlobalIdleReturnTimer(null);
            return result;
        }

        public async Task<object> getCPUTemperatureThreshold()
        {
            object result = await libInstance.getCPUTemperatureThreshold(null);
            return result;
        }

        public async Task<object> getCPUHumidityThreshold()
        {
            object result = await libInstance.getCPUHumidityThreshold(null);
            return result;
        }

    }
}
