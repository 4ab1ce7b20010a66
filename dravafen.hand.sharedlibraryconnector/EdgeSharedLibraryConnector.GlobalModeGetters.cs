/*
 * Exposes three global-setting getters, each forwarding its call to libInstance with a null
 * argument and returning the awaited result as an unconverted object.
 */
using System;
using System.Threading.Tasks;
using dravafen.hand.interfaces;
using EdgeJs;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public async Task<object> getEnableEEPROMCounters()
        {
            // Null is passed because these getters take no input, so callers must cast the result
            // to whatever type libInstance yields.
            return await libInstance.getEnableEEPROMCounters(null);
        }

        public async Task<object> getGlobalAntiSlipTriggerOnLongCloseEnabled()
        {
            return await libInstance.getGlobalAntiSlipTriggerOnLongCloseEnabled(null);
        }

        public async Task<object> getGlobalEcoMode()
        {
            return await libInstance.getGlobalEcoMode(null);
        }
    }
}
