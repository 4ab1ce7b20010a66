/*
 * Answers three status queries by awaiting the matching call on libInstance with a null argument
 * and returning its result as a string.
 */
using System;
using System.Threading.Tasks;
using EdgeJs;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector
    {
        public async Task<string> GetUpTime()
        {
            // The awaited result is converted with ToString, so callers get text whatever type the
            // call returns.
            return (await libInstance.getUpTime(null)).ToString();
        }

        public async Task<string> GetCPUTemperature()
        {
            return (await libInstance.getCPUTemperature(null)).ToString();
        }

        public async Task<string> GetUpgradeStatus()
        {
            return (await libInstance.getUpgradeStatus(null)).ToString();
        }
		
    }
}
