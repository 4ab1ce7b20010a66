/*
 * Reads three global flags by awaiting the matching libInstance call with a null argument, then
 * returning each result unconverted as object.
 */
using System.Threading.Tasks;
using dravafen.hand.interfaces;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        #region getter methods
        /// <summary>
        /// Callers get an untyped object and must cast it to whatever type libInstance returns.
        /// </summary>
        public async Task<object> getGlobalAntiSlipEnabled()
        {
	        return await libInstance.getGlobalAntiSlipEnabled(null);
        }

        public async Task<object> getIgnoreBatteryLevel()
        {
	        return await libInstance.getIgnoreBatteryLevel(null);
        }

        public async Task<object> getIgnoreAllEMGSignals()
        {
	        return await libInstance.getIgnoreAllEMGSignals(null);
        }
        #endregion
    }
}
